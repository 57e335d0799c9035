/*
 * Keeps the scene's formations and routes the player's orders to one of them.
 * AddSoldiersToFormation takes the soldiers gathered in SoldierManager's following and near lists
 * and sends them to the newest entry of Formations. It first spawns a new formation through
 * NewFormation when none exists or the newest already holds 16 or more, and it empties both lists
 * afterwards. ActiveFormation is the one that the break, follow, stay, charge, line and column
 * orders act on, while FormationsNear only decides whether the formation UI is shown. Breaking a
 * formation frees its soldiers and removes it from both lists before destroying it.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormationManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so the last instance to awaken is the one every caller reaches.
	/// </summary>
	public static FormationManager Instance;

	public GameObject ActiveFormation;

	public GameObject FormationSPrefab;
	public GameObject FormationNPrefab;
	/// <summary>
	/// Most recently spawned formation from NewFormation; CreateFormation copies it into
	/// ActiveFormation.
	/// </summary>
	private GameObject Formation;


	public List<GameObject> Formations = new List<GameObject>();
	/// <summary>
	/// Its count alone decides whether UddateFormationButtons shows the formation UI.
	/// </summary>
	public List<GameObject> FormationsNear = new List<GameObject>();

	void Awake () {
		Instance = this;
	}

	void Start () {
	
	}

	public void CreateFormation () {		
		ActiveFormation = Formation;
	}

	public void AddSoldiersToFormation () {
		// Create a formation
		if (Instance.Formations.Count > 0) {
			// The cap of 16 is checked once, before the whole batch. With 10 soldiers already in
			// the newest formation and 12 gathered, all 12 are still sent there.
			if (Formations[Formations.Count-1].GetComponent<FormationStats>().Soldiers.Count < 16) {

			}
			else {
				NewFormation();
			}
		}
		else {
			NewFormation();
		}

		// Following soldiers are sent whatever their InFormation flag. SoldierMotor.Officer picks
		// OfficerAI for officers and SoldierAI for everyone else.
		if (SoldierManager.Instance.SoldiersFollowing.Count > 0) {
			for (int i = 0; i <= SoldierManager.Instance.SoldiersFollowing.Count-1; i++ ){
				if (SoldierManager.Instance.SoldiersFollowing[i].GetComponent<SoldierMotor>().Officer == false) {
					SoldierManager.Instance.SoldiersFollowing[i].GetComponent<SoldierAI>().MoveToFormtion(Formations[Formations.Count-1]);
				}
				else {
					SoldierManager.Instance.SoldiersFollowing[i].GetComponent<OfficerAI>().MoveToFormtion(Formations[Formations.Count-1]);
				}
			}
			// The list is cleared after the loop rather than inside it, so the index walk over it
			// stays valid.
			SoldierManager.Instance.SoldiersFollowing.Clear();
		}
		if (SoldierManager.Instance.SoldiersNear.Count > 0) {
			for (int i = 0; i <= SoldierManager.Instance.SoldiersNear.Count-1; i++ ){
				// Near soldiers already in a formation are skipped, yet the clear below still
				// drops them from SoldiersNear.
				if (SoldierManager.Instance.SoldiersNear[i].GetComponent<SoldierMotor>().InFormation == false) {
					if (SoldierManager.Instance.SoldiersNear[i].GetComponent<SoldierMotor>().Officer == false) {
						SoldierManager.Instance.SoldiersNear[i].GetComponent<SoldierAI>().MoveToFormtion(Formations[Formations.Count-1]);
					}
					else {
						SoldierManager.Instance.SoldiersNear[i].GetComponent<OfficerAI>().MoveToFormtion(Formations[Formations.Count-1]);
					}
				}
			}
			SoldierManager.Instance.SoldiersNear.Clear();
		}
	}

	public void NewFormation () {
		// FormationSPrefab is used when UnionFaction is false and FormationNPrefab otherwise,
		// spawned at the player's position and yaw.
		if (GameManager.Instance.UnionFaction == false) {
			Formation = (GameObject) Instantiate(FormationSPrefab, PlayerMotor.PlayerPos, Quaternion.Euler(0, PlayerMotor.RotationY, 0));
		}
		else {
			Formation = (GameObject) Instantiate(FormationNPrefab, PlayerMotor.PlayerPos, Quaternion.Euler(0, PlayerMotor.RotationY, 0));
		}
		Formations.Add(Formation);
		ActiveFormation = Formation;
		
		// Refreshes the UI from FormationsNear, which this method leaves unchanged.
		UddateFormationButtons();

		// Lays the new formation out in a line straight away.
		ActiveFormation.GetComponent<FormationMotor>().Line();
	}

	public void BreakFormation() {
		if (ActiveFormation != null) {
			// Each freed soldier has its formation flag cleared, is unparented and gets drag 1.
			// Its detection object is switched back on: soldiers with SoldierAI enable
			// SoldierDetect, or MusicianDetect when that is null, and any soldier without
			// SoldierAI is handled through OfficerAI.
			for (int i = 0; i <= ActiveFormation.GetComponent<FormationStats>().Soldiers.Count-1; i++) {
				ActiveFormation.GetComponent<FormationStats>().Soldiers[i].GetComponent<SoldierMotor>().InFormation = false;
				ActiveFormation.GetComponent<FormationStats>().Soldiers[i].transform.SetParent(null);
				ActiveFormation.GetComponent<FormationStats>().Soldiers[i].GetComponentInChildren<Rigidbody>().drag = 1;
				if (ActiveFormation.GetComponent<FormationStats>().Soldiers[i].GetComponent<SoldierAI>() != null) {
					if (ActiveFormation.GetComponent<FormationStats>().Soldiers[i].GetComponent<SoldierAI>().SoldierDetect != null) {
						ActiveFormation.GetComponent<FormationStats>().Soldiers[i].GetComponent<SoldierAI>().SoldierDetect.SetActive(true);
					}
					else {
						ActiveFormation.GetComponent<FormationStats>().Soldiers[i].GetComponent<SoldierAI>().MusicianDetect.SetActive(true);
					}
				}
				else {
					ActiveFormation.GetComponent<FormationStats>().Soldiers[i].GetComponent<OfficerAI>().SoldierDetect.SetActive(true);
				}
			}
			// ActiveFormation itself is not reassigned; once Unity completes the Destroy, the null
			// checks in the order methods treat it as absent.
			ActiveFormation.GetComponent<FormationStats>().Soldiers.Clear();
			FormationsNear.Remove(ActiveFormation);
			Formations.Remove(ActiveFormation);
			Destroy(ActiveFormation);
		}
	}
	/// <summary>
	/// Releases soldiers exactly as BreakFormation does, but for a given formation, and refreshes
	/// the formation UI only when that formation was in FormationsNear.
	/// </summary>
	public void BreakFormationAuto(GameObject formation) {
		if (formation != null) {
			for (int i = 0; i <= formation.GetComponent<FormationStats>().Soldiers.Count-1; i++) {
				formation.GetComponent<FormationStats>().Soldiers[i].GetComponent<SoldierMotor>().InFormation = false;
				formation.GetComponent<FormationStats>().Soldiers[i].transform.SetParent(null);
				formation.GetComponent<FormationStats>().Soldiers[i].GetComponentInChildren<Rigidbody>().drag = 1;
				if (formation.GetComponent<FormationStats>().Soldiers[i].GetComponent<SoldierAI>() != null) {
					if (formation.GetComponent<FormationStats>().Soldiers[i].GetComponent<SoldierAI>().SoldierDetect != null) {
						formation.GetComponent<FormationStats>().Soldiers[i].GetComponent<SoldierAI>().SoldierDetect.SetActive(true);
					}
					else {
						formation.GetComponent<FormationStats>().Soldiers[i].GetComponent<SoldierAI>().MusicianDetect.SetActive(true);
					}
				}
				else {
					formation.GetComponent<FormationStats>().Soldiers[i].GetComponent<OfficerAI>().SoldierDetect.SetActive(true);
				}
			}
			formation.GetComponent<FormationStats>().Soldiers.Clear();
			if (FormationsNear.Contains(formation)) {
				FormationsNear.Remove(formation);
				UddateFormationButtons();
			}
			Formations.Remove(formation);
			Destroy (formation);
		}
	}

	public void FormationFollow() {
		if (Instance.ActiveFormation != null) {
			// Opmode 1 is set for follow; the order methods here also use 0 for stay, line and
			// column, and 3 for charge.
			Instance.ActiveFormation.GetComponent<FormationMotor>().Opmode = 1;

			for (int i = 0; i <= ActiveFormation.GetComponent<FormationStats>().Soldiers.Count-1; i++ ) {
				AudioSource Mouth = ActiveFormation.GetComponent<FormationStats>().Soldiers[i].GetComponent<SoldierMotor>().MainAudioSource;
				
				// About 60% of soldiers answer. Because the later draws are independent, 30% say
				// YesSir and 15% each say NoProblem or Ok.
				if (Random.value > 0.4f) {
					if (Random.value > 0.5) {
						Mouth.PlayOneShot(SoundClips.Instance.YesSir);
					}
					else if (Random.value > 0.5f) {
						Mouth.PlayOneShot(SoundClips.Instance.NoProblem);
					}
					else {
						Mouth.PlayOneShot(SoundClips.Instance.Ok);
					}
				}
			}
		}
	}

	public void FormationStay() {
		if (Instance.ActiveFormation != null) {
			Instance.ActiveFormation.GetComponent<FormationMotor>().Opmode = 0;

			for (int i = 0; i <= ActiveFormation.GetComponent<FormationStats>().Soldiers.Count-1; i++ ) {
				AudioSource Mouth = ActiveFormation.GetComponent<FormationStats>().Soldiers[i].GetComponent<SoldierMotor>().MainAudioSource;

				// About 60% of soldiers answer, split evenly between YesSir and Ok.
				if (Random.value > 0.4f) {
					if (Random.value > 0.5) {
						Mouth.PlayOneShot(SoundClips.Instance.YesSir);
					}
					else {
						Mouth.PlayOneShot(SoundClips.Instance.Ok);
					}
				}
			}
		}
	}

	public void FormationChargeForward() {
		if (ActiveFormation != null) {
			// The charge target is 50 units ahead of the player along the player's facing, not the
			// formation's.
			ActiveFormation.GetComponent<FormationMotor>().TargetWaypoint = PlayerMotor.PlayerPos + PlayerMotor.Instance.transform.forward * 50;

			ActiveFormation.GetComponent<FormationMotor>().Opmode = 3;
			for (int i = 0; i <= ActiveFormation.GetComponent<FormationStats>().Soldiers.Count-1; i++) {
				AudioSource Mouth = ActiveFormation.GetComponent<FormationStats>().Soldiers[i].GetComponent<SoldierMotor>().MainAudioSource;
				if (GameManager.Instance.UnionFaction == false) {
					// Integer Random.Range excludes its upper bound, so rand runs from 0 to 7. A
					// draw of 7 matches no branch, leaving roughly one soldier in eight silent.
					// The Union branch draws 0 to 2, and each value has a line.
					int rand = Random.Range(0, 8);

					if (rand == 0) {
						Mouth.PlayOneShot(SoundClips.Instance.GoGoGo);
					}
					else if (rand == 1) {
						Mouth.PlayOneShot(SoundClips.Instance.YesSir);
					}
					else if (rand == 2) {
						Mouth.PlayOneShot(SoundClips.Instance.WatchOurFlanks);
					}
					else if (rand == 3) {
						Mouth.PlayOneShot(SoundClips.Instance.RebelYell1);
					}
					else if (rand == 4) {
						Mouth.PlayOneShot(SoundClips.Instance.RebelYell2);
					}
					else if (rand == 5) {
						Mouth.PlayOneShot(SoundClips.Instance.RebelYell3);
					}
					else if (rand == 6) {
						Mouth.PlayOneShot(SoundClips.Instance.ChargeThemBoysChargeThem);
					}
				}
				else {
					int rand = Random.Range(0, 3);
					
					if (rand == 0) {
						Mouth.PlayOneShot(SoundClips.Instance.GoGoGo);
					}
					else if (rand == 1) {
						Mouth.PlayOneShot(SoundClips.Instance.YesSir);
					}
					else if (rand == 2) {
						Mouth.PlayOneShot(SoundClips.Instance.WatchOurFlanks);
					}
				}	
			}
		}
	}

	public void FormationLine() {
		if (Instance.ActiveFormation != null) {
			// Sets the same Opmode as FormationStay before the layout call.
			Instance.ActiveFormation.GetComponent<FormationMotor>().Opmode = 0;	
			ActiveFormation.GetComponent<FormationMotor>().Line();
		}
	}

	public void FormationColoumn() {
		if (Instance.ActiveFormation != null) {
			Instance.ActiveFormation.GetComponent<FormationMotor>().Opmode = 0;
			ActiveFormation.GetComponent<FormationMotor>().Coloumn();
		}
	}

	public void UddateFormationButtons() {
		// Shows the formation UI while at least one formation is near and hides it when the list
		// is empty.
		if (FormationsNear.Count >= 1) {
			GameMainUI.Instance.FormationUI.SetActive(true);
		}
		else {
			GameMainUI.Instance.FormationUI.SetActive(false);
		}
	}
}
