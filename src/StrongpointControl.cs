/*
 * Tracks which side holds a stronghold and spawns troops for it. UpdateStrongpoint drops dead or
 * destroyed soldiers from the two nearby-soldier lists and turns the head count into a Confederate
 * share between 0 and 1. When the owner changes, it calls ConfederateControl or UnionControl,
 * which swap the flags, move this object between the StrongholdManager sector lists and notify the
 * strategy, order and stats singletons. Separately, Start launches a ten-second MainTimer
 * coroutine after a random delay, and that timer may spawn a batch of soldiers for the holding
 * side. RequestReinforcementToStronghold and the two defend methods act for the player's side. The
 * spawn methods share the SpawnAmount, randpos and Soldier fields, so SpawnAmount must be set
 * before a camp spawn reads it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class StrongpointControl : MonoBehaviour
{
    public string StrongholdName;
    public string CommanderName;
    public string BrigadeName;
    //Stronghold information

    public int SectorNr;

    public int StrongholdNr;

    public bool CampType;

    public bool CavalryCamp;

    public bool LowPriority;

    public bool LocatedInLouisiana;

    public float Structure;

    /// <summary>
    /// Read only when a capture happens: it chooses between the AI reaction branch and the player
    /// reward branch in ConfederateControl and UnionControl.
    /// </summary>
    public bool PlayerNear;

    //Faction control variables
    public List<GameObject> UnionSoldiersNear = new List<GameObject>(); //Objects(soldiers) that are within range
    /// <summary>
    /// UpdateStrongpoint only removes entries from these lists; nothing in this class adds to them.
    /// The player can be an entry too, tagged "Player", which is why every SoldierMotor lookup here
    /// sits behind a tag check.
    /// </summary>
    public List<GameObject> ConfederateSoldiersNear = new List<GameObject>();
    /// <summary>
    /// Scratch lists that collect entries during the scan so they can be removed afterwards.
    /// Removing inside the forward index loop would shift the list and skip the next element.
    /// </summary>
    List<GameObject> UnionSoldiersMissing = new List<GameObject>();
    List<GameObject> ConfederateSoldiersMissing = new List<GameObject>();

    /// <summary>
    /// Confederate share of the soldiers near, from 0 (only Union) to 1 (only Confederate). Exactly
    /// 0.5 means nobody is near or the sides are even, and it leaves the owner unchanged.
    /// </summary>
    public float ConfederateControlFactor;

    public int Faction; //Determines which faction controls the controlpoint: 1 = CSA, 2 = USA;


    //Map icons
    public int FactionStart;
    public GameObject ConfederateFlag;
    public GameObject UnionFlag;
    public GameObject NeutralFlag;
    public GameObject ConfederateMapIconFlag;
    public GameObject UnionMapIconFlag;
    public GameObject OrderMarker;
    public GameObject MapOrderMarker;
    public GameObject PlantationIcon;
    public GameObject SawmillIcon;
    public GameObject IronDepotIcon;

    //Resource production
    public bool PlantationStronghold;
    public bool SawMillStronghold;
    public bool SupplyBaseStronghold;
    public float ProductionFactor;

    //Reinforcements
    public GameObject SoldierSpawnPrefab;
    /// <summary>
    /// Scratch fields for the most recent spawn, overwritten by every call to the soldier spawn
    /// methods.
    /// </summary>
    GameObject Soldier;
    Vector3 randpos;
    /// <summary>
    /// Batch size for a camp spawn. MainTimer rewrites it to 6–12, or to 3 for a cavalry camp, just
    /// before it calls a camp spawn method, and the spawn loops read it.
    /// </summary>
    private int SpawnAmount = 12;

    /// <summary>
    /// ManDefenses uses the position of each GameObject here as a target and picks one at random
    /// for every soldier.
    /// </summary>
    public List<GameObject> DefensePositions = new List<GameObject>();

	/// <summary>
	/// Nothing in this class calls this method. Dead and destroyed soldiers are dropped first so
	/// that they do not count toward control.
	/// </summary>
	public void UpdateStrongpoint()
    {
        for (int i = 0; i <= ConfederateSoldiersNear.Count - 1; i++)
        {
            // && binds tighter than ||, so an entry is dropped if it is destroyed, or if it is not
            // the player and its SoldierMotor is dead. The player entry is dropped only once it is
            // destroyed, and the tag check runs first, so the player is never asked for a
            // SoldierMotor.
            if (ConfederateSoldiersNear[i] == null || ConfederateSoldiersNear[i].tag != "Player" && ConfederateSoldiersNear[i].GetComponent<SoldierMotor>().Dead)
            {
                ConfederateSoldiersMissing.Add(ConfederateSoldiersNear[i]);
            }
        }

        for (int i = 0; i <= UnionSoldiersNear.Count - 1; i++)
        {
            if (UnionSoldiersNear[i] == null || UnionSoldiersNear[i].tag != "Player" && UnionSoldiersNear[i].GetComponent<SoldierMotor>().Dead)
            {
                UnionSoldiersMissing.Add(UnionSoldiersNear[i]);
            }
        }

        // Removal happens in a second pass so that the index loops above see both lists unchanged.
        for (int i = 0; i <= ConfederateSoldiersMissing.Count - 1; i++)
        {
            ConfederateSoldiersNear.Remove(ConfederateSoldiersMissing[i]);
        }

        for (int i = 0; i <= UnionSoldiersMissing.Count - 1; i++)
        {
            UnionSoldiersNear.Remove(UnionSoldiersMissing[i]);
        }

        //Check balance between troops and update UI & Check flag controlpoints
        if (UnionSoldiersNear.Count <= 0)
        {
            // With no Union soldiers near, any Confederate presence gives full control (1), and an
            // empty area gives the neutral 0.5.
            if (ConfederateSoldiersNear.Count > 0)
            {
                ConfederateControlFactor = 1;
            } else 
            {
                ConfederateControlFactor = 0.5f;
            }
        } else
        {
            // With Union soldiers present and no Confederates, control is 0.
            if (ConfederateSoldiersNear.Count <= 0)
            {
                if (UnionSoldiersNear.Count > 0)
                {
                    ConfederateControlFactor = 0;
                }
                else
                {
                    ConfederateControlFactor = 0.5f;
                }
            } else
            {
                // Both sides are present here, so the Confederate share of all nearby soldiers
                // decides the owner.
                ConfederateControlFactor = (float)ConfederateSoldiersNear.Count / (ConfederateSoldiersNear.Count + UnionSoldiersNear.Count);
            }
        }

        // Only a strict majority changes the owner, and only when the result differs from Faction,
        // so each control method runs once per change. Example: 3 Confederate and 1 Union give
        // 0.75, which means Confederate control; 2 and 2 give 0.5 and change nothing. Both methods
        // run before Faction is assigned, so during the call they still see the old owner.
        if (ConfederateControlFactor < 0.5f)
        {
            if (Faction != 2)
            {
                UnionControl();
                Faction = 2;
            }
        } else if (ConfederateControlFactor > 0.5f)
        {
            if (Faction != 1)
            {
                ConfederateControl();
                Faction = 1;
            }
        }
    }

    void NeutralControl()
    {
        NeutralFlag.SetActive(true);
        ConfederateFlag.SetActive(false);
        UnionFlag.SetActive(false);
        QuickTextUI.Instance.SetText(StrongholdName + " Contested!");
    }

    /// <summary>
    /// Applies a switch to Confederate ownership. Flags, sector lists, the count UI and the map
    /// icons change first. After that comes either the AI reaction, when the player is not near, or
    /// the player's rewards and order outcome, when the player is.
    /// </summary>
    void ConfederateControl()
    {
        ConfederateFlag.SetActive(true);
        UnionFlag.SetActive(false);
        NeutralFlag.SetActive(false);

        //Stronghold contorl
        if (SectorNr == 1)
        {
            // Moves this object from the Union list to the Confederate list of its sector. A
            // SectorNr outside 1–11 matches no branch and leaves both lists untouched, while the
            // flags and the count UI still update.
            StrongholdManager.Instance.ConfederateStrongholdsSector1.Add(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector1.Remove(gameObject);
        } else if (SectorNr == 2)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector2.Add(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector2.Remove(gameObject);
        } else if (SectorNr == 3)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector3.Add(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector3.Remove(gameObject);
        } else if (SectorNr == 4)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector4.Add(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector4.Remove(gameObject);
        } else if (SectorNr == 5)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector5.Add(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector5.Remove(gameObject);
        } else if (SectorNr == 6)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector6.Add(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector6.Remove(gameObject);
        } else if (SectorNr == 7)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector7.Add(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector7.Remove(gameObject);
        } else if (SectorNr == 8)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector8.Add(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector8.Remove(gameObject);
        } else if (SectorNr == 9)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector9.Add(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector9.Remove(gameObject);
        } else if (SectorNr == 10)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector10.Add(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector10.Remove(gameObject);
        } else if (SectorNr == 11)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector11.Add(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector11.Remove(gameObject);
        }
        // Called after the list change, so the counts include this capture.
        StrongholdManager.Instance.UpdateStrongholdCountUI();
        ConfederateMapIconFlag.SetActive(true);
        UnionMapIconFlag.SetActive(false);

        //AI reaction
        if (!PlayerNear)
        {
            // In the AI branch, only a capture of the Confederate AI's primary objective counts.
            // That capture reports success, gives the Union AI an even chance (Random.value >=
            // 0.5) to plan a counterattack here, and fails a Union player's order of type 2.
            if (ConfederacyStrategyManager.Instance.ObjectivePrimary == gameObject)
            {
                ConfederacyStrategyManager.Instance.AttackSuccessful();
                if (Random.value >= 0.5f)
                {
                    // StrongholdLost is assigned before ArmyCounterAttackPlan is called, so it
                    // already holds this stronghold when the plan is made.
                    UnionStrategyManager.Instance.StrongholdLost = gameObject;
                    UnionStrategyManager.Instance.ArmyCounterAttackPlan();
                }
                if (GameManager.Instance.UnionFaction && OrdersManager.Instance.OrderType == 2)
                {
                    OrdersManager.Instance.DefendOrderFailed();
                }
            }
        }


        else {
            // With the player near, a Confederate player gets 100 XP and one more stronghold
            // conquered. A Union player can only lose an order of type 2 here.
            if (!GameManager.Instance.UnionFaction)
            {
                SkillManager.Instance.Xp += 100;
                PlayerStats.Instance.StrongholdsConquered += 1;
                if (ConfederacyStrategyManager.Instance.ObjectivePrimary == gameObject)
                {
                    // An order of type 1 at the AI's primary objective completes and adds to
                    // OrdersCompleted. AttackSuccessful runs whatever the order type is.
                    if (OrdersManager.Instance.OrderType == 1)
                    {
                        OrdersManager.Instance.AttackOrderComplete();
                        PlayerStats.Instance.OrdersCompleted += 1;
                    }
                    ConfederacyStrategyManager.Instance.AttackSuccessful();

                }
                else {
                    // FactionStart holds the owner recorded at Start. A stronghold that began as
                    // Union reads "taken", and one that began with any other value reads
                    // "retaken".
                    if (FactionStart == 2)
                    {
                        QuickTextUI.Instance.SetHeadlineText(StrongholdName + " taken by the CSA!");
                    } else
                    {
                        QuickTextUI.Instance.SetHeadlineText(StrongholdName + " retaken by the CSA!");
                    }
                }
            } else
            {
                if (ConfederacyStrategyManager.Instance.ObjectivePrimary == gameObject && OrdersManager.Instance.OrderType == 2)
                {
                    // The flag is set before DefendOrderFailed is called, so it is already true
                    // when that call runs.
                    OrdersManager.Instance.AtDefendStronghold = true;
                    OrdersManager.Instance.DefendOrderFailed();
                }
            }
        }
    }

    /// <summary>
    /// Mirror of ConfederateControl with the sides swapped. The object moves into the Union sector
    /// list, and the Union AI, the Union player and FactionStart 1 take the roles the Confederate
    /// ones have there.
    /// </summary>
    void UnionControl()
    {
        ConfederateFlag.SetActive(false);
        UnionFlag.SetActive(true);
        NeutralFlag.SetActive(false);

        //Stronghold control
        if (SectorNr == 1)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector1.Remove(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector1.Add(gameObject);
        } else if (SectorNr == 2)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector2.Remove(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector2.Add(gameObject);
        } else if (SectorNr == 3)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector3.Remove(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector3.Add(gameObject);
        } else if (SectorNr == 4)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector4.Remove(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector4.Add(gameObject);
        } else if (SectorNr == 5)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector5.Remove(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector5.Add(gameObject);
        } else if (SectorNr == 6)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector6.Remove(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector6.Add(gameObject);
        } else if (SectorNr == 7)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector7.Remove(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector7.Add(gameObject);
        } else if (SectorNr == 8)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector8.Remove(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector8.Add(gameObject);
        } else if (SectorNr == 9)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector9.Remove(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector9.Add(gameObject);
        } else if (SectorNr == 10)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector10.Remove(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector10.Add(gameObject);
        } else if (SectorNr == 11)
        {
            StrongholdManager.Instance.ConfederateStrongholdsSector11.Remove(gameObject);
            StrongholdManager.Instance.UnionStrongholdsSector11.Add(gameObject);
        }

        StrongholdManager.Instance.UpdateStrongholdCountUI();
        ConfederateMapIconFlag.SetActive(false);
        UnionMapIconFlag.SetActive(true);

        //AI reaction
        if (!PlayerNear)
        {
            if (UnionStrategyManager.Instance.ObjectivePrimary == gameObject)
            {
                UnionStrategyManager.Instance.AttackSuccessful();
                if (Random.value >= 0.5f)
                {
                    ConfederacyStrategyManager.Instance.StrongholdLost = gameObject;
                    ConfederacyStrategyManager.Instance.ArmyCounterAttackPlan();
                }
                // In this branch it is a Confederate player's order of type 2 that fails.
                if (!GameManager.Instance.UnionFaction && OrdersManager.Instance.OrderType == 2)
                {
                    OrdersManager.Instance.DefendOrderFailed();
                }
            }
        }

        else {
            if (GameManager.Instance.UnionFaction)
            {
                SkillManager.Instance.Xp += 100;
                PlayerStats.Instance.StrongholdsConquered += 1;
                if (UnionStrategyManager.Instance.ObjectivePrimary == gameObject)
                {
                    if (OrdersManager.Instance.OrderType == 1)
                    {
                        OrdersManager.Instance.AttackOrderComplete();
                        PlayerStats.Instance.OrdersCompleted += 1;
                    }
                    UnionStrategyManager.Instance.AttackSuccessful();
                }
                else {
                    if (FactionStart == 1)
                    {
                        QuickTextUI.Instance.SetHeadlineText(StrongholdName + " taken by the USA!");
                    } else {
                        QuickTextUI.Instance.SetHeadlineText(StrongholdName + " retaken by the USA!");
                    }
                }
            }
            else
            {
                if (UnionStrategyManager.Instance.ObjectivePrimary == gameObject && OrdersManager.Instance.OrderType == 2)
                {
                    OrdersManager.Instance.AtDefendStronghold = true;
                    OrdersManager.Instance.DefendOrderFailed();
                }
            }
        }
    }

    /// <summary>
    /// Spawns six soldiers of the player's side at this stronghold, whoever holds it. It does so
    /// only while that side's deaths in the active sector exceed its spawns there by more than six.
    /// Example: spawns 10 and deaths 17 pass (16 &lt; 17) and raise spawns to 16, while deaths of
    /// 16 would not pass. The indexes use ActiveSector - 1, not this SectorNr, so sectors are
    /// counted from 1.
    /// </summary>
    public void RequestReinforcementToStronghold()
    {
        if (!GameManager.Instance.UnionFaction)
        {
            if (WarManager.Instance.ConfederateSectorSpawns[WarManager.Instance.ActiveSector - 1] + 6 < WarManager.Instance.ConfederateSectorDeaths[WarManager.Instance.ActiveSector - 1])
            {
                WarManager.Instance.ConfederateSectorSpawns[WarManager.Instance.ActiveSector - 1] += 6;
                // Indexes 0–5 place the six soldiers in one row at x offsets 0 to 5 from the
                // stronghold.
                for (int i = 0; i <= 5; i++)
                {
                    SpawnConfederateSoldier(i);
                }
            }
        }
        else
        {
            if (WarManager.Instance.UnionSectorSpawns[WarManager.Instance.ActiveSector - 1] + 6 < WarManager.Instance.UnionSectorDeaths[WarManager.Instance.ActiveSector - 1])
            {
                WarManager.Instance.UnionSectorSpawns[WarManager.Instance.ActiveSector - 1] += 6;
                for (int i = 0; i <= 5; i++)
                {
                    SpawnUnionSoldier(i);
                }
            }
        }
    }

    /// <summary>
    /// Adds the batch to the sector's spawn count before spawning, so MainTimer's
    /// deaths-versus-spawns check already sees it on the next tick.
    /// </summary>
    void SpawnConfederateReinforcementsAtCamp()
    {
        WarManager.Instance.ConfederateSectorSpawns[WarManager.Instance.ActiveSector - 1] += SpawnAmount;
        for (int i = 0; i <= SpawnAmount - 1; i++)
        {
            SpawnConfederateSoldier(i);
        }
    }

    void SpawnUnionReinforcementsAtCamp()
    {
        WarManager.Instance.UnionSectorSpawns[WarManager.Instance.ActiveSector - 1] += SpawnAmount;
        for (int i = 0; i <= SpawnAmount - 1; i++)
        {
            SpawnUnionSoldier(i);
        }
    }

    /// <summary>
    /// Places soldier nr on a grid next to the stronghold, picks a prefab by weighted chance,
    /// instantiates it and gives its motor this stronghold's sector.
    /// </summary>
    void SpawnConfederateSoldier(int nr)
    {
        // (nr + 1) / 12 is integer division done before RoundToInt, so z is 0 for nr 0–10 and 1
        // for nr 11, and y is 1 for every soldier. From nr 12 on, x starts again from 0.
        if (nr < 12)
        {
            randpos = new Vector3(nr, 1, Mathf.RoundToInt((nr + 1) / 12));
        }
        else
        {
            randpos = new Vector3(nr - 12, 1, Mathf.RoundToInt((nr + 1) / 12));
        }

        if (!CavalryCamp)
        {
            // Random.Range with ints excludes its upper bound, so rand is 1–100 and each band is a
            // percentage. The split is 65 ConfederateSoldierPrefab, 5 each for sharpshooter,
            // officer and artillery officer, 10 artillery private, 5 flagbearer and 5 the Alt
            // prefab.
            int rand = Random.Range(1, 101);
            if (rand <= 65)
            {
                // This overwrites the public SoldierSpawnPrefab, so any value set on it in the
                // inspector is replaced at each spawn.
                SoldierSpawnPrefab = SoldierManager.Instance.ConfederateSoldierPrefab;
            }
            else if (rand > 65 && rand <= 70)
            {
                SoldierSpawnPrefab = SoldierManager.Instance.SharpshooterSouthPrefab;
            }
            else if (rand > 70 && rand <= 75)
            {
                SoldierSpawnPrefab = SoldierManager.Instance.OfficerSouthPrefab;
            }
            else if (rand > 75 && rand <= 80)
            {
                SoldierSpawnPrefab = SoldierManager.Instance.ArtilleryOfficerSouthPrefab;
            }
            else if (rand > 80 && rand <= 90)
            {
                SoldierSpawnPrefab = SoldierManager.Instance.ArtilleryPrivateSouthPrefab;
            }
            else if (rand > 90 && rand <= 95)
            {
                SoldierSpawnPrefab = SoldierManager.Instance.FlagbearerSouthPrefab;
            }
            else if (rand > 95 && rand <= 100)
            {
                SoldierSpawnPrefab = SoldierManager.Instance.ConfederateSoldierAltPrefab;
            }
        }
        else
        {
            // Cavalry camps use CavalrySouthPrefab about 85% of the time and the black variant the
            // rest.
            if (Random.value < 0.85f)
            {
                SoldierSpawnPrefab = SoldierManager.Instance.CavalrySouthPrefab;
            } else
            {
                SoldierSpawnPrefab = SoldierManager.Instance.CavalrySouthBlackPrefab;
            }
        }

        Soldier = (GameObject)Instantiate(SoldierSpawnPrefab, transform.position + randpos, Quaternion.Euler(0, 0, 0));
        // A prefab with a SoldierMotor on its root is set up through it. Any other prefab must
        // have a CavalryMotor among its children.
        if (Soldier.GetComponent<SoldierMotor>() != null)
        {
            Soldier.GetComponent<SoldierMotor>().Sector = SectorNr;

            // InLouisiana is only ever set to true here and never cleared, so elsewhere it keeps
            // the prefab's value.
            if (LocatedInLouisiana)
            {
                Soldier.GetComponent<SoldierMotor>().InLouisiana = true;
            }
        }
        else
        {
            Soldier.GetComponentInChildren<CavalryMotor>().Sector = SectorNr;

            if (LocatedInLouisiana)
            {
                Soldier.GetComponentInChildren<CavalryMotor>().InLouisiana = true;
            }
        }
    }

    /// <summary>
    /// Uses the same grid layout and motor setup as SpawnConfederateSoldier; only the prefab
    /// weights differ.
    /// </summary>
    void SpawnUnionSoldier(int nr)
    {
        if (nr < 12)
        {
            randpos = new Vector3(nr, 1, Mathf.RoundToInt((nr + 1) / 12));
        }
        else
        {
            randpos = new Vector3(nr - 12, 1, Mathf.RoundToInt((nr + 1) / 12));
        }

        if (!CavalryCamp)
        {
            // With rand 1–100 the split is 70 UnionSoldierPrefab, 5 each for sharpshooter, officer
            // and artillery officer, 10 artillery private and 5 flagbearer. Cavalry camps always
            // use the single Union cavalry prefab.
            int rand = Random.Range(1, 101);
            if (rand <= 70)
            {
                SoldierSpawnPrefab = SoldierManager.Instance.UnionSoldierPrefab;
            }
            else if (rand > 70 && rand <= 75)
            {
                SoldierSpawnPrefab = SoldierManager.Instance.SharpshooterNorthPrefab;
            }
            else if (rand > 75 && rand <= 80)
            {
                SoldierSpawnPrefab = SoldierManager.Instance.OfficerNorthPrefab;
            }
            else if (rand > 80 && rand <= 85)
            {
                SoldierSpawnPrefab = SoldierManager.Instance.ArtilleryOfficerNorthPrefab;
            }
            else if (rand > 85 && rand <= 95)
            {
                SoldierSpawnPrefab = SoldierManager.Instance.ArtilleryPrivateNorthPrefab;
            }
            else if (rand > 95 && rand <= 100)
            {
                SoldierSpawnPrefab = SoldierManager.Instance.FlagbearerNorthPrefab;
            }
        } else
        {
            SoldierSpawnPrefab = SoldierManager.Instance.CavalryNorthPrefab;
        }

        Soldier = (GameObject)Instantiate(SoldierSpawnPrefab, transform.position + randpos, Quaternion.Euler(0, 0, 0));
        if (Soldier.GetComponent<SoldierMotor>() != null)
        {
            Soldier.GetComponent<SoldierMotor>().Sector = SectorNr;

            if (LocatedInLouisiana)
            {
                Soldier.GetComponent<SoldierMotor>().InLouisiana = true;
            }
        }
        else
        {
            Soldier.GetComponentInChildren<CavalryMotor>().Sector = SectorNr;

            if (LocatedInLouisiana)
            {
                Soldier.GetComponentInChildren<CavalryMotor>().InLouisiana = true;
            }
        }
    }

    /// <summary>
    /// Does nothing without at least one defense position. It only orders the player's side, and
    /// passes over the player, who is counted in that list without a SoldierMotor.
    /// </summary>
    public void ManDefenses()
    {
        if (DefensePositions.Count >= 1)
        {
            if (!GameManager.Instance.UnionFaction)
            {
                for (int i = 0; i <= ConfederateSoldiersNear.Count - 1; i++)
                {
                    if (ConfederateSoldiersNear[i].tag == "Player") continue;
                    ConfederateSoldiersNear[i].GetComponent<SoldierMotor>().Defending = true;
                    ConfederateSoldiersNear[i].GetComponent<SoldierMotor>().Opmode = 1;
                    // Each soldier draws its own index, and the exclusive int Range always keeps
                    // it valid, so several soldiers can land on the same position. Every entry
                    // must be live, because UpdateStrongpoint is what drops destroyed ones.
                    ConfederateSoldiersNear[i].GetComponent<SoldierMotor>().DefendPosition = DefensePositions[Random.Range(0, DefensePositions.Count)].transform.position;
                }
            }
            else
            {
                for (int i = 0; i <= UnionSoldiersNear.Count - 1; i++)
                {
                    if (UnionSoldiersNear[i].tag == "Player") continue;
                    UnionSoldiersNear[i].GetComponent<SoldierMotor>().Defending = true;
                    UnionSoldiersNear[i].GetComponent<SoldierMotor>().Opmode = 1;
                    UnionSoldiersNear[i].GetComponent<SoldierMotor>().DefendPosition = DefensePositions[Random.Range(0, DefensePositions.Count)].transform.position;
                }
            }
        }
    }

    /// <summary>
    /// Puts the player's side near the stronghold into defending with Opmode 0 and no
    /// DefendPosition. Unlike ManDefenses, it needs no defense positions.
    /// </summary>
    public void FortStandGround()
    {
        if (!GameManager.Instance.UnionFaction)
        {
            for (int i = 0; i <= ConfederateSoldiersNear.Count - 1; i++)
            {
                if (ConfederateSoldiersNear[i].tag == "Player") continue;
                ConfederateSoldiersNear[i].GetComponent<SoldierMotor>().Defending = true;
                ConfederateSoldiersNear[i].GetComponent<SoldierMotor>().Opmode = 0;
            }
        } else
        {
            for (int i = 0; i <= UnionSoldiersNear.Count - 1; i++)
            {
                if (UnionSoldiersNear[i].tag == "Player") continue;
                UnionSoldiersNear[i].GetComponent<SoldierMotor>().Defending = true;
                UnionSoldiersNear[i].GetComponent<SoldierMotor>().Opmode = 0;
            }
        }
    }

    /// <summary>
    /// Every 10 seconds, and only while this stronghold's sector is the active one, this may spawn
    /// a camp batch for the holding side. A batch needs the side's deaths to exceed its spawns plus
    /// the batch size, no enemy soldier near, and a roll of Random.value &gt;= 0.9 (about 10%), or
    /// &gt;= 0.98 for cavalry camps.
    /// </summary>
    IEnumerator MainTimer()
    {
        while(true)
        {
            yield return new WaitForSeconds(10);

            // Inside this block ActiveSector equals SectorNr, so the ActiveSector - 1 indexes
            // below point at this stronghold's sector.
            if (WarManager.Instance.ActiveSector == SectorNr)
            {

                if (!CavalryCamp)
                {
                    // The int Range excludes 13, so the batch is 6 to 12. Example: deaths 30 and
                    // spawns 20 allow a batch of 8 (30 > 28) but not a batch of 10 (30 > 30 is
                    // false).
                    SpawnAmount = Random.Range(6, 13);
                    // Faction 1 spawns Confederates; any other value, including a starting 0,
                    // spawns Union soldiers.
                    if (Faction == 1)
                    {
                        if (WarManager.Instance.ConfederateSectorDeaths[WarManager.Instance.ActiveSector - 1] > WarManager.Instance.ConfederateSectorSpawns[WarManager.Instance.ActiveSector - 1] + SpawnAmount && Random.value >= 0.9f && UnionSoldiersNear.Count <= 0)
                        {
                            if (WarManager.Instance.ActiveSector == 1)
                            {
                                // Only when sector 1 is active is the player's distance checked. A
                                // sqrMagnitude below 1,000,000 means within 1000 units, found
                                // without a square root.
                                if ((transform.position - PlayerMotor.Instance.transform.transform.position).sqrMagnitude < 1000000)
                                {
                                    SpawnConfederateReinforcementsAtCamp();
                                }
                            }
                            else
                            {
                                SpawnConfederateReinforcementsAtCamp();
                            }
                        }
                    }
                    else
                    {
                        if (WarManager.Instance.UnionSectorDeaths[WarManager.Instance.ActiveSector - 1] > WarManager.Instance.UnionSectorSpawns[WarManager.Instance.ActiveSector - 1] + SpawnAmount && Random.value >= 0.9f && ConfederateSoldiersNear.Count <= 0)
                        {
                            if (WarManager.Instance.ActiveSector == 1)
                            {
                                if ((transform.position - PlayerMotor.Instance.transform.transform.position).sqrMagnitude < 1000000)
                                {
                                    SpawnUnionReinforcementsAtCamp();
                                }
                            }
                            else
                            {
                                SpawnUnionReinforcementsAtCamp();
                            }
                        }
                    }
                } else
                {
                    // Cavalry camps use a fixed batch of 3, a 2% roll and no distance check.
                    SpawnAmount = 3;
                    if (Faction == 1)
                    {
                        if (WarManager.Instance.ConfederateSectorDeaths[WarManager.Instance.ActiveSector - 1] > WarManager.Instance.ConfederateSectorSpawns[WarManager.Instance.ActiveSector - 1] + SpawnAmount && Random.value >= 0.98f && UnionSoldiersNear.Count <= 0)
                        {
                            SpawnConfederateReinforcementsAtCamp();
                        }
                    }
                    else
                    {
                        if (WarManager.Instance.UnionSectorDeaths[WarManager.Instance.ActiveSector - 1] > WarManager.Instance.UnionSectorSpawns[WarManager.Instance.ActiveSector - 1] + SpawnAmount && Random.value >= 0.98f && ConfederateSoldiersNear.Count <= 0)
                        {
                            SpawnUnionReinforcementsAtCamp();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called by name through Invoke so it can run after a delay. Starting the coroutine by its
    /// string name also lets StopCoroutine("MainTimer") end it.
    /// </summary>
    void RandomTimerStart()
    {
        StartCoroutine("MainTimer");
    }

    // Use this for initialization
    void Start()
    {
        // A random delay of 0–9 seconds spreads the 10-second checks of different strongholds
        // across the interval.
        Invoke("RandomTimerStart", Random.Range(0f, 9f));
        // Records the owner set in the inspector before any UpdateStrongpoint runs, and the
        // capture headlines compare against it.
        FactionStart = Faction;
        // At most one resource icon is shown, chosen in the order plantation, sawmill, supply
        // base.
        if (PlantationStronghold)
        {
            PlantationIcon.SetActive(true);
        }
        else if (SawMillStronghold)
        {
            SawmillIcon.SetActive(true);
        }
        else if (SupplyBaseStronghold)
        {
            IronDepotIcon.SetActive(true);
        }
    }
}
