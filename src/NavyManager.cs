/*
 * Spawns and tracks the naval forces of two factions, replacing lost ships at their nearest dock.
 * Start records the inspector-set per-type counts as targets and starts a 60-second coroutine. On
 * each tick, the coroutine checks each faction separately. If a ship type's live count has fallen
 * below its target, it finds the dock nearest the player and checks that the player's ironclad is
 * not crowding that dock's spawn point. It then calls the matching spawn method, which
 * instantiates the prefab and raises the count. The dock and free-space results pass between these
 * methods through shared fields, so they must run in that order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NavyManager : MonoBehaviour
{
	//------------------------------- public -------------------------------

	public static NavyManager Instance;
	
	/// <summary>
	/// Set by Start and shown in the UI by UpdateNavyCounterUI; nothing here changes them after
	/// that.
	/// </summary>
	public int ConfederateShipsLeft;
	public int UnionShipsLeft;

	// CSN
	public GameObject IroncladCSNPrefab;
	public GameObject SteamerGunboatCSNPrefab;
	public GameObject SteamerCSNPrefab;
	public GameObject MortarBargeCSNPrefab;
	public GameObject MortarSchoonerCSNPrefab;
	public GameObject TorpedoBoatCSNPrefab;
	public GameObject GunboatCSNPrefab;
	public GameObject TorpedoMineCSNPrefab;
	
	// Union
	public GameObject IroncladUnionPrefab;
	public GameObject SteamerGunboatUnionPrefab;
	public GameObject SteamerUnionPrefab;
	public GameObject MortarBargeUnionPrefab;
	public GameObject MortarSchoonerUnionPrefab;
	public GameObject TorpedoboatUnionPrefab;
	public GameObject GunboatUnionPrefab;
	public GameObject TorpedoMineUnionPrefab;
	
	public GameObject Flatboat;
	
	public GameObject RubbleWoodPrefab;
	public GameObject RubbleIronPrefab;
	
	// object count
	public int IroncladsCSN;
	/// <summary>
	/// Live per-type counts: the inspector gives the starting fleet, each spawn method except the
	/// steamer ones adds one, and the respawn timer compares them with the StartCount snapshots.
	/// </summary>
	public int SteamerGunboatsCSN;
	public int MortarBargesCSN;
	public int MortarSchoonersCSN;
	public int TransportsCSN;
	public int TorpedoBoatsCSN;
	public int GunboatsCSN;
	
	public int SloopOfWarsUnion;
	public int IroncladsUnion;
	public int SteamerGunboatsUnion;
	public int MortarBargesUnion;
	public int MortarSchoonersUnion;
	public int TransportsUnion;
	public int TorpedoBoatsUnion;
	public int GunboatsUnion;
	

	// ---------------------------- private -------------------------------	
	
	GameObject Ironclad;
	/// <summary>
	/// Hold the most recent instance of each type and are shared by both factions, so a Union spawn
	/// overwrites the handle from a CSN spawn of the same type.
	/// </summary>
	GameObject SteamerGunboat;
	GameObject Steamer;
	GameObject MortarBarge;
	GameObject MortarSchooner;
	GameObject Torpedoboat;
	GameObject Gunboat;
	
	
	/// <summary>
	/// Snapshots taken in Start; each is the level the respawn timer refills its type back up to.
	/// </summary>
	int StartCountIroncladsCSN;
	int StartCountSteamerGunboatsCSN;
	int StartCountMortarBargesCSN;
	int StartCountMortarSchoonersCSN;
	
	int StartCountTorpedoboatsCSN;
	int StartCountGunboatsCSN;
	
	int StartCountSloopOfWarsUnion;
	int StartCountIroncladsUnion;
	int StartCountSteamerGunboatsUnion;
	int StartCountMortarBargesUnion;
	int StartCountMortarSchoonersUnion;
	int StartCountTorpedoboatsUnion;
	int StartCountGunboatsUnion;
	
	public int ShipsLostTotalCSN;
	public int ShipsLostTotalUnion;
	
	public GameObject DockNearestCSN;
	public GameObject DockNearestUnion;
	
	/// <summary>
	/// Scratch values shared by both SetDockNearest methods; each call resets them before use.
	/// </summary>
	int DockDistSqr1;
	int DockDistSqr2;
	int DockDistSqr3;
	
	/// <summary>
	/// Set by the spawn methods to the ship they just created; the steamer spawns leave them
	/// unchanged.
	/// </summary>
	public GameObject LastSpawnedShipCSN;
	public GameObject LastSpawnedShipUnion;
	
	/// <summary>
	/// Written by CheckForFreeDockSpace and read right after it in the respawn timer; it is valid
	/// only for the dock chosen just before.
	/// </summary>
	bool FreeDockSpaceCSN;
	bool FreeDockSpaceUnion;
	
	public GameObject DockBlockedCSN;
	public GameObject DockBlockedUnion;
	
	//	--------------------------------------------------------
	
	public List<GameObject> TorpedoMinesCSN = new List<GameObject>();
	public List<GameObject> TorpedoMinesUnion = new List<GameObject>();

	public List<GameObject> DocksCSN = new List<GameObject>();
	public List<GameObject> DocksUnion = new List<GameObject>();

	public List<GameObject> ListIroncladsCSN = new List<GameObject>();
	public List<GameObject> Flagships = new List<GameObject>();
	
	public List<GameObject> ListIroncladsUnion = new List<GameObject>();

	
		
	/// <summary>
	/// Copies both fleet totals into the main UI text fields; call it after changing
	/// ConfederateShipsLeft or UnionShipsLeft or the display falls behind.
	/// </summary>
	public void UpdateNavyCounterUI() {
		GameMainUI.Instance.ConfederateShipsLeft.text = ConfederateShipsLeft.ToString ();	
		GameMainUI.Instance.UnionShipsLeft.text = UnionShipsLeft.ToString ();	
	}
	
	/// <summary>
	/// Picks the CSN dock nearest the player by squared distance, so no square root is needed; only
	/// the first three entries of DocksCSN are considered.
	/// </summary>
	void SetDockNearestCSA() {
		
		// A large sentinel stands in for each missing dock, so with two docks the third slot can
		// never win the Mathf.Min.
		DockDistSqr1 = 100000000;  DockDistSqr2 = 100000000;  DockDistSqr3 = 100000000; 
		
		// Squared distances are rounded to ints to fit Mathf.Min's int overload.
		if(DocksCSN.Count >= 1) { DockDistSqr1 = Mathf.RoundToInt((PlayerMotor.Instance.transform.position - DocksCSN[0].transform.position).sqrMagnitude); }
		if(DocksCSN.Count >= 2) { DockDistSqr2 = Mathf.RoundToInt((PlayerMotor.Instance.transform.position - DocksCSN[1].transform.position).sqrMagnitude); }	
		if(DocksCSN.Count >= 3) { DockDistSqr3 = Mathf.RoundToInt((PlayerMotor.Instance.transform.position - DocksCSN[2].transform.position).sqrMagnitude); }	
		
		int DistNearestDock = Mathf.Min(DockDistSqr1, DockDistSqr2, DockDistSqr3);
		
		// Ties go to the lowest index. Example: squared distances 2500 and 900 with no third dock
		// give min 900, so the second fails, the third matches, and DocksCSN[1] is chosen.
		if(DistNearestDock == DockDistSqr1) { DockNearestCSN = DocksCSN[0]; }
		else if(DistNearestDock == DockDistSqr2) { DockNearestCSN = DocksCSN[1]; }
		else if(DistNearestDock == DockDistSqr3) { DockNearestCSN = DocksCSN[2]; }

	}
	
	/// <summary>
	/// Same selection as SetDockNearestCSA, applied to DocksUnion and stored in DockNearestUnion.
	/// </summary>
	void SetDockNearestUnion() {
		
		DockDistSqr1 = 100000000;  DockDistSqr2 = 100000000;  DockDistSqr3 = 100000000; 
		
		if(DocksUnion.Count >= 1) { DockDistSqr1 = Mathf.RoundToInt((PlayerMotor.Instance.transform.position - DocksUnion[0].transform.position).sqrMagnitude); }
		if(DocksUnion.Count >= 2) { DockDistSqr2 = Mathf.RoundToInt((PlayerMotor.Instance.transform.position - DocksUnion[1].transform.position).sqrMagnitude); }	
		if(DocksUnion.Count >= 3) { DockDistSqr3 = Mathf.RoundToInt((PlayerMotor.Instance.transform.position - DocksUnion[2].transform.position).sqrMagnitude); }	
		
		int DistNearestDock = Mathf.Min(DockDistSqr1, DockDistSqr2, DockDistSqr3);
		
		if(DistNearestDock == DockDistSqr1) { DockNearestUnion = DocksUnion[0]; }
		else if(DistNearestDock == DockDistSqr2) { DockNearestUnion = DocksUnion[1]; }
		else if(DistNearestDock == DockDistSqr3) { DockNearestUnion = DocksUnion[2]; }

	}
	
	/// <summary>
	/// Needs DockNearestCSN already set by SetDockNearestCSA; with no player ironclad in the scene,
	/// the dock always counts as free.
	/// </summary>
	void CheckForFreeDockSpaceCSN() {
		if(IroncladManager.Instance.PlayersIronclad != null) {
			// 400 is a squared distance, so the spawn point counts as blocked within 20 units; an
			// ironclad 15 units away gives 225, so FreeDockSpaceCSN becomes false and this tick
			// spawns nothing.
			if((IroncladManager.Instance.PlayersIronclad.transform.position - DockNearestCSN.GetComponent<DockControl>().ShipSpawnPos.transform.position).sqrMagnitude > 400) { FreeDockSpaceCSN = true; } else { FreeDockSpaceCSN = false; }	
		}
		else {FreeDockSpaceCSN = true;}
		
	}
	
	/// <summary>
	/// Union twin of CheckForFreeDockSpaceCSN; needs DockNearestUnion already set.
	/// </summary>
	void CheckForFreeDockSpaceUnion() {
		if(IroncladManager.Instance.PlayersIronclad != null) {
			if((IroncladManager.Instance.PlayersIronclad.transform.position - DockNearestUnion.GetComponent<DockControl>().ShipSpawnPos.transform.position).sqrMagnitude > 400) { FreeDockSpaceUnion = true; } else { FreeDockSpaceUnion = false; }	
		}
		else {FreeDockSpaceUnion = true;}
		
	}
	
	
	// CSN spawning-------------------------------------
	
	public void SpawnIroncladAtDockCSN() {
		// Only the yaw of the spawn marker is kept, so the ship spawns upright and faces the
		// marker's heading on the water plane.
		Ironclad = Instantiate(IroncladCSNPrefab, DockNearestCSN.GetComponent<DockControl>().ShipSpawnPos.transform.position, Quaternion.Euler(0, DockNearestCSN.GetComponent<DockControl>().ShipSpawnPos.transform.eulerAngles.y, 0)) as GameObject;
		IroncladsCSN++;
		LastSpawnedShipCSN = Ironclad;
	}
	
	public void SpawnSteamerGunboatAtDockCSN() {
		SteamerGunboat = Instantiate(SteamerGunboatCSNPrefab, DockNearestCSN.GetComponent<DockControl>().ShipSpawnPos.transform.position, Quaternion.Euler(0, DockNearestCSN.GetComponent<DockControl>().ShipSpawnPos.transform.eulerAngles.y, 0)) as GameObject;
		SteamerGunboatsCSN++;
		LastSpawnedShipCSN = SteamerGunboat;
	}
	
	public void SpawnSteamerAtDockCSN() {
		// Instantiates only; no counter or LastSpawnedShipCSN is updated, so the respawn timer
		// never sees these steamers.
		Steamer = Instantiate(SteamerCSNPrefab, DockNearestCSN.GetComponent<DockControl>().ShipSpawnPos.transform.position, Quaternion.Euler(0, DockNearestCSN.GetComponent<DockControl>().ShipSpawnPos.transform.eulerAngles.y, 0)) as GameObject;
	}
	
	public void SpawnMortarBargeAtDockCSN() {
		MortarBarge = Instantiate(MortarBargeCSNPrefab, DockNearestCSN.GetComponent<DockControl>().ShipSpawnPos.transform.position, Quaternion.Euler(0, DockNearestCSN.GetComponent<DockControl>().ShipSpawnPos.transform.eulerAngles.y, 0)) as GameObject;
		MortarBargesCSN++;
		LastSpawnedShipCSN = MortarBarge;
	}
	
	public void SpawnTorpedoBoatAtDockCSN() {
		Torpedoboat = Instantiate(TorpedoBoatCSNPrefab, DockNearestCSN.GetComponent<DockControl>().ShipSpawnPos.transform.position, Quaternion.Euler(0, DockNearestCSN.GetComponent<DockControl>().ShipSpawnPos.transform.eulerAngles.y, 0)) as GameObject;
		TorpedoBoatsCSN++;
		LastSpawnedShipCSN = Torpedoboat;
	}
	
	public void SpawnGunboatAtDockCSN() {
		Gunboat = Instantiate(GunboatCSNPrefab, DockNearestCSN.GetComponent<DockControl>().ShipSpawnPos.transform.position, Quaternion.Euler(0, DockNearestCSN.GetComponent<DockControl>().ShipSpawnPos.transform.eulerAngles.y, 0)) as GameObject;
		GunboatsCSN++;
		LastSpawnedShipCSN = Gunboat;
	}
	
	public void SpawnMortarSchoonerAtDockCSN() {
		// Counts toward MortarSchoonersCSN even though GunboatCSNPrefab is instantiated, so
		// refilling schooners never changes GunboatsCSN.
		MortarSchooner = Instantiate(GunboatCSNPrefab, DockNearestCSN.GetComponent<DockControl>().ShipSpawnPos.transform.position, Quaternion.Euler(0, DockNearestCSN.GetComponent<DockControl>().ShipSpawnPos.transform.eulerAngles.y, 0)) as GameObject;
		// MortarSchooner is spawned with gunboat model for now!!
		
		MortarSchoonersCSN++;
		LastSpawnedShipCSN = MortarSchooner;
	}
	
	// Union spawning-------------------------------------
	
	public void SpawnIroncladAtDockUnion() {
		// Mirrors the CSN spawns but uses DockNearestUnion, so SetDockNearestUnion must have run
		// first.
		Ironclad = Instantiate(IroncladUnionPrefab, DockNearestUnion.GetComponent<DockControl>().ShipSpawnPos.transform.position, Quaternion.Euler(0, DockNearestUnion.GetComponent<DockControl>().ShipSpawnPos.transform.eulerAngles.y, 0)) as GameObject;
		IroncladsUnion++;
		LastSpawnedShipUnion = Ironclad;
	}
	
	public void SpawnSteamerGunboatAtDockUnion() {
		SteamerGunboat = Instantiate(SteamerGunboatUnionPrefab, DockNearestUnion.GetComponent<DockControl>().ShipSpawnPos.transform.position, Quaternion.Euler(0, DockNearestUnion.GetComponent<DockControl>().ShipSpawnPos.transform.eulerAngles.y, 0)) as GameObject;
		SteamerGunboatsUnion++;
		LastSpawnedShipUnion = SteamerGunboat;
	}
	
	public void SpawnSteamerAtDockUnion() {
		// Like the CSN steamer, this leaves every counter and LastSpawnedShipUnion unchanged.
		Steamer = Instantiate(SteamerUnionPrefab, DockNearestUnion.GetComponent<DockControl>().ShipSpawnPos.transform.position, Quaternion.Euler(0, DockNearestUnion.GetComponent<DockControl>().ShipSpawnPos.transform.eulerAngles.y, 0)) as GameObject;
	}
	
	public void SpawnMortarBargeAtDockUnion() {
		MortarBarge = Instantiate(MortarBargeUnionPrefab, DockNearestUnion.GetComponent<DockControl>().ShipSpawnPos.transform.position, Quaternion.Euler(0, DockNearestUnion.GetComponent<DockControl>().ShipSpawnPos.transform.eulerAngles.y, 0)) as GameObject;
		MortarBargesUnion++;
		LastSpawnedShipUnion = MortarBarge;
	}
	
	public void SpawnTorpedoBoatAtDockUnion() {
		Torpedoboat = Instantiate(TorpedoboatUnionPrefab, DockNearestUnion.GetComponent<DockControl>().ShipSpawnPos.transform.position, Quaternion.Euler(0, DockNearestUnion.GetComponent<DockControl>().ShipSpawnPos.transform.eulerAngles.y, 0)) as GameObject;
		TorpedoBoatsUnion++;
		LastSpawnedShipUnion = Torpedoboat;
	}
	
	public void SpawnGunboatAtDockUnion() {
		Gunboat = Instantiate(GunboatUnionPrefab, DockNearestUnion.GetComponent<DockControl>().ShipSpawnPos.transform.position, Quaternion.Euler(0, DockNearestUnion.GetComponent<DockControl>().ShipSpawnPos.transform.eulerAngles.y, 0)) as GameObject;
		GunboatsUnion++;
		LastSpawnedShipUnion = Gunboat;
	}
	
	public void SpawnMortarSchoonerAtDockUnion() {
		MortarSchooner = Instantiate(GunboatUnionPrefab, DockNearestUnion.GetComponent<DockControl>().ShipSpawnPos.transform.position, Quaternion.Euler(0, DockNearestUnion.GetComponent<DockControl>().ShipSpawnPos.transform.eulerAngles.y, 0)) as GameObject;
		// MortarSchooner is spawned with gunboat model for now!!
		
		MortarSchoonersUnion ++;
		LastSpawnedShipUnion = MortarSchooner;
	}
	
	//--------------------------------------------------------------------------
	IEnumerator ShipRespawnTimer() {
		// Runs for the component's lifetime, started once from Start.
		while(true) {
			
			// The wait comes first, so the earliest respawn is 60 seconds after Start.
			yield return new WaitForSeconds(60);	
			
			
			// In sector 6 nothing respawns, but the loop keeps ticking.
			if(WarManager.Instance.ActiveSector != 6) {
				
				// CSN
				if(IroncladsCSN < StartCountIroncladsCSN) {
					// The else-if chain refills at most one ship per faction per tick, in a fixed
					// priority: ironclad, steamer gunboat, torpedo boat, gunboat, then mortar
					// schooner. Mortar barges are never refilled. If the dock is blocked, the same
					// type is tried again on the next tick.
					if(DocksCSN.Count > 0) {
						SetDockNearestCSA();
						CheckForFreeDockSpaceCSN();
						if(FreeDockSpaceCSN) {
							SpawnIroncladAtDockCSN();
						}
					}
				}
				else if(SteamerGunboatsCSN < StartCountSteamerGunboatsCSN) {
					if(DocksCSN.Count > 0) {
						SetDockNearestCSA();
						CheckForFreeDockSpaceCSN();
						if(FreeDockSpaceCSN) {
							SpawnSteamerGunboatAtDockCSN();
						}
					}
				}
				else if(TorpedoBoatsCSN < StartCountTorpedoboatsCSN) {
					if(DocksCSN.Count > 0) {
						SetDockNearestCSA();
						CheckForFreeDockSpaceCSN();
						if(FreeDockSpaceCSN) {
							SpawnTorpedoBoatAtDockCSN();
						}
					}
				}
				else if(GunboatsCSN < StartCountGunboatsCSN) {
					if(DocksCSN.Count > 0) {
						SetDockNearestCSA();
						CheckForFreeDockSpaceCSN();
						if(FreeDockSpaceCSN) {
							SpawnGunboatAtDockCSN();
						}
					}
				}
				else if(MortarSchoonersCSN < StartCountMortarSchoonersCSN) {
					if(DocksCSN.Count > 0) {
						SetDockNearestCSA();
						CheckForFreeDockSpaceCSN();
						if(FreeDockSpaceCSN) {
							SpawnMortarSchoonerAtDockCSN();
						}
					}
				}
				
				// Union
				if(IroncladsUnion < StartCountIroncladsUnion) {
					// The Union check runs independently of the CSN branch above, so both factions
					// can gain a ship on the same tick.
					if(DocksUnion.Count > 0) {
						SetDockNearestUnion();
						CheckForFreeDockSpaceUnion();
						if(FreeDockSpaceUnion) {
							SpawnIroncladAtDockUnion();
						}
					}
				}
				else if(SteamerGunboatsUnion < StartCountSteamerGunboatsUnion) {
					if(DocksUnion.Count > 0) {
						SetDockNearestUnion();
						CheckForFreeDockSpaceUnion();
						if(FreeDockSpaceUnion) {
							SpawnSteamerGunboatAtDockUnion();
						}
					}
				}
				else if(TorpedoBoatsUnion < StartCountTorpedoboatsUnion) {
					if(DocksUnion.Count > 0) {
						SetDockNearestUnion();
						CheckForFreeDockSpaceUnion();
						if(FreeDockSpaceUnion) {
							SpawnTorpedoBoatAtDockUnion();
						}
					}
				}
				else if(GunboatsUnion < StartCountGunboatsUnion) {
					if(DocksUnion.Count > 0) {
						SetDockNearestUnion();
						CheckForFreeDockSpaceUnion();
						if(FreeDockSpaceUnion) {
							SpawnGunboatAtDockUnion();
						}
					}
				}
				else if(MortarSchoonersUnion < StartCountMortarSchoonersUnion) {
					if(DocksUnion.Count > 0) {
						SetDockNearestUnion();
						CheckForFreeDockSpaceUnion();
						if(FreeDockSpaceUnion) {
							SpawnMortarSchoonerAtDockUnion();
						}
					}
				}
				
			}
			
			
		}
		
	}
	
	/// <summary>
	/// Setting the singleton in Awake lets other scripts reach NavyManager.Instance from their own
	/// Start, because every Awake runs before any Start.
	/// </summary>
	void Awake () {
		Instance = this;
	}

	
	// Use this for initialization
	void Start () {
	
		// These fixed totals replace any value set in the inspector.
		ConfederateShipsLeft = 26;
		UnionShipsLeft = 30;
		UpdateNavyCounterUI();
		
		// Copies the inspector-set counts as respawn targets; this must run before any spawn
		// method raises a count, or the target would include the extra ship.
		StartCountSloopOfWarsUnion = SloopOfWarsUnion;
		StartCountIroncladsCSN = IroncladsCSN;
		StartCountIroncladsUnion = IroncladsUnion;
		
		StartCountSteamerGunboatsCSN = SteamerGunboatsCSN;
		StartCountSteamerGunboatsUnion = SteamerGunboatsUnion;
		
		StartCountMortarBargesCSN = MortarBargesCSN;
		StartCountMortarBargesUnion = MortarBargesUnion;
		
		StartCountMortarSchoonersCSN = MortarSchoonersCSN;
		StartCountMortarSchoonersUnion = MortarSchoonersUnion;
		
		StartCountTorpedoboatsCSN = TorpedoBoatsCSN;
		StartCountTorpedoboatsUnion = TorpedoBoatsUnion;
		
		StartCountGunboatsCSN = GunboatsCSN;
		StartCountGunboatsUnion = GunboatsUnion;
		
		// Started by name as a string, so renaming the coroutine method without updating this
		// string stops all respawning.
		StartCoroutine ("ShipRespawnTimer");
		
		// Sets the player faction's nearest dock up front only in sector 1; elsewhere DockNearest
		// stays unset until the respawn timer first needs it.
		if(WarManager.Instance.ActiveSector == 1) {
			if(GameManager.Instance.UnionFaction) {
				SetDockNearestUnion();
			}
			else {
				SetDockNearestCSA();
			}
		}
	
	}

}
