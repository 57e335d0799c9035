using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Director for the Union side. It plans attacks on Confederate strongholds, turns them into player
/// orders, times each battle and ends it in victory or retreat. Instance is set in Awake, so other
/// scripts may only reach it from Start onward.
/// </summary>
public class UnionStrategyManager : MonoBehaviour {

	public static UnionStrategyManager Instance;
	public GameObject ObjectivePrimary, ObjectiveSecondary, ObjectivePlanned;
	float ArmyAttackChanceFactor=0.1f, NavalMapAttackChanceFactor=0.1f, SectorTransferChanceFactor=0.01f, ReportToHqChanceFactor=0.0025f;
	public GameObject TransferToNewSectorStronghold, StrongholdLost;
	public bool InRetreat;
	int strongholdnr;
	public GameObject NavyObjectivePrimary, NavyWaypointPrimary, NavyLandMarinesPosition;
	float AttackDuration, RetreatDuration;
	int StrongholdSelectAttempts;

	void Awake()
	{
		Instance=this;
	}

	// Use this for initialization
	void Start () 
	{
		StartCoroutine("MainTimer");
	}
	
	//------------------------------------------------------------------------------  MAIN STRATEGY TIMER  -----------------------------------------------------------
	IEnumerator MainTimer()
	{
		while(true)
		{
			// Random.Range with int arguments excludes the upper bound, so each planning tick
			// waits 6, 7 or 8 whole seconds.
			yield return new WaitForSeconds(Random.Range(6,9));

			// Sector 6 skips the chance roll. It plans its single fixed target whenever nothing is
			// planned, including again after a battle there ends.
			if(WarManager.Instance.ActiveSector!=6)
			{
				//------------------------------------------ Navy plans probabilistic attack on 3rd sector ----------------------------------------//
				if(WarManager.Instance.ActiveSector==1)
				{
					// A new plan is made only when no battle is running and none is pending. This
					// keeps a second plan from replacing a pending ObjectivePlanned before
					// SetNewObjective promotes it.
					if(ObjectivePrimary==null && ObjectivePlanned==null)
					{
						if(Random.value<NavalMapAttackChanceFactor)
						{ 
							
							if(GameManager.Instance.UnionFaction)
							{
								// With a Union player, about 70% of the attacks on this map are
								// land attacks and 30% are naval.
								if(Random.value>0.3f)
								{
									NavalMapArmyAttackPlan();
								}
								else
								{
									NavalMapNavalAttackPlan();
								}
							}
							else
							{
								NavalMapArmyAttackPlan();
							}

						}
					}
				}
				else	//----------------------------------------------------- Army plans probabilistic attack ------------------------------------
				{
					if(ObjectivePrimary==null && ObjectivePlanned==null)
					{
						if(Random.value<ArmyAttackChanceFactor)
						{ 
							ArmyAttackPlan();	
						}
					}
				}
			}	// end not 6th sector
			else
			{
				if(ObjectivePlanned==null)
				{ 
					GrandGulfArmyAttackPlan();
				}
			}

			//------------------------------------- Report to HQ - probabilistic event - issue union attack order? ------------------------------------------------//
			if(!OrdersManager.Instance.OrderStanding && ObjectivePlanned==null)
			{

			}

		}
	}	//end main strategy timer





	//------------------------------------------------------------------------------ PLAN ARMY ATTACK (CONFEDERATE ONLY) ---------------------------------------
	void ArmyAttackPlan()
	{
		// The attempt counter must be reset before every selection. SelectStronghold uses it to
		// bound its own recursion.
		StrongholdSelectAttempts=0;
		SelectStronghold();		//picks a Confederate stronghold at random initially to attack (some low priority strongholds may never be chosen, instead select another. - no scripted attacks planned yet

		// Cancelling first means only one promotion to ObjectivePrimary is ever pending.
		CancelInvoke("SetNewObjective");
		Invoke("SetNewObjective",60f);	// one minute delay for player to counter

		//------------------------- Send or issue battle plan ------------------------------------------//
		if(GameManager.Instance.UnionFaction)
		{
			//----------- if player order, issue attack order -----------------//
			if(!OrdersManager.Instance.OrderStanding)
			{
				OrdersManager.Instance.IssueAttackOrder(ObjectivePlanned);
				OrdersManager.Instance.NewOrderMarker(ObjectivePlanned);
				// AttackTimer starts only when an order reaches the player. Otherwise the battle
				// ends only through AttackSuccessful or the fixed StopAttackAndRetreat invoke.
				StartCoroutine("AttackTimer");
			}
		}
		else
		{
			// A Confederate player is given a defend order only when the Confederate director has
			// nothing of its own planned and no order is already standing.
			if(!GameManager.Instance.UnionFaction && ConfederacyStrategyManager.Instance.ObjectivePlanned==null && !OrdersManager.Instance.OrderStanding)
			{
				OrdersManager.Instance.IssueDefendOrder(ObjectivePlanned);
				OrdersManager.Instance.NewOrderMarker(ObjectivePlanned);
			}
		}
	}	//end army attack plan (confederate stronghold)


