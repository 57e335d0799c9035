/*
 * Drives the Confederate side's attack planning, which the player meets as orders when playing the
 * Confederacy or as threats when playing the Union. MainTimer rolls a small chance every 6 to 8
 * seconds to plan an attack. A plan puts a target into ObjectivePlanned and issues an order
 * through OrdersManager; 60 seconds later SetNewObjective promotes it to ObjectivePrimary and
 * schedules a retreat 180 to 210 seconds out. An attack ends through AttackSuccessful, called from
 * outside, or through StopAttackAndRetreat, which sets InRetreat until RetreatTimer clears it.
 * Counter-attacks on StrongholdLost and sector transfers use the same Invoke-based scheduling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ConfederacyStrategyManager : MonoBehaviour 
{
	public static ConfederacyStrategyManager Instance;

	public GameObject ObjectivePrimary;
	public GameObject ObjectiveSecondary;
	public GameObject ObjectivePlanned;
	public GameObject TransferToNewSectorStronghold;
	public GameObject StrongholdLost;
	/// <summary>
	/// Set by StopAttackAndRetreat and cleared only by RetreatTimer, at least 181 seconds later.
	/// </summary>
	public bool InRetreat;
	private int strongholdnr;

	public GameObject NavyObjectivePrimary;

	/// <summary>
	/// Seconds counted by AttackTimer and RetreatTimer. Both are zeroed whenever an attack ends, so
	/// the next count starts fresh.
	/// </summary>
	private float AttackDuration;
	private float RetreatDuration;

	/// <summary>
	/// Chances are tested once per MainTimer tick, not per frame. At 0.03 per 6 to 8 second tick,
	/// an attack is planned after about 33 ticks on average, roughly four minutes.
	/// </summary>
	private float ArmyAttackChanceFactor = 0.03f;
	private float NavalMapAttackChanceFactor = 0.03f;
	private float SectorTransferChanceFactor = 0.01f;
	private float ReportToHqChanceFactor = 0.0025f;

	private bool OrderGivenThisFrame;

	/// <summary>
	/// Shared by SelectStronghold's recursive calls to cap re-rolls. The planning methods reset it
	/// to 0 before the first call.
	/// </summary>
	private int StrongholdSelectAttempts;

	IEnumerator MainTimer ()
	{
		for (;;) 
		{
			yield return new WaitForSeconds (Random.Range (6, 9));
				
			// Sector 6 gets no new attacks here. Sector 1 uses the naval-map plans, and every
			// other sector uses the land plan.
			if (WarManager.Instance.ActiveSector != 6)
			{
				if (WarManager.Instance.ActiveSector != 1)
				{
					// Requiring both objectives to be null keeps one attack at a time.
					// ObjectivePlanned is set at planning and ObjectivePrimary 60 seconds later,
					// and both are cleared when the attack ends.
					if (ObjectivePrimary == null && ObjectivePlanned == null && Random.value < ArmyAttackChanceFactor) 
					{
						ArmyAttackPlan ();
					}
				}
				else if (ObjectivePrimary == null && ObjectivePlanned == null && Random.value < NavalMapAttackChanceFactor)
				{

					if (!GameManager.Instance.UnionFaction)
					{
						// For a Confederate player, about 70% of naval-map attacks are land
						// attacks and 30% target the Union flagship. A Union player only ever sees
						// land attacks here.
						if (Random.value > 0.3f)
						{
							NavalMapArmyAttackPlan ();
						}
						else
						{
							NavalMapNavalAttackPlan ();
						}
						
					}
					else
					{
						NavalMapArmyAttackPlan ();
					}
				}

			}

			if (!OrdersManager.Instance.OrderStanding && ObjectivePlanned == null)
			{


				
			}

		}
	}

	void ArmyAttackPlan ()
	{
		StrongholdSelectAttempts = 0;
		SelectStronghold ();
		Debug.Log("Army Attack: " + ObjectivePlanned.name);
		// Cancelling first leaves at most one pending promotion, so a new plan restarts the
		// 60-second delay instead of firing twice.
		CancelInvoke ("SetNewObjective");

		Invoke ("SetNewObjective", 60.0f);

		// For a Confederate player the plan becomes the player's attack order and AttackTimer
		// starts now. For a Union player the target becomes a defend order, but only when
		// UnionStrategyManager has no planned objective and no order stands.
		if (!GameManager.Instance.UnionFaction)
		{
			if (!OrdersManager.Instance.OrderStanding)
			{
				OrdersManager.Instance.IssueAttackOrder (ObjectivePlanned);
				OrdersManager.Instance.NewOrderMarker (ObjectivePlanned);
				// A coroutine started by name can later be stopped by the same name, which
				// AttackSuccessful and StopAttackAndRetreat rely on.
				StartCoroutine ("AttackTimer");
			}
		}
		else if (GameManager.Instance.UnionFaction && UnionStrategyManager.Instance.ObjectivePlanned == null && !OrdersManager.Instance.OrderStanding)
		{


			OrdersManager.Instance.IssueDefendOrder (ObjectivePlanned);
			OrdersManager.Instance.NewOrderMarker (ObjectivePlanned);
		}
	}

	/// <summary>
	/// Same steps as ArmyAttackPlan, used on the naval map, where SelectStronghold prefers
	/// strongholds near the player.
	/// </summary>
	void NavalMapArmyAttackPlan  ()
	{
		
		StrongholdSelectAttempts = 0;
		SelectStronghold ();
		Debug.Log("Naval Army Attack: " + ObjectivePlanned.name);
		CancelInvoke ("SetNewObjective");

		Invoke ("SetNewObjective", 60.0f);

		if (!GameManager.Instance.UnionFaction)
		{
			if (!OrdersManager.Instance.OrderStanding)
			{
				OrdersManager.Instance.IssueAttackOrder (ObjectivePlanned);
				OrdersManager.Instance.NewOrderMarker (ObjectivePlanned);
				StartCoroutine ("AttackTimer");
			}
		}
		else if (GameManager.Instance.UnionFaction && UnionStrategyManager.Instance.ObjectivePlanned == null && !OrdersManager.Instance.OrderStanding)
		{

			OrdersManager.Instance.IssueDefendOrder (ObjectivePlanned);
			OrdersManager.Instance.NewOrderMarker (ObjectivePlanned);
		}


	}

	/// <summary>
	/// Targets the first Union flagship instead of a stronghold, and only for a Confederate player
	/// with no standing order. It sets neither ObjectivePlanned nor a SetNewObjective timer, so
	/// MainTimer may roll for another attack on later ticks.
	/// </summary>
	void NavalMapNavalAttackPlan  ()
	{
		if (!GameManager.Instance.UnionFaction && !OrdersManager.Instance.OrderStanding && NavyManager.Instance.Flagships[0] != null)
		{
			
			NavyObjectivePrimary = NavyManager.Instance.Flagships[0];
			OrdersManager.Instance.IssueNavalMapNavyAttackOrder (NavyObjectivePrimary);
			OrdersManager.Instance.NewNavalOrderMarker (NavyObjectivePrimary);
		}
	}
		
	/// <summary>
	/// Schedules ArmyCounterAttack 20 to 30 seconds out, since the integer Random.Range excludes
	/// 31. Cancelling first means repeated calls push the attack back instead of stacking. Callers
	/// should set StrongholdLost, which ArmyCounterAttack reads.
	/// </summary>
	public void ArmyCounterAttackPlan ()
	{
		CancelInvoke ("ArmyCounterAttack");

		Invoke ("ArmyCounterAttack", Random.Range (20, 31));
	}

	void ArmyCounterAttack ()
	{
		// Goes ahead only while no plan is pending and no attack is running. The counter-attack targets
		// StrongholdLost, not the planned stronghold.
		if (ObjectivePlanned == null && ObjectivePrimary == null)
		{
			Debug.Log("Army Counter Attack: " + StrongholdLost.name);

			ObjectivePlanned = StrongholdLost;
			// Both fields are set at once, so this attack starts without the 60-second
			// SetNewObjective delay.
			ObjectivePrimary = StrongholdLost;

			if (!GameManager.Instance.UnionFaction)
			{
				QuickTextUI.Instance.SetHeadlineText ("CSA counter attack has begun!");
				SoundSources2D.Instance.PlayBugleSound (SoundClips.Instance.BugleChargeShort, 0.25f, 1.0f);
			}
			else
			{
				QuickTextUI.Instance.SetHeadlineText ("Enemy counter attack!");
				SoundSources2D.Instance.PlayBugleSound (SoundClips.Instance.BugleAttention, 0.25f, 1.0f);
			}

			CancelInvoke ("StopAttackAndRetreat");
			// The retreat falls due 180 to 210 seconds from now: 150 plus an integer from 30 to
			// 60.
			Invoke ("StopAttackAndRetreat", 150 + Random.Range (30, 61));

			if (!GameManager.Instance.UnionFaction && !OrdersManager.Instance.OrderStanding)
			{
				OrdersManager.Instance.IssueCounterAttackOrder (StrongholdLost);
				OrdersManager.Instance.NewOrderMarker (StrongholdLost);
				StartCoroutine ("AttackTimer");
			}
		}
	}

	/// <summary>
	/// Picks a random Union stronghold of the active sector into ObjectivePlanned, calling itself
	/// to re-roll. Every call, recursive ones included, increments StrongholdSelectAttempts, so
	/// both re-roll rules draw on one budget. In a sector outside 1 to 10, ObjectivePlanned keeps
	/// its previous value.
	/// </summary>
	void SelectStronghold ()
	{
		StrongholdSelectAttempts++;

		if (WarManager.Instance.ActiveSector == 1)
		{
			if (StrongholdSelectAttempts < 10)
			{
				ObjectivePlanned = StrongholdManager.Instance.UnionStrongholdsSector1 [Random.Range (0, StrongholdManager.Instance.UnionStrongholdsSector1.Count)];
				// Picks that are too far from the player are re-rolled on attempts 1 to 9. On the
				// 10th call this block is skipped, so the 9th pick stands whatever its distance.
				if ((ObjectivePlanned.transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude > 6250000) //2500
				{
					SelectStronghold ();
				}
			}
		}

		// Each sector list must be non-empty: Random.Range(0, 0) returns 0, and indexing an empty
		// list throws.
		if (WarManager.Instance.ActiveSector == 2)
		{
			ObjectivePlanned = StrongholdManager.Instance.UnionStrongholdsSector2 [Random.Range (0, StrongholdManager.Instance.UnionStrongholdsSector2.Count)];
		}

		if (WarManager.Instance.ActiveSector == 3)
		{
			ObjectivePlanned = StrongholdManager.Instance.UnionStrongholdsSector3 [Random.Range (0, StrongholdManager.Instance.UnionStrongholdsSector3.Count)];
		}

		if (WarManager.Instance.ActiveSector == 4)
		{
			ObjectivePlanned = StrongholdManager.Instance.UnionStrongholdsSector4 [Random.Range (0, StrongholdManager.Instance.UnionStrongholdsSector4.Count)];
		}

		if (WarManager.Instance.ActiveSector == 5)
		{
			ObjectivePlanned = StrongholdManager.Instance.UnionStrongholdsSector5 [Random.Range (0, StrongholdManager.Instance.UnionStrongholdsSector5.Count)];				
		}

		if (WarManager.Instance.ActiveSector == 6)
		{
			ObjectivePlanned = StrongholdManager.Instance.UnionStrongholdsSector6 [Random.Range (0, StrongholdManager.Instance.UnionStrongholdsSector6.Count)];
		}

		if (WarManager.Instance.ActiveSector == 7)
		{
			ObjectivePlanned = StrongholdManager.Instance.UnionStrongholdsSector7 [Random.Range (0, StrongholdManager.Instance.UnionStrongholdsSector7.Count)];
		}

		if (WarManager.Instance.ActiveSector == 8)
		{
			ObjectivePlanned = StrongholdManager.Instance.UnionStrongholdsSector8 [Random.Range (0, StrongholdManager.Instance.UnionStrongholdsSector8.Count)];
		}

		if (WarManager.Instance.ActiveSector == 9)
		{
			ObjectivePlanned = StrongholdManager.Instance.UnionStrongholdsSector9 [Random.Range (0, StrongholdManager.Instance.UnionStrongholdsSector9.Count)];
		}

		if (WarManager.Instance.ActiveSector == 10)
		{
			ObjectivePlanned = StrongholdManager.Instance.UnionStrongholdsSector10 [Random.Range (0, StrongholdManager.Instance.UnionStrongholdsSector10.Count)];
		}

		// A low-priority pick is re-rolled only while fewer than three attempts have been made.
		// For example, picks on attempts 1 and 2 can be replaced but the third stands. In sector
		// 1, distance re-rolls use up the same count.
		if (ObjectivePlanned.GetComponent<StrongpointControl>().LowPriority && StrongholdSelectAttempts < 3)
		{
			SelectStronghold ();
		}
	}

	/// <summary>
	/// For a Confederate player only, picks a random Confederate stronghold in the active sector (1
	/// to 5) and issues a same-sector transfer order to it. Because ObjectivePlanned is set,
	/// MainTimer plans no attack while this stays set. In other sectors the previous
	/// ObjectivePlanned is sent.
	/// </summary>
	void TransferOrder ()
	{
		if (!GameManager.Instance.UnionFaction)
		{
			if (WarManager.Instance.ActiveSector == 1)
			{
				strongholdnr = Random.Range (0, StrongholdManager.Instance.ConfederateStrongholdsSector1.Count);
				ObjectivePlanned = StrongholdManager.Instance.ConfederateStrongholdsSector1 [strongholdnr];
			}

			if (WarManager.Instance.ActiveSector == 2)
			{
				strongholdnr = Random.Range (0, StrongholdManager.Instance.ConfederateStrongholdsSector2.Count);
				ObjectivePlanned = StrongholdManager.Instance.ConfederateStrongholdsSector2 [strongholdnr];
			}

			if (WarManager.Instance.ActiveSector == 3)
			{
				strongholdnr = Random.Range (0, StrongholdManager.Instance.ConfederateStrongholdsSector3.Count);
				ObjectivePlanned = StrongholdManager.Instance.ConfederateStrongholdsSector3 [strongholdnr];
			}

			if (WarManager.Instance.ActiveSector == 4)
			{
				strongholdnr = Random.Range (0, StrongholdManager.Instance.ConfederateStrongholdsSector4.Count);
				ObjectivePlanned = StrongholdManager.Instance.ConfederateStrongholdsSector4 [strongholdnr];
			}

			if (WarManager.Instance.ActiveSector == 5)
			{
				strongholdnr = Random.Range (0, StrongholdManager.Instance.ConfederateStrongholdsSector5.Count);
				ObjectivePlanned = StrongholdManager.Instance.ConfederateStrongholdsSector5 [strongholdnr];			
			}

			OrdersManager.Instance.IssueTransferOrderSameSector (ObjectivePlanned);
			OrdersManager.Instance.NewOrderMarker (ObjectivePlanned);
			OrdersManager.Instance.TransferStronghold = ObjectivePlanned;
		}
	}

	/// <summary>
	/// When the active sector has no Union strongholds left, shows the matching transfer panel,
	/// starts the fade and schedules the move five seconds later. Sector 3 leads to 5, 4 to 3, and
	/// 5 to 4, so the panel and fade cover the delay.
	/// </summary>
	void TransferNewSectorConditionCheck ()
	{
		if (WarManager.Instance.ActiveSector == 1)
		{
			if (StrongholdManager.Instance.UnionStrongholdsSector1.Count <= 0)
			{
			}
		}
		else if (WarManager.Instance.ActiveSector == 2)
		{
			if (StrongholdManager.Instance.UnionStrongholdsSector2.Count <= 0)
			{
			}
		}
		else if (WarManager.Instance.ActiveSector == 3)
		{
			if (StrongholdManager.Instance.UnionStrongholdsSector3.Count <= 0)
			{
				GameMainUI.Instance.TransferToSectorCSA5UI.SetActive (true);
				Invoke ("TransferSector5", 5.0f);
				GameMainUI.Instance.FadeToBlack.SetActive (true);
			}
		}
		else if (WarManager.Instance.ActiveSector == 4)
		{
			if (StrongholdManager.Instance.UnionStrongholdsSector4.Count <= 0)
			{
				GameMainUI.Instance.TransferToSectorCSA3UI.SetActive (true);
				Invoke ("TransferSector3", 5.0f);
				GameMainUI.Instance.FadeToBlack.SetActive (true);
				SoundSources2D.Instance.PlayBugleSound (SoundClips.Instance.BugleAttention, 0.25f, 1.0f);
			}
		}		
		else if (WarManager.Instance.ActiveSector == 5)
		{
			if (StrongholdManager.Instance.UnionStrongholdsSector5.Count <= 0)
			{
				GameMainUI.Instance.TransferToSectorCSA4UI.SetActive (true);
				Invoke ("TransferSector4", 5.0f);
				GameMainUI.Instance.FadeToBlack.SetActive (true);
				SoundSources2D.Instance.PlayBugleSound (SoundClips.Instance.BugleAttention, 0.25f, 1.0f);
			}
		}


	}

	void TransferSector3 ()
	{
		// The fade component's flag is turned off and it is reset before re-activation, so it runs
		// again from its reset state.
		GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack> ().FadeToBlack = false;
		GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack> ().Reset ();
		GameMainUI.Instance.FadeToBlack.SetActive (true);

		GameMainUI.Instance.TransferToSectorCSA3UI.SetActive (false);
		TransformPlayerToSector3 ();
		// Xp is raised before UpdateRank so the rank check sees the 50-point award.
		SkillManager.Instance.Xp += 50;
		SkillManager.Instance.UpdateRank ();
	}

	void TransferSector4 ()
	{
		GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack> ().FadeToBlack = false;
		GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack> ().Reset ();
		GameMainUI.Instance.FadeToBlack.SetActive (true);

		GameMainUI.Instance.TransferToSectorCSA4UI.SetActive (false);
		TransformPlayerToSector4 ();
		SkillManager.Instance.Xp += 50;
		SkillManager.Instance.UpdateRank ();
	}

	void TransferSector5 ()
	{
		GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack> ().FadeToBlack = false;
		GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack> ().Reset ();
		GameMainUI.Instance.FadeToBlack.SetActive (true);

		GameMainUI.Instance.TransferToSectorCSA5UI.SetActive (false);
		TransformPlayerToSector5 ();
		SkillManager.Instance.Xp += 50;
		SkillManager.Instance.UpdateRank ();
	}
		
	void TransformPlayerToSector3 ()
	{
		// Places the player 2 units along x and z from the first Confederate camp of sector 3, so
		// that camp list needs at least one entry. The stronghold count UI refresh is deferred one
		// second after the move.
		PlayerMotor.Instance.transform.position = CampManager.Instance.ConfederateCampsSector3 [0].transform.position + new Vector3(2, 0, 2);

		Invoke ("UpdateStrongholdsCount", 1.0f);
	}

	void TransformPlayerToSector4 ()
	{
		PlayerMotor.Instance.transform.position = CampManager.Instance.ConfederateCampsSector4 [0].transform.position + new Vector3(2, 0, 2);

		Invoke ("UpdateStrongholdsCount", 1.0f);
	}

	void TransformPlayerToSector5 ()
	{
		PlayerMotor.Instance.transform.position = CampManager.Instance.ConfederateCampsSector5 [0].transform.position + new Vector3(2, 0, 2);

		Invoke ("UpdateStrongholdsCount", 1.0f);
	}

	void UpdateStrongholdsCount ()
	{
		StrongholdManager.Instance.UpdateStrongholdCountUI ();
	}

	/// <summary>
	/// Only sector 5 picks a new target, from sector 4's Confederate strongholds. In any other
	/// sector, TransferToNewSectorStronghold keeps whatever it held, possibly null, and that is
	/// what OrdersManager receives.
	/// </summary>
	void TransferNewSectorOrder ()
	{
		if (WarManager.Instance.ActiveSector == 5)
		{
			strongholdnr = Random.Range (0, StrongholdManager.Instance.ConfederateStrongholdsSector4.Count);
			TransferToNewSectorStronghold = StrongholdManager.Instance.ConfederateStrongholdsSector4 [strongholdnr];
		}



		OrdersManager.Instance.TransferStronghold = TransferToNewSectorStronghold;
	}

	/// <summary>
	/// Runs by Invoke 60 seconds after a plan and turns ObjectivePlanned into the live
	/// ObjectivePrimary. The headline and bugle differ by which side the player is on.
	/// </summary>
	void SetNewObjective ()
	{
		ObjectivePrimary = ObjectivePlanned;

		if (!GameManager.Instance.UnionFaction)
		{
			QuickTextUI.Instance.SetHeadlineText ("CSA attack has begun!");
			SoundSources2D.Instance.PlayBugleSound (SoundClips.Instance.BugleChargeShort, 0.25f, 1.0f);
		}
		else
		{
			QuickTextUI.Instance.SetHeadlineText ("Large enemy attack reported!");
			SoundSources2D.Instance.PlayBugleSound (SoundClips.Instance.BugleAttention, 0.25f, 1.0f);
		}



		CancelInvoke ("StopAttackAndRetreat");
		// Cancelling first keeps only the latest retreat deadline pending.
		Invoke ("StopAttackAndRetreat", 150 + Random.Range (30, 61));
	}

	/// <summary>
	/// Called when the target falls. ObjectivePrimary must still be set, because its
	/// StrongpointControl name goes into the headline.
	/// </summary>
	public void AttackSuccessful ()
	{


		QuickTextUI.Instance.SetHeadlineText ("CSA assault successful \n" + ObjectivePrimary.GetComponent <StrongpointControl>().StrongholdName + " taken!");

		// The player's order is cleared only when it is a standing order of type 1, marked on this
		// same stronghold, and the player is Confederate.
		if (OrdersManager.Instance.OrderStanding && OrdersManager.Instance.OrderType == 1)
		{
			if (OrdersManager.Instance.OrderMarkedStronghold == ObjectivePrimary && !GameManager.Instance.UnionFaction)
			{
				OrdersManager.Instance.ResetOrder ();			
			}
		}

		ObjectivePrimary = null;
		ObjectivePlanned = null;

		// Zeroing the timer and stopping both the coroutine and the pending retreat keeps the
		// failed-attack path from firing after success.
		AttackDuration = 0;
		StopCoroutine ("AttackTimer");
		CancelInvoke ("StopAttackAndRetreat");
		SoundSources2D.Instance.PlayBugleSound (SoundClips.Instance.BugleCeaseFiring, 0.25f, 1.0f);

	}
		
	/// <summary>
	/// Reached from the scheduled Invoke or from AttackTimer. Both objectives are cleared, so
	/// MainTimer may plan again on its next tick even while InRetreat is true.
	/// </summary>
	void StopAttackAndRetreat ()
	{
		ObjectivePrimary = null;
		ObjectivePlanned = null;
		InRetreat = true;

		AttackDuration = 0;
		RetreatDuration = 0;
		StopCoroutine ("AttackTimer");
		StartCoroutine ("RetreatTimer");



		QuickTextUI.Instance.SetHeadlineText ("CSA attack failed");
		SoundSources2D.Instance.PlayBugleSound (SoundClips.Instance.BugleInRetreat, 0.25f, 1.0f);

		// For a Confederate player, an order of type 1 becomes a retreat. For a Union player, an
		// order of type 2 is marked complete.
		if (!GameManager.Instance.UnionFaction)
		{
			if (OrdersManager.Instance.OrderType == 1)
			{
				OrdersManager.Instance.AttackStopRetreatOrder ();
			}
		}
		else
		{
			if (OrdersManager.Instance.OrderType == 2)
			{
				OrdersManager.Instance.DefendOrderComplete ();
			}
		}
	}


	/// <summary>
	/// Ticks each second. From the 181st second, each tick has a 5% chance to end the attack, about
	/// 20 more seconds on average. Counting starts when the order is issued, 60 seconds before
	/// SetNewObjective schedules its own 180 to 210 second retreat. So this stop usually comes
	/// first: surviving to 240 seconds has odds of 0.95^59, about 5%.
	/// </summary>
	IEnumerator AttackTimer ()
	{
		for (;;) 
		{
			yield return new WaitForSeconds (1);

			AttackDuration++;

			if (AttackDuration > 180 && Random.value < 0.05)
			{
				StopAttackAndRetreat ();
			}
		}
	}

	/// <summary>
	/// Uses the same odds as AttackTimer. InRetreat stays true for at least 181 seconds, then
	/// clears with a 5% chance each second.
	/// </summary>
	IEnumerator RetreatTimer ()
	{
		for (;;) 
		{
			yield return new WaitForSeconds (1);

			RetreatDuration++;

			if (RetreatDuration > 180 && Random.value < 0.05)
			{
				InRetreat = false;
				StopCoroutine ("RetreatTimer");
			}
		}
	}


	void Awake ()
	{
		Instance = this;
	}

	void Start ()
	{
		StartCoroutine ("MainTimer");
	}
}
