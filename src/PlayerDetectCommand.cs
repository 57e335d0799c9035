/*
 * Keeps the lists of nearby soldiers, cavalry and formations in SoldierManager and
 * FormationManager, and shows or hides the command panels as units enter and leave this trigger.
 * GameManager.UnionFaction picks which tags count: S tags when false, N tags when true. Entering
 * adds the unit to a list and opens panels. Leaving removes it and closes panels once nothing is
 * near or following.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerDetectCommand : MonoBehaviour {

	void OnTriggerEnter(Collider target){
		// When not playing Union, only units with S-suffixed tags are tracked.
		if(!GameManager.Instance.UnionFaction) {
			if(target.gameObject.tag == "SoldierS") {
				// The Contains guard keeps a soldier from being listed twice, but the button
				// refresh and panel logic still run on a repeat entry.
				if(!SoldierManager.Instance.SoldiersNear.Contains(target.gameObject)) {
					SoldierManager.Instance.SoldiersNear.Add(target.gameObject);
				}
				FormationManager.Instance.UddateFormationButtons();
					// The soldier panel opens only if neither it nor the cannon panel is showing,
					// so an open cannon panel is not covered.
					if(!GameMainUI.Instance.SoldierUI.activeSelf && !GameMainUI.Instance.CannonUI.activeSelf){
						GameMainUI.Instance.SoldierUI.SetActive(true);
					}
					// Join versus create: if a formation exists and the last one holds 15 or fewer
					// soldiers, a soldier not in a formation shows the join button and hides
					// create. With 16 or more, or no formations, join hides and create shows. A
					// soldier already in a formation leaves both buttons unchanged in the first
					// case.
					if(FormationManager.Instance.Formations.Count > 0 && FormationManager.Instance.Formations[FormationManager.Instance.Formations.Count - 1].GetComponent<FormationStats>().Soldiers.Count <= 15){
						if(!target.gameObject.GetComponent<SoldierMotor>().InFormation){
							GameMainUI.Instance.FormationButton.SetActive(true);
							GameMainUI.Instance.FormationCreateButton.SetActive(false);
						}
					}
					else {
						GameMainUI.Instance.FormationButton.SetActive(false);
						if(!target.gameObject.GetComponent<SoldierMotor>().InFormation){
							GameMainUI.Instance.FormationCreateButton.SetActive(true);
						}
					}
			} 
			else if(target.gameObject.tag == "CavalryS") {
				if(!SoldierManager.Instance.CavalryNear.Contains(target.gameObject)) {
					SoldierManager.Instance.CavalryNear.Add(target.gameObject);
				}
				FormationManager.Instance.UddateFormationButtons();
				if(!GameMainUI.Instance.SoldierUI.activeSelf && !GameMainUI.Instance.CannonUI.activeSelf){
					GameMainUI.Instance.SoldierUI.SetActive(true);
				}
			}
			else if(target.gameObject.tag == "FormationS") {
				// The entering formation becomes the active one, replacing any earlier active
				// formation.
				FormationManager.Instance.FormationsNear.Add (target.gameObject);
				FormationManager.Instance.UddateFormationButtons();
				FormationManager.Instance.ActiveFormation = target.gameObject;
				GameMainUI.Instance.FormationUI.SetActive(true);

				// Opening the command panel here also closes the camp and fort panels, which the
				// Union branch does not do.
				if(!GameMainUI.Instance.FormationCommandUI.activeSelf){
					GameMainUI.Instance.FormationCommandUI.SetActive(true);
					if(GameMainUI.Instance.CampUI.activeSelf) {
						GameMainUI.Instance.CampUI.SetActive(false);
					}
					if(GameMainUI.Instance.FortUI.activeSelf) {
						GameMainUI.Instance.FortUI.SetActive(false);
					}

				}
			}
		}
		else {
			// The Union side mirrors the branch above with N tags.
			if(target.gameObject.tag == "SoldierN") {
				if(!SoldierManager.Instance.SoldiersNear.Contains(target.gameObject)) {
					SoldierManager.Instance.SoldiersNear.Add(target.gameObject);
				}
				FormationManager.Instance.UddateFormationButtons();
				if(!GameMainUI.Instance.SoldierUI.activeSelf && !GameMainUI.Instance.CannonUI.activeSelf){
					GameMainUI.Instance.SoldierUI.SetActive(true);
				}
				// Same join-or-create rule as above, with the threshold of 15 soldiers in the last
				// formation.
				if(FormationManager.Instance.Formations.Count > 0 && FormationManager.Instance.Formations[FormationManager.Instance.Formations.Count - 1].GetComponent<FormationStats>().Soldiers.Count <= 15){
					if(!target.gameObject.GetComponent<SoldierMotor>().InFormation){
						GameMainUI.Instance.FormationButton.SetActive(true);
						GameMainUI.Instance.FormationCreateButton.SetActive(false);
					}
				}
				else {
					GameMainUI.Instance.FormationButton.SetActive(false);
					if(!target.gameObject.GetComponent<SoldierMotor>().InFormation){
						GameMainUI.Instance.FormationCreateButton.SetActive(true);
					}
				}
			} 
			else if(target.gameObject.tag == "CavalryN") {
				if(!SoldierManager.Instance.CavalryNear.Contains(target.gameObject)) {
					SoldierManager.Instance.CavalryNear.Add(target.gameObject);
				}
				FormationManager.Instance.UddateFormationButtons();
				if(!GameMainUI.Instance.SoldierUI.activeSelf && !GameMainUI.Instance.CannonUI.activeSelf){
					GameMainUI.Instance.SoldierUI.SetActive(true);
				}
			}
			else if(target.gameObject.tag == "FormationN") {
				FormationManager.Instance.FormationsNear.Add (target.gameObject);
				FormationManager.Instance.UddateFormationButtons();
				FormationManager.Instance.ActiveFormation = target.gameObject;
				GameMainUI.Instance.FormationUI.SetActive(true);
				if(!GameMainUI.Instance.FormationCommandUI.activeSelf){
					GameMainUI.Instance.FormationCommandUI.SetActive(true);
				}
			}
		}
	}

	void OnTriggerExit(Collider target){
		if(!GameManager.Instance.UnionFaction) {
			if(target.gameObject.tag == "SoldierS") {
				// Remove does nothing if the soldier was never listed.
				SoldierManager.Instance.SoldiersNear.Remove(target.gameObject);
				// Panels close only when no soldiers or cavalry remain near or following, and
				// FormationUI closes together with the soldier panel.
				if(GameMainUI.Instance.SoldierUI.activeSelf && SoldierManager.Instance.SoldiersFollowing.Count <= 0 && SoldierManager.Instance.SoldiersNear.Count <= 0
				   && SoldierManager.Instance.CavalryFollowing.Count <= 0 && SoldierManager.Instance.CavalryNear.Count <= 0){
					GameMainUI.Instance.SoldierUI.SetActive(false);
					GameMainUI.Instance.FormationUI.SetActive(false);
				}
			}
			else if(target.gameObject.tag == "CavalryS") {
				SoldierManager.Instance.CavalryNear.Remove(target.gameObject);
				if(GameMainUI.Instance.SoldierUI.activeSelf && SoldierManager.Instance.SoldiersFollowing.Count <= 0 && SoldierManager.Instance.SoldiersNear.Count <= 0 
				   && SoldierManager.Instance.CavalryFollowing.Count <= 0 && SoldierManager.Instance.CavalryNear.Count <= 0){
					GameMainUI.Instance.SoldierUI.SetActive(false);
					GameMainUI.Instance.FormationUI.SetActive(false);
				}
			}
			else if(target.gameObject.tag == "FormationS") {
				FormationManager.Instance.FormationsNear.Remove(target.gameObject);
				FormationManager.Instance.UddateFormationButtons();
				// Clears the active formation and its panels whenever one is set, even if a
				// different formation is the one leaving.
				if(FormationManager.Instance.ActiveFormation) {
					FormationManager.Instance.ActiveFormation = null;
					if(GameMainUI.Instance.FormationUI.activeSelf){
						GameMainUI.Instance.FormationUI.SetActive(false);
					}
					if(GameMainUI.Instance.FormationCommandUI.activeSelf){
						GameMainUI.Instance.FormationCommandUI.SetActive(false);
					}
				}
			}
		}
		else {
			// The Union exit mirrors the branch above with N tags.
			if(target.gameObject.tag == "SoldierN") {
				SoldierManager.Instance.SoldiersNear.Remove(target.gameObject);
				if(GameMainUI.Instance.SoldierUI.activeSelf && SoldierManager.Instance.SoldiersFollowing.Count <= 0 && SoldierManager.Instance.SoldiersNear.Count <= 0
				&& SoldierManager.Instance.CavalryFollowing.Count <= 0 && SoldierManager.Instance.CavalryNear.Count <= 0){
					GameMainUI.Instance.SoldierUI.SetActive(false);
					GameMainUI.Instance.FormationUI.SetActive(false);
				}
			}
			else if(target.gameObject.tag == "CavalryN") {
				SoldierManager.Instance.CavalryNear.Remove(target.gameObject);
				if(GameMainUI.Instance.SoldierUI.activeSelf && SoldierManager.Instance.SoldiersFollowing.Count <= 0 && SoldierManager.Instance.SoldiersNear.Count <= 0 
				&& SoldierManager.Instance.CavalryFollowing.Count <= 0 && SoldierManager.Instance.CavalryNear.Count <= 0){
					GameMainUI.Instance.SoldierUI.SetActive(false);
					GameMainUI.Instance.FormationUI.SetActive(false);
				}
			}
			else if(target.gameObject.tag == "FormationN") {
				FormationManager.Instance.FormationsNear.Remove(target.gameObject);
				FormationManager.Instance.UddateFormationButtons();
				// Same clearing as above: the active formation is dropped whichever formation
				// left.
				if(FormationManager.Instance.ActiveFormation) {
					FormationManager.Instance.ActiveFormation = null;
					if(GameMainUI.Instance.FormationUI.activeSelf){
						GameMainUI.Instance.FormationUI.SetActive(false);
					}
					if(GameMainUI.Instance.FormationCommandUI.activeSelf){
						GameMainUI.Instance.FormationCommandUI.SetActive(false);
					}
				}
			}
		}
	}

	void Start () { 
	
	}
}