	//------------------------------------------------------------------------------ PLAN ARMY ATTACK 6th SECTOR (UNION ONLY) ---------------------------------------
	void GrandGulfArmyAttackPlan()
	{

		// Index 0 is read without a count check. The list must hold at least one stronghold while
		// sector 6 is active.
		ObjectivePlanned=StrongholdManager.Instance.ConfederateStrongholdsSector6[0];	//unique Stronghold

		// This cancels SetNewObjective but schedules SetGrandGulfObjective, so an earlier
		// SetGrandGulfObjective invoke can still be pending.
		CancelInvoke("SetNewObjective");
		Invoke("SetGrandGulfObjective",5f);	// 5 s for immediate deploy to initial battle

		//------------------------- Send or issue battle plan ------------------------------------------//
		if(GameManager.Instance.UnionFaction)
		{ 
			if(!OrdersManager.Instance.OrderStanding)
			{
				OrdersManager.Instance.IssueAttackOrder(ObjectivePlanned);
				OrdersManager.Instance.NewOrderMarker(ObjectivePlanned);
			}
		}
		else
		{
			if(!GameManager.Instance.UnionFaction && ConfederacyStrategyManager.Instance.ObjectivePlanned==null && !OrdersManager.Instance.OrderStanding)
			{
				OrdersManager.Instance.IssueDefendOrder(ObjectivePlanned);
				OrdersManager.Instance.NewOrderMarker(ObjectivePlanned);
			}
		}

	}

	//------------------------------------------------------------------------------ PLAN ARMY ATTACK (CONFEDERATE ONLY) ---------------------------------------
	void NavalMapArmyAttackPlan()
	{
		StrongholdSelectAttempts=0;
		SelectStronghold();		//picks a Confederate stronghold at random initially to attack (some low priority strongholds may never be chosen, instead select another. - no scripted attacks planned yet
		// ObjectivePlanned can only be null here if selection never ran. In sector 1 that happens
		// once ten attempts have been used.
		Debug.Log("Naval Army Attack: "+ObjectivePlanned.name);

		CancelInvoke("SetNewObjective");
		Invoke("SetNewObjective",60f);	// one minute delay for player to counter

		//------------------------- Send or issue battle plan ------------------------------------------//
		if(GameManager.Instance.UnionFaction)
		{
			//----------- if player order, issue attack order -----------------//
			if(!OrdersManager.Instance.OrderStanding)
			{
				OrdersManager.Instance.IssueAttackOrder(ObjectivePlanned);
				OrdersManager.Instance.NewOrderMarker(ObjectivePlanned);
				StartCoroutine("AttackTimer");
			}
		}
		else
		{
			if(!GameManager.Instance.UnionFaction && ConfederacyStrategyManager.Instance.ObjectivePlanned==null && !OrdersManager.Instance.OrderStanding)
			{
				OrdersManager.Instance.IssueDefendOrder(ObjectivePlanned);
				OrdersManager.Instance.NewOrderMarker(ObjectivePlanned);
			}
		}
	}	//end army attack plan (confederate stronghold)


	//------------------------------------------------------------------------------ PLAN NAVAL ATTACK (CONFEDERATE ONLY) ---------------------------------------
	void NavalMapNavalAttackPlan()		//Union only
	{
		if(GameManager.Instance.UnionFaction)
		{	
			// Index 0 must exist in the ironclad list. The null test covers only a destroyed
			// element, not an empty list.
			if(!OrdersManager.Instance.OrderStanding && NavyManager.Instance.ListIroncladsCSN[0]!=null)
			{
				NavyObjectivePrimary=NavyManager.Instance.ListIroncladsCSN[0];	// primary objective of attack - and camera will move to this at attack start

				//--------------------- issue naval attack order to player --------------------------//
				OrdersManager.Instance.IssueNavalMapNavyAttackOrder(NavyObjectivePrimary);
				OrdersManager.Instance.NewNavalOrderMarker(NavyObjectivePrimary);
			}
		}
	}	//end naval attack plan


