/*
 * Handles saber hits from NPC officers or cavalry. A hit counts only when the attacker's Faction
 * opposes the target: faction 2 harms SoldierS, and faction 1 harms SoldierN. It also harms a
 * player on the side opposite that faction. Soldiers lose a flat 100 health and are killed once at
 * zero or below. If the attacker is commanded by the player, that kill earns an officer command
 * skill gain. The player loses 50 health per hit, followed by a refresh of the health stats and
 * UI.
 */
using UnityEngine;

public class SaberDmgColNPC : MonoBehaviour
{

	/// <summary>
	/// Either of these references may be left null. The checks pass if whichever one is set has the
	/// matching faction.
	/// </summary>
	public OfficerAI FromOfficerAI;
	public CavalryAI FromCavalryAI;  

	private void OnCollisionEnter(Collision col){
		if (col.gameObject.tag == "SoldierS") {
			// && binds tighter than ||, so this is true if the officer is set with faction 2 or
			// the cavalry is set with faction 2.
			if((FromOfficerAI != null) && (FromOfficerAI.Faction == 2) || (FromCavalryAI != null) && (FromCavalryAI.Faction == 2)){
				col.gameObject.GetComponent<HumanStats> ().Health -= 100f;
				if (col.gameObject.GetComponent<HumanStats> ().Health <= 0f) {
					// Skipping soldiers already marked Dead stops a second hit on a body from
					// repeating the death and the skill gain.
					if (!col.gameObject.GetComponent<SoldierMotor> ().Dead) {
						col.gameObject.GetComponent<SoldierMotor> ().SoldierDeath ();
						if((FromOfficerAI != null) && (FromOfficerAI.CommandedByPlayer) || (FromCavalryAI != null) && (FromCavalryAI.CommandedByPlayer)){
							SkillManager.Instance.OfficerSaberCommandSkillGain();
						}  
					}
				}
			}
		
		} else if (col.gameObject.tag == "SoldierN") {
			if((FromOfficerAI != null) && (FromOfficerAI.Faction == 1) || (FromCavalryAI != null) && (FromCavalryAI.Faction == 1)){
				col.gameObject.GetComponent<HumanStats> ().Health -= 100f;
				if (col.gameObject.GetComponent<HumanStats> ().Health <= 0f) {
					if (!col.gameObject.GetComponent<SoldierMotor> ().Dead) {
						col.gameObject.GetComponent<SoldierMotor> ().SoldierDeath ();
						if((FromOfficerAI != null) && (FromOfficerAI.CommandedByPlayer) || (FromCavalryAI != null) && (FromCavalryAI.CommandedByPlayer)){
							SkillManager.Instance.OfficerSaberCommandSkillGain();
						}
					}
				}
			}
		} else if (col.gameObject.tag == "Player") {
			// A non-Union player is only harmed by faction 2 attackers, and a Union player only by
			// faction 1.
			if(!GameManager.Instance.UnionFaction){
				if((FromOfficerAI != null) && (FromOfficerAI.Faction == 2) || (FromCavalryAI != null) && (FromCavalryAI.Faction == 2)){
					PlayerStats.Instance.Health -= 50;
					PlayerStats.Instance.HealthUpdate();
					GameMainUI.Instance.HealthUpdate();				
				}
			}else if (GameManager.Instance.UnionFaction){
				if((FromOfficerAI != null) && (FromOfficerAI.Faction == 1) || (FromCavalryAI != null) && (FromCavalryAI.Faction == 1)){
					PlayerStats.Instance.Health -= 50;
					PlayerStats.Instance.HealthUpdate();
					GameMainUI.Instance.HealthUpdate();
				}
			}
		}	
	}
}
