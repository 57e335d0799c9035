/*
 * Keeps the player's side of the army in hand. It spawns recruits at a camp up to a cap, moves
 * nearby units into a following group, and turns follow, stay and charge orders into motor mode
 * calls, waypoints and random voice lines. Units pass through shared lists: SoldiersNear and
 * CavalryNear supply candidates, the follow order moves them into SoldiersFollowing and
 * CavalryFollowing, and the stay, charge and boarding orders act on those lists and then empty
 * them. It also crews the active artillery piece from the first two nearby soldiers, hands that
 * gun to the player's faction, and parents followers onto the active ironclad or releases them.
 * Other scripts reach it through the static Instance set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoldierManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the manager that woke last. Methods here that use Instance.SoldiersNear or
    /// Instance.SoldiersStayCommand work on that object, so the scene should hold only one manager.
    /// </summary>
    public static SoldierManager Instance;

    /// <summary>
    /// Scratch references reused by each loop below. Every iteration overwrites them, so they hold
    /// the last unit handled and carry no meaning between calls.
    /// </summary>
    SoldierMotor RefSoldierMotor;
    CavalryMotor RefCavalryMotor;

    /// <summary>
    /// Cap on the size of SoldiersCommanded. NewRecuitsAtCamp spawns only the difference between
    /// this cap and the list's current count.
    /// </summary>
    public int MaxSoldierCommanded;
    /// <summary>
    /// Written by NewRecuitsAtCamp and read again six seconds later by DelayNewRecuitsText, which
    /// is why it is a field rather than a local.
    /// </summary>
    int SoldiersToSpawn;

    public GameObject ConfederateSoldierPrefab;
    public GameObject ConfederateSoldierAltPrefab;
    public GameObject UnionSoldierPrefab;
    public GameObject SharpshooterSouthPrefab;
    public GameObject SharpshooterNorthPrefab;
    public GameObject OfficerSouthPrefab;
    public GameObject OfficerNorthPrefab;
    public GameObject FlagbearerSouthPrefab;
    public GameObject FlagbearerNorthPrefab;
    public GameObject ArtilleryPrivateSouthPrefab;
    public GameObject ArtilleryPrivateNorthPrefab;
    public GameObject ArtilleryOfficerSouthPrefab;
    public GameObject ArtilleryOfficerNorthPrefab;
    public GameObject CavalrySouthPrefab;
    public GameObject CavalryNorthPrefab;
    public GameObject CavalrySouthBlackPrefab;

    /// <summary>
    /// NewRecuitsAtCamp overwrites this on every call with the Confederate or Union soldier prefab,
    /// so any value set in the inspector is replaced before it is used.
    /// </summary>
    public GameObject SoldierPrefab;
    /// <summary>
    /// Holds the most recently spawned recruit; each pass of the spawn loop reuses it.
    /// </summary>
    GameObject Soldier;

    public GameObject SailorSouthPrefab;
    public GameObject SailorNorthPrefab;

    public GameObject MarineSouthPrefab;
    public GameObject MarineNorthPrefab;

    public GameObject MusicianBanjoSouth;
    public GameObject MusicianBanjoNorth;

    public int RecruitTimerCount;

    /// <summary>
    /// Candidate units for the follow and crew orders. Entries may be null, and the follow loops
    /// skip those. SoldiersBoardShip empties this list after boarding.
    /// </summary>
    public List<GameObject> SoldiersNear = new List<GameObject>();
    public List<GameObject> CavalryNear = new List<GameObject>();

    /// <summary>
    /// Units currently obeying the follow order. Only SoldiersNearFollowCommand fills it, and it
    /// refuses duplicates. The stay, charge and boarding orders empty it.
    /// </summary>
    public List<GameObject> SoldiersFollowing = new List<GameObject>();
    public List<GameObject> CavalryFollowing = new List<GameObject>();

    /// <summary>
    /// Every recruit spawned by NewRecuitsAtCamp is appended here, and the list's count decides how
    /// many more may spawn.
    /// </summary>
    public List<GameObject> SoldiersCommanded = new List<GameObject>();

    public List<GameObject> CSASoldierFolders = new List<GameObject>();
    public List<GameObject> USASoldierFolders = new List<GameObject>();


    /// <summary>
    /// Points the player's faction strategy manager at the active stronghold as its primary
    /// objective. A false UnionFaction selects the Confederate manager, a true one the Union
    /// manager.
    /// </summary>
    public void SetArmyTarget()
    {
        if (!GameManager.Instance.UnionFaction)
        {
            ConfederacyStrategyManager.Instance.ObjectivePrimary = StrongholdManager.Instance.ActiveStronghold;
        }
        else
        {
            UnionStrategyManager.Instance.ObjectivePrimary = StrongholdManager.Instance.ActiveStronghold;
        }
    }


    /// <summary>
    /// Spawns enough soldiers at the active camp to fill SoldiersCommanded up to
    /// MaxSoldierCommanded. Example: a cap of 20 with 14 commanded gives 6 recruits. With 20 or
    /// more already commanded the count is zero or negative, and then nothing is spawned, tallied
    /// or announced.
    /// </summary>
    public void NewRecuitsAtCamp()
    {
        SoldiersToSpawn = (MaxSoldierCommanded - SoldiersCommanded.Count);

        if (!GameManager.Instance.UnionFaction)
        {
            SoldierPrefab = ConfederateSoldierPrefab;
        }
        else
        {
            SoldierPrefab = UnionSoldierPrefab;
        }

        // With no active camp, the first camp in the current sector's list for the player's
        // faction becomes active. Only sectors 1 to 5 are handled; any other ActiveSector leaves
        // ActiveCamp as it was.
        if (CampManager.Instance.ActiveCamp == null)
        {
            if (!GameManager.Instance.UnionFaction)
            {
                if (WarManager.Instance.ActiveSector == 1)
                {
                    CampManager.Instance.ActiveCamp = CampManager.Instance.ConfederateCampsSector1[0];
                }
                else if (WarManager.Instance.ActiveSector == 2)
                {
                    CampManager.Instance.ActiveCamp = CampManager.Instance.ConfederateCampsSector2[0];
                }
                else if (WarManager.Instance.ActiveSector == 3)
                {
                    CampManager.Instance.ActiveCamp = CampManager.Instance.ConfederateCampsSector3[0];
                }
                else if (WarManager.Instance.ActiveSector == 4)
                {
                    CampManager.Instance.ActiveCamp = CampManager.Instance.ConfederateCampsSector4[0];
                }
                else if (WarManager.Instance.ActiveSector == 5)
                {
                    CampManager.Instance.ActiveCamp = CampManager.Instance.ConfederateCampsSector5[0];
                }
            }
            else
            {
                if (WarManager.Instance.ActiveSector == 1)
                {
                    CampManager.Instance.ActiveCamp = CampManager.Instance.UnionCampsSector1[0];
                }
                else if (WarManager.Instance.ActiveSector == 2)
                {
                    CampManager.Instance.ActiveCamp = CampManager.Instance.UnionCampsSector2[0];
                }
                else if (WarManager.Instance.ActiveSector == 3)
                {
                    CampManager.Instance.ActiveCamp = CampManager.Instance.UnionCampsSector3[0];
                }
                else if (WarManager.Instance.ActiveSector == 4)
                {
                    CampManager.Instance.ActiveCamp = CampManager.Instance.UnionCampsSector4[0];
                }
                else if (WarManager.Instance.ActiveSector == 5)
                {
                    CampManager.Instance.ActiveCamp = CampManager.Instance.UnionCampsSector5[0];
                }
            }
        }

        if (SoldiersToSpawn > 0)
        {
            // The loop counts from 1, so the first recruit stands one unit along x from the camp.
            // i / 12 is integer division done before rounding, so the z offset is 0 for recruits 1
            // to 11 and 1 for recruits 12 to 23. Recruit 13, for example, lands at camp + (13, 0,
            // 1). The x offset keeps growing with i and does not reset for each row.
            for (int i = 1; i <= SoldiersToSpawn; i++)
            {
                Soldier = Instantiate(SoldierPrefab, new Vector3(CampManager.Instance.ActiveCamp.transform.position.x + i, CampManager.Instance.ActiveCamp.transform.position.y, CampManager.Instance.ActiveCamp.transform.position.z + (Mathf.RoundToInt(i / 12))), Quaternion.Euler(0, 0, 0));

                // Marks the recruit as player-commanded, shows its display text and tags it with
                // the current sector. The prefab must carry SoldierAI and SoldierMotor, or
                // GetComponent returns null and the member access throws.
                Soldier.GetComponent<SoldierAI>().CommandedByPlayer = true;
                Soldier.GetComponent<SoldierAI>().DisplayText.SetActive(true);
                Soldier.GetComponent<SoldierMotor>().Sector = WarManager.Instance.ActiveSector;

                // Recording each recruit here is what lets the next call compute a smaller
                // shortfall.
                SoldiersCommanded.Add(Soldier);
            }

            if (!GameManager.Instance.UnionFaction)
            {
                // The per-sector spawn tallies are zero-based, so sector 1 adds to index 0. The
                // tally grows by the whole batch size.
                WarManager.Instance.ConfederateSectorSpawns[WarManager.Instance.ActiveSector - 1] += SoldiersToSpawn;
            }
            else
            {
                WarManager.Instance.UnionSectorSpawns[WarManager.Instance.ActiveSector - 1] += SoldiersToSpawn;
            }


            // Invoke calls the method by its name string after six seconds, so renaming
            // DelayNewRecuitsText without updating this string silently drops the message.
            Invoke("DelayNewRecuitsText", 6);
        }
    }

    /// <summary>
    /// Reads SoldiersToSpawn when it fires, not when it was scheduled, so it reports the value
    /// stored by the latest NewRecuitsAtCamp call.
    /// </summary>
    void DelayNewRecuitsText()
    {
        // Shows the count through the shared headline text; the message is plain concatenation of
        // the number and fixed wording.
        QuickTextUI.Instance.SetHeadlineText(SoldiersToSpawn.ToString() + " new recuits awaiting orders at camp.");
    }

    /// <summary>
    /// Adds each eligible nearby infantry and cavalry unit to the following group and calls Opmode1
    /// on its motor. A soldier qualifies only if it is non-null, not already following, has a
    /// SoldierMotor, is not a sailor and is not in formation; cavalry skip the sailor test. Units
    /// already following are left as they are, so repeating the order adds no duplicates.
    /// </summary>
    public void SoldiersNearFollowCommand()
    {
        for (int i = 0; i <= SoldiersNear.Count - 1; i++)
        {
            // The Contains test keeps SoldiersFollowing free of duplicates, so each unit is
            // switched to mode 1 at most once per following spell.
            if (SoldiersNear[i] != null && !SoldiersFollowing.Contains(SoldiersNear[i]) && SoldiersNear[i].GetComponent<SoldierMotor>() != null)
            {
                RefSoldierMotor = SoldiersNear[i].GetComponent<SoldierMotor>();

                // Sailors and units in formation are passed over and not added to
                // SoldiersFollowing, so a later follow order checks them again.
                if (!RefSoldierMotor.Sailor && !RefSoldierMotor.InFormation)
                {
                    RefSoldierMotor.Opmode1();
                    SoldiersFollowing.Add(SoldiersNear[i]);


                    // Voice reply odds: the first roll passes about 60% of the time. Half of those
                    // play YesSir (about 30% overall), and a fresh second roll splits the rest
                    // between NoProblem and Ok (about 15% each). About 40% of the time the unit
                    // says nothing.
                    if (Random.value > 0.4f)
                    {
                        if (Random.value > 0.5f)
                        {
                            RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.YesSir);
                        }
                        else if (Random.value > 0.5f)
                        {
                            RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.NoProblem);
                        }
                        else
                        {
                            RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.Ok);
                        }
                    }
                }
            }
        }

        // Same selection for cavalry, read through CavalryMotor and without the sailor test.
        for (int i = 0; i <= CavalryNear.Count - 1; i++)
        {
            if (CavalryNear[i] != null && !CavalryFollowing.Contains(CavalryNear[i]) && CavalryNear[i].GetComponent<CavalryMotor>() != null)
            {
                RefCavalryMotor = CavalryNear[i].GetComponent<CavalryMotor>();

                if (!RefCavalryMotor.InFormation)
                {
                    RefCavalryMotor.Opmode1();
                    CavalryFollowing.Add(CavalryNear[i]);

                    if (Random.value > 0.4f)
                    {
                        if (Random.value > 0.5f)
                        {
                            RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.YesSir);
                        }
                        else if (Random.value > 0.5f)
                        {
                            RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.NoProblem);
                        }
                        else
                        {
                            RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.Ok);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends every unit in both following lists back to mode 0 through Opmode0, then empties both
    /// lists. Each unit has about a 60% chance of a voice reply, split evenly between YesSir and
    /// Ok. Null or motorless entries are skipped but still removed by the Clear, so the follow
    /// order must be given again to regroup.
    /// </summary>
    public void SoldiersStayCommand()
    {
        for (int i = 0; i <= SoldiersFollowing.Count - 1; i++)
        {
            // Both a live object and a SoldierMotor are required before the motor is used, so
            // entries for destroyed units pass without error.
            if (SoldiersFollowing[i] != null && SoldiersFollowing[i].GetComponent<SoldierMotor>() != null)
            {
                RefSoldierMotor = SoldiersFollowing[i].GetComponent<SoldierMotor>();

                if (Random.value > 0.4f)
                {
                    if (Random.value > 0.5f)
                    {
                        RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.YesSir);
                    }
                    else
                    {
                        RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.Ok);
                    }
                }

                RefSoldierMotor.Opmode0();
            }
        }

        // Emptied after the loop rather than during it, so the index-based loop sees every entry.
        SoldiersFollowing.Clear();


        for (int i = 0; i <= CavalryFollowing.Count - 1; i++)
        {
            if (CavalryFollowing[i] != null && CavalryFollowing[i].GetComponent<CavalryMotor>() != null)
            {
                RefCavalryMotor = CavalryFollowing[i].GetComponent<CavalryMotor>();

                if (Random.value > 0.4f)
                {
                    if (Random.value > 0.5f)
                    {
                        RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.YesSir);
                    }
                    else
                    {
                        RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.Ok);
                    }
                }

                RefCavalryMotor.Opmode0();
            }
        }

        CavalryFollowing.Clear();
    }


    /// <summary>
    /// Sends every follower to a point about 100 units ahead of the player, switches it to mode 3
    /// with aiming off, and then empties the following lists. The target is PlayerPos plus a random
    /// offset of up to 8 units on x and z plus 100 times the player's forward vector. Example: a
    /// player at the origin facing +z with an offset of (3, 0, -5) sends the unit to (3, 0, 95).
    /// </summary>
    public void SoldiersChargeForward()
    {
        for (int i = 0; i <= SoldiersFollowing.Count - 1; i++)
        {
            // A fresh offset is drawn for each unit, so the group spreads over a 16-by-16 square
            // instead of meeting at one point. The offset is drawn even for entries that are then
            // skipped.
            Vector3 forPosition = new Vector3(Random.Range(-8f, 8f), 0, Random.Range(-8f, 8f));

            if (SoldiersFollowing[i] != null && SoldiersFollowing[i].GetComponent<SoldierMotor>() != null)
            {
                RefSoldierMotor = SoldiersFollowing[i].GetComponent<SoldierMotor>();

                // Officers carry OfficerAI instead of SoldierAI, so the waypoint goes to whichever
                // component matches the motor's Officer flag.
                if (!RefSoldierMotor.Officer)
                {
                    SoldiersFollowing[i].GetComponent<SoldierAI>().Waypoint = PlayerMotor.PlayerPos + forPosition + (PlayerMotor.Instance.transform.forward * 100);
                }
                else
                {
                    SoldiersFollowing[i].GetComponent<OfficerAI>().Waypoint = PlayerMotor.PlayerPos + forPosition + (PlayerMotor.Instance.transform.forward * 100);
                }

                // Mode 3 is set after the waypoint, so the unit already holds its target when the
                // mode changes. Aiming is then turned off.
                RefSoldierMotor.Opmode3();

                RefSoldierMotor.Aiming = false;

                // Integer Random.Range excludes its upper bound. The Confederate roll gives 0 to
                // 7, each with a 1 in 8 chance, and 7 plays nothing, so about 12.5% of units stay
                // silent. The Union roll gives 0 to 2, so a Union unit always plays one of three
                // lines.
                if (!GameManager.Instance.UnionFaction)
                {
                    int randomAudioClip = Random.Range(0, 8);

                    if (randomAudioClip == 0)
                    {
                        RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.GoGoGo);
                    }
                    else if (randomAudioClip == 1)
                    {
                        RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.YesSir);
                    }
                    else if (randomAudioClip == 2)
                    {
                        RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WatchOurFlanks);
                    }
                    else if (randomAudioClip == 3)
                    {
                        RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.RebelYell1);
                    }
                    else if (randomAudioClip == 4)
                    {
                        RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.RebelYell2);
                    }
                    else if (randomAudioClip == 5)
                    {
                        RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.RebelYell3);
                    }
                    else if (randomAudioClip == 6)
                    {
                        RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.ChargeThemBoysChargeThem);
                    }
                    else if (randomAudioClip == 7)
                    {
                        //Nothing
                    }
                }
                else
                {
                    int randomAudioClip = Random.Range(0, 3);

                    if (randomAudioClip == 0)
                    {
                        RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.GoGoGo);
                    }
                    else if (randomAudioClip == 1)
                    {
                        RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.YesSir);
                    }
                    else if (randomAudioClip == 2)
                    {
                        RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WatchOurFlanks);
                    }
                }
            }
        }

        // Clearing hands the charging units off. They no longer respond to the stay or charge
        // orders until a new follow order picks them up again.
        SoldiersFollowing.Clear();

        // Cavalry get the same waypoint rule, always through CavalryAI since there is no officer
        // split, and the same faction-dependent voice table.
        for (int i = 0; i <= CavalryFollowing.Count - 1; i++)
        {
            Vector3 forPosition = new Vector3(Random.Range(-8f, 8f), 0, Random.Range(-8f, 8f));

            if (CavalryFollowing[i] != null && CavalryFollowing[i].GetComponent<CavalryMotor>() != null)
            {
                RefCavalryMotor = CavalryFollowing[i].GetComponent<CavalryMotor>();

                CavalryFollowing[i].GetComponent<CavalryAI>().Waypoint = PlayerMotor.PlayerPos + forPosition + (PlayerMotor.Instance.transform.forward * 100);
                RefCavalryMotor.Opmode3();
                RefCavalryMotor.Aiming = false;

                if (!GameManager.Instance.UnionFaction)
                {
                    int randomAudioClip = Random.Range(0, 8);

                    if (randomAudioClip == 0)
                    {
                        RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.GoGoGo);
                    }
                    else if (randomAudioClip == 1)
                    {
                        RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.YesSir);
                    }
                    else if (randomAudioClip == 2)
                    {
                        RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WatchOurFlanks);
                    }
                    else if (randomAudioClip == 3)
                    {
                        RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.RebelYell1);
                    }
                    else if (randomAudioClip == 4)
                    {
                        RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.RebelYell2);
                    }
                    else if (randomAudioClip == 5)
                    {
                        RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.RebelYell3);
                    }
                    else if (randomAudioClip == 6)
                    {
                        RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.ChargeThemBoysChargeThem);
                    }
                    else if (randomAudioClip == 7)
                    {
                        //Nothing
                    }
                }
                else
                {
                    int randomAudioClip = Random.Range(0, 3);

                    if (randomAudioClip == 0)
                    {
                        RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.GoGoGo);
                    }
                    else if (randomAudioClip == 1)
                    {
                        RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.YesSir);
                    }
                    else if (randomAudioClip == 2)
                    {
                        RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WatchOurFlanks);
                    }
                }
            }
        }

        CavalryFollowing.Clear();
    }


    /// <summary>
    /// Lets the player take the active artillery piece. If the gun's Faction matches the player's
    /// side, it is crewed and claimed at once. Otherwise it is taken only when both its gunner and
    /// artillerist slots are empty, and that capture also grants the cannon-captured skill gain.
    /// Each CannonType branch reads the same fields from a different control component, which must
    /// be present on ActiveCannon.
    /// </summary>
    public void ManCannon()
    {
        // CannonType selects which control component the active gun has: 0 cannon, 1 42-pounder, 2
        // mortar, 3 Gatling gun, 4 rocket battery.
        if (ArtilleryManager.Instance.CannonType == 0)
        {
            // Faction 1 pairs with UnionFaction false and 2 with UnionFaction true. Any other
            // value counts as enemy and falls to the empty-crew test.
            if ((ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().Faction == 1 && !GameManager.Instance.UnionFaction)
                || (ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().Faction == 2 && GameManager.Instance.UnionFaction))
            {
                ManCannonImplement();
            }
            else
            {
                // An enemy gun with any crew member still in place is left alone: no crewing, no
                // faction change and no skill gain.
                if (ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewArtillerist == null && ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewGunner == null)
                {
                    ManCannonImplement();

                    SkillManager.Instance.CannonCapturedSkillGain();
                }
            }
        }
        else if (ArtilleryManager.Instance.CannonType == 1)
        {
            // 42-pounder: the same ownership and empty-crew rules, read from Gun42PounderControl.
            if ((ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().Faction == 1 && !GameManager.Instance.UnionFaction)
                || (ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().Faction == 2 && GameManager.Instance.UnionFaction))
            {
                ManCannonImplement();
            }
            else
            {
                if (ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewArtillerist == null && ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewGunner == null)
                {
                    ManCannonImplement();

                    SkillManager.Instance.CannonCapturedSkillGain();
                }
            }
        }
        else if (ArtilleryManager.Instance.CannonType == 2)
        {
            // Mortar: the same rules, read from MortarControl.
            if ((ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().Faction == 1 && !GameManager.Instance.UnionFaction)
                || (ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().Faction == 2 && GameManager.Instance.UnionFaction))
            {
                ManCannonImplement();
            }
            else
            {
                if (ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewArtillerist == null && ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewGunner == null)
                {
                    ManCannonImplement();

                    SkillManager.Instance.CannonCapturedSkillGain();
                }
            }
        }
        else if (ArtilleryManager.Instance.CannonType == 3)
        {
            // Gatling gun: the same rules, read from GatlingGunControl.
            if ((ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().Faction == 1 && !GameManager.Instance.UnionFaction)
                || (ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().Faction == 2 && GameManager.Instance.UnionFaction))
            {
                ManCannonImplement();
            }
            else
            {
                if (ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().CrewArtillerist == null && ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().CrewGunner == null)
                {
                    ManCannonImplement();

                    SkillManager.Instance.CannonCapturedSkillGain();
                }
            }
        }
        else if (ArtilleryManager.Instance.CannonType == 4)
        {
            // Rocket battery: the same rules, read from RocketControl. Any CannonType outside 0 to
            // 4 matches no branch and does nothing.
            if ((ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketControl>().Faction == 1 && !GameManager.Instance.UnionFaction)
                || (ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketControl>().Faction == 2 && GameManager.Instance.UnionFaction))
            {
                ManCannonImplement();
            }
            else
            {
                if (ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketControl>().CrewArtillerist == null && ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketControl>().CrewGunner == null)
                {
                    ManCannonImplement();

                    SkillManager.Instance.CannonCapturedSkillGain();
                }
            }
        }
    }

    /// <summary>
    /// Assigns the first two entries of SoldiersNear as crew, then gives the gun to the player's
    /// faction. Each soldier takes the gunner slot if it is free, otherwise the artillerist slot,
    /// otherwise nothing. With both slots empty, soldier 0 becomes gunner and soldier 1
    /// artillerist. With the gunner already set, soldier 0 becomes artillerist and soldier 1 finds
    /// no free slot. With fewer than two nearby units nobody is assigned, but the faction change
    /// below still happens.
    /// </summary>
    void ManCannonImplement()
    {
        Debug.Log("MANCANNON!!!!!!!");

        // Both indices 0 and 1 are read, so two candidates are required. With one nearby unit
        // nobody is assigned, even to a free slot.
        if (Instance.SoldiersNear.Count >= 2)
        {
            if (ArtilleryManager.Instance.CannonType == 0)
            {
                if (Instance.SoldiersNear[0].GetComponent<SoldierAI>() != null)
                {
                    if (ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewGunner == null)
                    {
                        // The soldier gets its crew position before ArtilleristOperate is called,
                        // and the gun records the soldier in the matching slot, so later checks
                        // see that slot as taken.
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewPosGunner;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewGunner = Instance.SoldiersNear[0];
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                    else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewArtillerist == null)
                    {
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewPosArtillerist;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewArtillerist = Instance.SoldiersNear[0];
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                }

                // Runs after soldier 0's assignment, so it sees the slot soldier 0 just filled and
                // takes the other one.
                if (Instance.SoldiersNear[1].GetComponent<SoldierAI>() != null)
                {
                    if (ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewGunner == null)
                    {
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewPosGunner;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewGunner = Instance.SoldiersNear[1];
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                    else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewArtillerist == null)
                    {
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewPosArtillerist;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewArtillerist = Instance.SoldiersNear[1];
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                }
            }
            else if (ArtilleryManager.Instance.CannonType == 1)
            {
                // 42-pounder: the same two-soldier assignment through Gun42PounderControl, for
                // SoldierAI units only.
                if (Instance.SoldiersNear[0].GetComponent<SoldierAI>() != null)
                {
                    if (ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewGunner == null)
                    {
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewPosGunner;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewGunner = Instance.SoldiersNear[0];
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                    else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewArtillerist == null)
                    {
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewPosArtillerist;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewArtillerist = Instance.SoldiersNear[0];
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                }

                if (Instance.SoldiersNear[1].GetComponent<SoldierAI>() != null)
                {
                    if (ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewGunner == null)
                    {
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewPosGunner;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewGunner = Instance.SoldiersNear[1];
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                    else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewArtillerist == null)
                    {
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewPosArtillerist;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewArtillerist = Instance.SoldiersNear[1];
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                }
            }
            else if (ArtilleryManager.Instance.CannonType == 2)
            {
                // The mortar branch also accepts a unit with OfficerAI instead of SoldierAI and
                // gives it the crew position and ArtilleristOperate in the same way. The other gun
                // types take only SoldierAI units.
                if (Instance.SoldiersNear[0].GetComponent<SoldierAI>() != null)
                {
                    if (ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewGunner == null)
                    {
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewPosGunner;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewGunner = Instance.SoldiersNear[0];
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                    else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewArtillerist == null)
                    {
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewPosArtillerist;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewArtillerist = Instance.SoldiersNear[0];
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                }
                else if (Instance.SoldiersNear[0].GetComponent<OfficerAI>() != null)
                {
                    if (ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewGunner == null)
                    {
                        Instance.SoldiersNear[0].GetComponent<OfficerAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewPosGunner;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewGunner = Instance.SoldiersNear[0];
                        Instance.SoldiersNear[0].GetComponent<OfficerAI>().ArtilleristOperate();
                    }
                    else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewArtillerist == null)
                    {
                        Instance.SoldiersNear[0].GetComponent<OfficerAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewPosArtillerist;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewArtillerist = Instance.SoldiersNear[0];
                        Instance.SoldiersNear[0].GetComponent<OfficerAI>().ArtilleristOperate();
                    }
                }

                if (Instance.SoldiersNear[1].GetComponent<SoldierAI>() != null)
                {
                    if (ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewGunner == null)
                    {
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewPosGunner;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewGunner = Instance.SoldiersNear[1];
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                    else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewArtillerist == null)
                    {
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewPosArtillerist;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewArtillerist = Instance.SoldiersNear[1];
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                }
                else if (Instance.SoldiersNear[1].GetComponent<OfficerAI>() != null)
                {
                    if (ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewGunner == null)
                    {
                        Instance.SoldiersNear[1].GetComponent<OfficerAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewPosGunner;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewGunner = Instance.SoldiersNear[1];
                        Instance.SoldiersNear[1].GetComponent<OfficerAI>().ArtilleristOperate();
                    }
                    else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewArtillerist == null)
                    {
                        Instance.SoldiersNear[1].GetComponent<OfficerAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewPosArtillerist;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().CrewArtillerist = Instance.SoldiersNear[1];
                        Instance.SoldiersNear[1].GetComponent<OfficerAI>().ArtilleristOperate();
                    }
                }
            }
            else if (ArtilleryManager.Instance.CannonType == 3)
            {
                // Gatling gun: the same assignment through GatlingGunControl, for SoldierAI units
                // only.
                if (Instance.SoldiersNear[0].GetComponent<SoldierAI>() != null)
                {
                    if (ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().CrewGunner == null)
                    {
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().CrewPosGunner;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().CrewGunner = Instance.SoldiersNear[0];
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                    else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().CrewArtillerist == null)
                    {
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().CrewPosArtillerist;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().CrewArtillerist = Instance.SoldiersNear[0];
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                }

                if (Instance.SoldiersNear[1].GetComponent<SoldierAI>() != null)
                {
                    if (ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().CrewGunner == null)
                    {
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().CrewPosGunner;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().CrewGunner = Instance.SoldiersNear[1];
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                    else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().CrewArtillerist == null)
                    {
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().CrewPosArtillerist;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().CrewArtillerist = Instance.SoldiersNear[1];
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                }
            }
            else if (ArtilleryManager.Instance.CannonType == 4)
            {
                // Rocket battery: the same assignment through RocketControl, for SoldierAI units
                // only.
                if (Instance.SoldiersNear[0].GetComponent<SoldierAI>() != null)
                {
                    if (ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketControl>().CrewGunner == null)
                    {
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketControl>().CrewPosGunner;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketControl>().CrewGunner = Instance.SoldiersNear[0];
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                    else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketControl>().CrewArtillerist == null)
                    {
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketControl>().CrewPosArtillerist;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketControl>().CrewArtillerist = Instance.SoldiersNear[0];
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                }

                if (Instance.SoldiersNear[1].GetComponent<SoldierAI>() != null)
                {
                    if (ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketControl>().CrewGunner == null)
                    {
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketControl>().CrewPosGunner;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketControl>().CrewGunner = Instance.SoldiersNear[1];
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                    else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketControl>().CrewArtillerist == null)
                    {
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketControl>().CrewPosArtillerist;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketControl>().CrewArtillerist = Instance.SoldiersNear[1];
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                }
            }
        }

        // Claims the gun for the player's side: 1 when UnionFaction is false, 2 when it is true.
        // For every type except the mortar, it also clears the gun AI's Targets list so the gun
        // starts its new ownership with no targets. The mortar branch sets only the faction.
        if (ArtilleryManager.Instance.CannonType == 0)
        {
            if (!GameManager.Instance.UnionFaction)
            {
                ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().Faction = 1;
            }
            else
            {
                ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().Faction = 2;
            }
            // The targets live on a separate AI component (CannonAI here), which ActiveCannon must
            // carry next to its control component.
            ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonAI>().Targets.Clear();
        }
        else if (ArtilleryManager.Instance.CannonType == 1)
        {
            if (!GameManager.Instance.UnionFaction)
            {
                ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().Faction = 1;
            }
            else
            {
                ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().Faction = 2;
            }
            ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderAI>().Targets.Clear();
        }
        else if (ArtilleryManager.Instance.CannonType == 2)
        {
            if (!GameManager.Instance.UnionFaction)
            {
                ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().Faction = 1;
            }
            else
            {
                ArtilleryManager.Instance.ActiveCannon.GetComponent<MortarControl>().Faction = 2;
            }
        }
        else if (ArtilleryManager.Instance.CannonType == 3)
        {
            if (!GameManager.Instance.UnionFaction)
            {
                ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().Faction = 1;
            }
            else
            {
                ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunControl>().Faction = 2;
            }
            ArtilleryManager.Instance.ActiveCannon.GetComponent<GatlingGunAI>().Targets.Clear();
        }
        else if (ArtilleryManager.Instance.CannonType == 4)
        {
            if (!GameManager.Instance.UnionFaction)
            {
                ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketControl>().Faction = 1;
            }
            else
            {
                ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketControl>().Faction = 2;
            }
            ArtilleryManager.Instance.ActiveCannon.GetComponent<RocketAI>().Targets.Clear();
        }
    }


    /// <summary>
    /// Boards following soldiers onto the active ironclad, up to its MaxCrewBoarded. Each boarded
    /// soldier is parented to the ship, moved to the seat at the same index in
    /// IroncladCrew.SoldierPositions and added to CrewBoarded. With a limit of 4 and 6 followers,
    /// followers 0 to 3 board and followers 4 and 5 stay ashore. Only SoldiersFollowing is read, so
    /// cavalry followers are not boarded.
    /// </summary>
    public void SoldiersBoardShip()
    {
        for (int i = 0; i <= SoldiersFollowing.Count - 1; i++)
        {
            // The follower index doubles as the seat index, so SoldierPositions needs at least as
            // many entries as the smaller of MaxCrewBoarded and the follower count.
            if (i < IroncladManager.Instance.ActiveIroncladControl.MaxCrewBoarded)
            {
                // Parenting makes the soldier move with the ship, and its world position is then
                // snapped to the seat's transform.
                SoldiersFollowing[i].transform.SetParent(IroncladManager.Instance.ActiveIronclad.transform);
                SoldiersFollowing[i].transform.position = IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladCrew>().SoldierPositions[i].transform.position;
                IroncladManager.Instance.ActiveIroncladControl.CrewBoarded.Add(SoldiersFollowing[i]);
            }
        }

        // The stay order runs on every follower, boarded or not, switching them to mode 0 and
        // emptying both following lists. SoldiersNear is then emptied, so the next follow or crew
        // order starts from fresh candidates.
        Instance.SoldiersStayCommand();
        Instance.SoldiersFollowing.Clear();
        Instance.SoldiersNear.Clear();
    }

    /// <summary>
    /// Unparents every boarded soldier and empties CrewBoarded. SetParent with only a parent
    /// argument keeps world position, so soldiers stay where the ship left them. They are not added
    /// to any list here, so they remain in mode 0 until a new follow order.
    /// </summary>
    public void SoldiersExitShip()
    {
        for (int i = 0; i <= IroncladManager.Instance.ActiveIroncladControl.CrewBoarded.Count - 1; i++)
        {
            // Releasing every soldier before the Clear is what detaches them from the ship;
            // clearing alone would leave them parented and moving with it.
            IroncladManager.Instance.ActiveIroncladControl.CrewBoarded[i].transform.SetParent(null);
        }

        IroncladManager.Instance.ActiveIroncladControl.CrewBoarded.Clear();
    }

    /// <summary>
    /// Deactivates every boarded soldier but keeps them in CrewBoarded. SoldiersShipReactivate
    /// relies on that list to find and re-enable them.
    /// </summary>
    public void SoldiersShipPassive()
    {
        for (int i = 0; i <= IroncladManager.Instance.ActiveIroncladControl.CrewBoarded.Count - 1; i++)
        {
            IroncladManager.Instance.ActiveIroncladControl.CrewBoarded[i].SetActive(false);
        }
    }

    /// <summary>
    /// Reverses SoldiersShipPassive using the same CrewBoarded list. After SoldiersExitShip the
    /// list is empty, so this does nothing then.
    /// </summary>
    public void SoldiersShipReactivate()
    {
        for (int i = 0; i <= IroncladManager.Instance.ActiveIroncladControl.CrewBoarded.Count - 1; i++)
        {
            IroncladManager.Instance.ActiveIroncladControl.CrewBoarded[i].SetActive(true);
        }

    }


    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);

        }
    }


    /// <summary>
    /// Awake runs before any Start, so other scripts can use Instance from their own Start onward.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }


    void Start()
    {
        // The coroutine is started by its name string, which must match the method name exactly.
        StartCoroutine("MainTimer");
    }
}