	//------------------------------------------------------ ARMY ATTACK SCRIPTED COUNTER ATTACK-------------------------------------------------------//
	public void ArmyCounterAttackPlan()
	{
		// The int overload gives a delay of 20 to 30 seconds, which is then used as a float.
		Invoke("ArmyCounterAttack",Random.Range(20,31));
	}

	void ArmyCounterAttack()
	{
		// The counter-attack starts only while no plan is pending and no battle is running.
		// StrongholdLost must already be assigned by the caller, or reading its name throws.
		if(ObjectivePlanned==null && ObjectivePrimary==null)	//set counter attack TARGET - the stronghold that was lost
		{
			Debug.Log("Army Counter Attack: "+StrongholdLost.name);

			ObjectivePlanned=StrongholdLost;
			ObjectivePrimary=StrongholdLost;
			//------------------------- Send or issue battle plan ------------------------------------------//
			if(GameManager.Instance.UnionFaction)
			{
				QuickTextUI.Instance.SetHeadlineText("Union counter attack has begun!");
				SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleChargeShort,0.25f,1f);
			}
			else
			{
				QuickTextUI.Instance.SetHeadlineText("Enemy counter attack!");
				SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleAttention,0.25f,1f);
			}

			CancelInvoke("StopAttackAndRetreat");
			// 150 plus 30 to 60 seconds gives 180 to 210 seconds, i.e. 3:00 to 3:30 minutes.
			Invoke("StopAttackAndRetreat",(150+Random.Range(30,61)));	//3 to 3:30 min timer

			//------- if player order, issue counter attack order at location of lost Stronghold --------------//
			if(GameManager.Instance.UnionFaction && !OrdersManager.Instance.OrderStanding)
			{
				OrdersManager.Instance.IssueCounterAttackOrder(StrongholdLost);
				OrdersManager.Instance.NewOrderMarker(StrongholdLost);
				StartCoroutine("AttackTimer");
			}
		}
	}





	//--------------------------------------------- ATTACK PLAN -------------------------------------------------//
	void SelectStronghold()
	{
		// The recursion is bounded by this counter. In sector 1 it stops after ten tries; the
		// low-priority re-roll stops from the third call on.
		StrongholdSelectAttempts++;
		if(WarManager.Instance.ActiveSector==1)
		{
			// After ten sector 1 tries, ObjectivePlanned keeps whatever it held before, which may
			// be a stronghold that is too far away.
			if(StrongholdSelectAttempts<10)
			{
				ObjectivePlanned=StrongholdManager.Instance.ConfederateStrongholdsSector1[Random.Range(0,StrongholdManager.Instance.ConfederateStrongholdsSector1.Count)];

				// Comparing squared distances avoids a square root. The limit is 2500 world units
				// from the player.
				if((ObjectivePlanned.transform.position-PlayerMotor.Instance.transform.position).sqrMagnitude>2500f*2500f)		// if too far away, try again - much faster strongpoint verfication to jump on battle
				{
					SelectStronghold();
				}
			}
		}
		else if(WarManager.Instance.ActiveSector==2)
		{
			ObjectivePlanned=StrongholdManager.Instance.ConfederateStrongholdsSector2[Random.Range(0,StrongholdManager.Instance.ConfederateStrongholdsSector2.Count)];
		}
		else if(WarManager.Instance.ActiveSector==3)
		{
			ObjectivePlanned=StrongholdManager.Instance.ConfederateStrongholdsSector3[Random.Range(0,StrongholdManager.Instance.ConfederateStrongholdsSector3.Count)];
		}
		else if(WarManager.Instance.ActiveSector==4)
		{
			ObjectivePlanned=StrongholdManager.Instance.ConfederateStrongholdsSector4[Random.Range(0,StrongholdManager.Instance.ConfederateStrongholdsSector4.Count)];
		}
		else if(WarManager.Instance.ActiveSector==5)
		{
			ObjectivePlanned=StrongholdManager.Instance.ConfederateStrongholdsSector5[Random.Range(0,StrongholdManager.Instance.ConfederateStrongholdsSector5.Count)];
		}
		else if(WarManager.Instance.ActiveSector==6)
		{
			ObjectivePlanned=StrongholdManager.Instance.ConfederateStrongholdsSector6[Random.Range(0,StrongholdManager.Instance.ConfederateStrongholdsSector6.Count)];
		}
		else if(WarManager.Instance.ActiveSector==7)
		{
			ObjectivePlanned=StrongholdManager.Instance.ConfederateStrongholdsSector7[Random.Range(0,StrongholdManager.Instance.ConfederateStrongholdsSector7.Count)];
		}
		else if(WarManager.Instance.ActiveSector==8)
		{
			ObjectivePlanned=StrongholdManager.Instance.ConfederateStrongholdsSector8[Random.Range(0,StrongholdManager.Instance.ConfederateStrongholdsSector8.Count)];
		}
		else if(WarManager.Instance.ActiveSector==9)
		{
			ObjectivePlanned=StrongholdManager.Instance.ConfederateStrongholdsSector9[Random.Range(0,StrongholdManager.Instance.ConfederateStrongholdsSector9.Count)];
		}
		else if(WarManager.Instance.ActiveSector==10)
		{
			ObjectivePlanned=StrongholdManager.Instance.ConfederateStrongholdsSector10[Random.Range(0,StrongholdManager.Instance.ConfederateStrongholdsSector10.Count)];
		}
		// Low-priority strongholds get up to two re-rolls, so they can still be chosen, just less
		// often. This check runs after every recursive return, so it is evaluated again on the way
		// back up.
		if(ObjectivePlanned.GetComponent<StrongpointControl>().LowPriority && StrongholdSelectAttempts<3)
		{
			SelectStronghold();
		}
	}

	//=============================================== REPORT TO HQ - PROBABILISTIC ORDER ISSUE INSTEAD OF CALLING OUT -> CAN REJECT ==========================//

	//------------------------------------------- TRANSFER TO NEW STRONGHOLD IN SAME SECTOR (UNION ONLY) -------------------------//
	void TransferOrder()
	{
		if(GameManager.Instance.UnionFaction)
		{
			if(WarManager.Instance.ActiveSector==1)
			{
				// Only sectors 1 to 5 are handled. Elsewhere ObjectivePlanned keeps its previous
				// value and that is what gets issued.
				strongholdnr=Random.Range(0,StrongholdManager.Instance.UnionStrongholdsSector1.Count);
				ObjectivePlanned=StrongholdManager.Instance.UnionStrongholdsSector1[strongholdnr];
			}
			else if(WarManager.Instance.ActiveSector==2)
			{
				strongholdnr=Random.Range(0,StrongholdManager.Instance.UnionStrongholdsSector2.Count);
				ObjectivePlanned=StrongholdManager.Instance.UnionStrongholdsSector2[strongholdnr];
			}
			else if(WarManager.Instance.ActiveSector==3)
			{
				strongholdnr=Random.Range(0,StrongholdManager.Instance.UnionStrongholdsSector3.Count);
				ObjectivePlanned=StrongholdManager.Instance.UnionStrongholdsSector3[strongholdnr];
			}
			else if(WarManager.Instance.ActiveSector==4)
			{
				strongholdnr=Random.Range(0,StrongholdManager.Instance.UnionStrongholdsSector4.Count);
				ObjectivePlanned=StrongholdManager.Instance.UnionStrongholdsSector4[strongholdnr];
			}
			else if(WarManager.Instance.ActiveSector==5)
			{
				strongholdnr=Random.Range(0,StrongholdManager.Instance.UnionStrongholdsSector5.Count);
				ObjectivePlanned=StrongholdManager.Instance.UnionStrongholdsSector5[strongholdnr];
			}

			OrdersManager.Instance.IssueTransferOrderSameSector(ObjectivePlanned);
			OrdersManager.Instance.NewOrderMarker(ObjectivePlanned);	//for the target location only, not battle plan
			OrdersManager.Instance.TransferStronghold=ObjectivePlanned;
		}
		else	//Confederate strategy check for attacks in the vicinity - probabalistic issue defend order
		{

			if(Random.value<ReportToHqChanceFactor && GameManager.Instance.UnionFaction)
			{


			}

		}


	}


	//------------------------------------------- TRANSFER TO NEW SECTOR IF OUT OF STRONGHOLDS IN SECTOR (UNION ONLY) ------------------------//
	void TransferNewSectorConditionCheck()
	{
		if(WarManager.Instance.ActiveSector==1)
		{
			// A count of one or less means at most one Confederate stronghold is left, and that
			// counts as the sector being cleared.
			if(StrongholdManager.Instance.ConfederateStrongholdsSector1.Count<=1)
			{
				
			}
		}
		else if(WarManager.Instance.ActiveSector==2)
		{
			if(StrongholdManager.Instance.ConfederateStrongholdsSector2.Count<=1)
			{
				
			}
		}
		else if(WarManager.Instance.ActiveSector==3)
		{
			// Clearing sector 3 leads to sector 5, sector 4 to sector 3, and sector 5 to sector 4.
			// The 5 second delay lets the banner and fade run before the move.
			if(StrongholdManager.Instance.ConfederateStrongholdsSector3.Count<=1)
			{
				GameMainUI.Instance.TransferToSectorUnion5UI.SetActive(true);
				Invoke("TransferSector5",5f);
				GameMainUI.Instance.FadeToBlack.SetActive(true);
			}
		}
		else if(WarManager.Instance.ActiveSector==4)
		{ 
			if(StrongholdManager.Instance.ConfederateStrongholdsSector4.Count<=1)
			{
				GameMainUI.Instance.TransferToSectorUnion3UI.SetActive(true);
				Invoke("TransferSector3",5f);
				GameMainUI.Instance.FadeToBlack.SetActive(true);
				SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleAttention,0.25f,1f);
			}
		}
		else if(WarManager.Instance.ActiveSector==5)
		{
			if(StrongholdManager.Instance.ConfederateStrongholdsSector5.Count<=1)
			{
				GameMainUI.Instance.TransferToSectorUnion4UI.SetActive(true);
				Invoke("TransferSector4",5f);
				GameMainUI.Instance.FadeToBlack.SetActive(true);
				SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleAttention,0.25f,1f);
			}
		}

	}

	void TransferSector3()
	{
		// The fade is set to run back from black. Reset comes before SetActive so the fade
		// restarts from its beginning.
		GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack>().FadeToBlack=false;
		GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack>().Reset();
		GameMainUI.Instance.FadeToBlack.SetActive(true);
		GameMainUI.Instance.TransferToSectorUnion3UI.SetActive(false);
		TransformPlayerToSector3();
		SkillManager.Instance.Xp+=100f;
		SkillManager.Instance.UpdateRank();
		// Sector 3 updates the counts right away, while sectors 4 and 5 wait one second via
		// UpdateStrongholdsCount.
		StrongholdManager.Instance.UpdateStrongholdCountUI();
	}

	void TransferSector4()
	{
		GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack>().FadeToBlack=false;
		GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack>().Reset();
		GameMainUI.Instance.FadeToBlack.SetActive(true);
		GameMainUI.Instance.TransferToSectorUnion4UI.SetActive(false);
		TransformPlayerToSector4();
		SkillManager.Instance.Xp+=100f;
		SkillManager.Instance.UpdateRank();
	}

	void TransferSector5()
	{
		GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack>().FadeToBlack=false;
		GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack>().Reset();
		GameMainUI.Instance.FadeToBlack.SetActive(true);
		GameMainUI.Instance.TransferToSectorUnion5UI.SetActive(false);
		TransformPlayerToSector5();
		SkillManager.Instance.Xp+=100f;
		SkillManager.Instance.UpdateRank();
	}

	void TransformPlayerToSector3()
	{
		// Offset 2 units on x and z from the first Union camp so the player does not land on the
		// camp's own position. Index 0 must exist.
		PlayerMotor.Instance.transform.position=CampManager.Instance.UnionCampsSector3[0].transform.position+new Vector3(2f,0f,2f);
	}


	void TransformPlayerToSector4()
	{
		
		PlayerMotor.Instance.transform.position=CampManager.Instance.UnionCampsSector4[0].transform.position+new Vector3(2f,0f,2f);
		// The count refresh is delayed 1 second, which gives the move a moment to take effect
		// before the stronghold counts are read.
		Invoke("UpdateStrongholdsCount",1f);
	}

	void TransformPlayerToSector5()
	{
		
		PlayerMotor.Instance.transform.position=CampManager.Instance.UnionCampsSector5[0].transform.position+new Vector3(2f,0f,2f);
		Invoke("UpdateStrongholdsCount",1f);
	}

	void UpdateStrongholdsCount()
	{
		StrongholdManager.Instance.UpdateStrongholdCountUI();
	}



	void TransferNewSectorOrder()
	{
		if(WarManager.Instance.ActiveSector==5)
		{
			// Only sector 5 picks a new target. In other sectors the previously stored
			// TransferToNewSectorStronghold is marked again.
			strongholdnr=Random.Range(0,StrongholdManager.Instance.UnionStrongholdsSector4.Count);
			TransferToNewSectorStronghold=StrongholdManager.Instance.UnionStrongholdsSector4[strongholdnr];
		}

		//-------------- same order as game over, do not set objecive primary, just display on map --------//

		OrdersManager.Instance.NewOrderMarker(TransferToNewSectorStronghold);
		OrdersManager.Instance.TransferStronghold=TransferToNewSectorStronghold;

	}

//----------------------------------------------------------------- BATTLE TIMERS AND SUCCESS/FAILURE ------------------------------------------------------//

	void SetNewObjective()
	{
		// ObjectivePlanned stays set, so the main timer keeps planning nothing until the battle
		// ends.
		ObjectivePrimary=ObjectivePlanned;
		if(GameManager.Instance.UnionFaction)
		{
			QuickTextUI.Instance.SetHeadlineText("Union attack has begun!");
			SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleChargeShort,0.25f,1f);
		}	
		else
		{
			QuickTextUI.Instance.SetHeadlineText("Large enemy attack reported!");
			SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleAttention,0.25f,1f);
		}

		CancelInvoke("StopAttackAndRetreat");
		Invoke("StopAttackAndRetreat",(150+Random.Range(30,61)));	//3 to 3:30 min timer
	}


	void SetGrandGulfObjective()
	{
		ObjectivePrimary=ObjectivePlanned;
		if(GameManager.Instance.UnionFaction)
		{
			QuickTextUI.Instance.SetHeadlineText("Capture or destroy Ft. Cobun!");
		}	
		else
		{
			QuickTextUI.Instance.SetHeadlineText("Defend Fort Cobun!");
		}

		// The sector 6 battle has no time limit. Any pending retreat is cancelled and none is
		// scheduled.
		CancelInvoke("StopAttackAndRetreat");
	}


	

	public void AttackSuccessful()
	{
		// ObjectivePrimary must be non-null here. The caller must only report success during an
		// active battle.
		QuickTextUI.Instance.SetHeadlineText("Union assault successful \n"+ObjectivePrimary.GetComponent<StrongpointControl>().StrongholdName+" taken!");

		// ensure attack order by player resets
		if(OrdersManager.Instance.OrderStanding && OrdersManager.Instance.OrderType==1 && OrdersManager.Instance.OrderMarkedStronghold==ObjectivePrimary && GameManager.Instance.UnionFaction)
		{
			OrdersManager.Instance.ResetOrder();
		}

		ObjectivePrimary=null;
		ObjectivePlanned=null;
		AttackDuration=0f;
		// String-based StopCoroutine only stops coroutines that were started with the same string,
		// which matches how AttackTimer is started.
		StopCoroutine("AttackTimer");
		CancelInvoke("StopAttackAndRetreat");
		SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleCeaseFiring,0.25f,1f);
	}

	void StopAttackAndRetreat()
	{
		ObjectivePrimary=null;
		ObjectivePlanned=null;
		InRetreat=true;
		AttackDuration=0f;
		RetreatDuration=0f;
		// When called from inside AttackTimer, this stops that coroutine right after the current
		// step.
		StopCoroutine("AttackTimer");
		StartCoroutine("RetreatTimer");
		CancelInvoke("StopAttackAndRetreat");
		QuickTextUI.Instance.SetHeadlineText("Union attack failed");
		SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleInRetreat,0.25f,1f);

		if(GameManager.Instance.UnionFaction)
		{
			if(OrdersManager.Instance.OrderType==1)
			{
				OrdersManager.Instance.AttackStopRetreatOrder();
			}
		}
		else
		{
			// Order type 2 is the defend order given to a Confederate player.
			if(OrdersManager.Instance.OrderType==2)
			{
				OrdersManager.Instance.DefendOrderComplete();
			}
		}
	}

	IEnumerator AttackTimer()
	{
		while(true)
		{
			yield return new WaitForSeconds(1);
			AttackDuration+=1f;
			// After 180 seconds, each second has a 5% chance of ending the battle. The expected
			// extra time is about 20 seconds.
			if(AttackDuration>180f && Random.value<0.05)		//probabalistic check every second after 3 minutes of main battle
			{
				StopAttackAndRetreat();
			}
		}
	}

	/// <summary>
	/// StopAttackAndRetreat sets RetreatDuration back to 0, so each retreat lasts at least 180
	/// seconds.
	/// </summary>
	IEnumerator RetreatTimer()
	{
		while(true)
		{
			yield return new WaitForSeconds(1);
			RetreatDuration+=1f;
			if( RetreatDuration>180f && Random.value<0.05)
			{
				InRetreat=false;
				StopCoroutine("RetreatTimer");
			}
		}
	}


}
