/*
 * Respawns the player after death: PlayerSentToHospital waits five seconds, then
 * MovePlayerToHospital records the death and detaches the player from any ship. Unless a revive is
 * pending, it also teleports the player to a field hospital of their faction in the active sector.
 * It then saves and starts a timed fade, message and healing sequence. All timing runs through
 * Unity's name-based Invoke on this component, so the text, fade, heal and recovery-end methods
 * are reached only through those scheduled calls. CancelInvoke at the start of each respawn stops
 * heals left over from an earlier one.
 */
using System.Collections.Generic;
using UnityEngine;

public class HospitalManager : MonoBehaviour {

    public static HospitalManager Instance;

    /// <summary>
    /// Hospital spawn points, one Confederate and one Union list for each of sectors 1 to 12,
    /// public so they can be set in the Inspector. MovePlayerToHospital reads up to three entries
    /// of the sector 1, 6 and 8 lists and only the first entry of the rest.
    /// </summary>
    public List<GameObject> ConfederateFieldHospitals1 = new List<GameObject>();
    public List<GameObject> UnionFieldHospitals1 = new List<GameObject>();

    public List<GameObject> ConfederateFieldHospitals2 = new List<GameObject>();
    public List<GameObject> UnionFieldHospitals2 = new List<GameObject>();

    public List<GameObject> ConfederateFieldHospitals3 = new List<GameObject>();
    public List<GameObject> UnionFieldHospitals3 = new List<GameObject>();

    public List<GameObject> ConfederateFieldHospitals4 = new List<GameObject>();
    public List<GameObject> UnionFieldHospitals4 = new List<GameObject>();

    public List<GameObject> ConfederateFieldHospitals5 = new List<GameObject>();
    public List<GameObject> UnionFieldHospitals5 = new List<GameObject>();

    public List<GameObject> ConfederateFieldHospitals6 = new List<GameObject>();
    public List<GameObject> UnionFieldHospitals6 = new List<GameObject>();

    public List<GameObject> ConfederateFieldHospitals7 = new List<GameObject>();
    public List<GameObject> UnionFieldHospitals7 = new List<GameObject>();

    public List<GameObject> ConfederateFieldHospitals8 = new List<GameObject>();
    public List<GameObject> UnionFieldHospitals8 = new List<GameObject>();

    public List<GameObject> ConfederateFieldHospitals9 = new List<GameObject>();
    public List<GameObject> UnionFieldHospitals9 = new List<GameObject>();

    public List<GameObject> ConfederateFieldHospitals10 = new List<GameObject>();
    public List<GameObject> UnionFieldHospitals10 = new List<GameObject>();

    public List<GameObject> ConfederateFieldHospitals11 = new List<GameObject>();
    public List<GameObject> UnionFieldHospitals11 = new List<GameObject>();

    public List<GameObject> ConfederateFieldHospitals12 = new List<GameObject>();
    public List<GameObject> UnionFieldHospitals12 = new List<GameObject>();

    /// <summary>
    /// Working squared distances for the nearest-hospital search in sectors 1, 6 and 8. Each is
    /// reset before use, so no value carries over from an earlier respawn.
    /// </summary>
    private int DistSqr1;
    private int DistSqr2;
    private int DistSqr3;

    //-------------------------

    public void PlayerSentToHospital() {
        // The call is resolved by name, so renaming MovePlayerToHospital would leave it unresolved
        // without any compile error.
        Invoke("MovePlayerToHospital", 5f);
    }

    private void MovePlayerToHospital() {
        // Death counters and the global top kill streak are updated on every respawn, revive or
        // not.
        PlayerStats.Instance.Deaths++;
        GameManager.Instance.TotalDeaths++;
        // The record only ever rises; the player's own KillStreak is not reset here.
        if (PlayerStats.Instance.KillStreak > GameManager.Instance.TopKillStreak) {
            GameManager.Instance.TopKillStreak = PlayerStats.Instance.KillStreak;
        }
        // Heals queued by an earlier respawn would otherwise still fire on top of the new 60
        // health, and an earlier HealthRecoveryOff could cut the new recovery window short.
        CancelInvoke("Heal");
        CancelInvoke("HealthRecoveryOff");
        // Nearby soldiers are forgotten and their panel hidden, so no soldier interaction stays
        // open across the respawn.
        SoldierManager.Instance.SoldiersNear.Clear();
        if(GameMainUI.Instance.SoldierUI.activeSelf == true) {
            GameMainUI.Instance.SoldierUI.SetActive(false);
        }
        // A revive keeps the player where they fell: ship detachment, teleport and horse respawn
        // run only when PlayerRevive is false.
        if (PlayerStats.Instance.PlayerRevive == false) {
            // While sailing, the active ironclad is anchored and the player taken off it before
            // the ship lists and ship UI are reset. If no ironclad is active, nothing ship-related
            // is cleared.
            if(PlayerMotor.Instance.Sailing == true) {
                if (IroncladManager.Instance.ActiveIronclad != null) {
                    IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().AnkerDown();
                    IroncladManager.Instance.ActiveIronclad.GetComponent<IroncladControl>().PlayerExitShip();
                    IroncladManager.Instance.ShipsNear.Clear();
                    IroncladManager.Instance.ShipsFollowing.Clear();
                    IroncladManager.Instance.ActiveIronclad = null;
                    ShipUI.Instance.NearShipUI.SetActive(false);
                    ShipUI.Instance.ShipNearInfoUI.SetActive(false);
                }
            } else if (IroncladManager.Instance.PlayerOnShip == true) {
                IroncladManager.Instance.ShipsNear.Clear();
                IroncladManager.Instance.ShipsFollowing.Clear();
                IroncladManager.Instance.ActiveIronclad = null;
                ShipUI.Instance.NearShipUI.SetActive(false);
                ShipUI.Instance.ShipNearInfoUI.SetActive(false);
            }
            // Faction selects the Union or Confederate lists, then ActiveSector selects the
            // sector. A value outside 1 to 12 leaves the player where they are.
            if(GameManager.Instance.UnionFaction == true) {
                if(WarManager.Instance.ActiveSector == 1) {
                    // Each slot starts at 100000000. When a list has fewer than three hospitals,
                    // the unused slots keep that value and lose to any real hospital closer than
                    // 10000 units, since 10000 squared is 100000000.
                    DistSqr1 = 100000000;
                    DistSqr2 = 100000000;
                    DistSqr3 = 100000000;
                    if (UnionFieldHospitals1.Count >= 1) { DistSqr1 = Mathf.RoundToInt((UnionFieldHospitals1[0].transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude); }
                    if (UnionFieldHospitals1.Count >= 2) { DistSqr2 = Mathf.RoundToInt((UnionFieldHospitals1[1].transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude); }
                    if (UnionFieldHospitals1.Count >= 3) { DistSqr3 = Mathf.RoundToInt((UnionFieldHospitals1[2].transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude); }
                    // Example: with the player at the origin and two hospitals at (30,0,0) and
                    // (0,40,0), the slots hold 900, 1600 and 100000000. The minimum, 900, matches
                    // DistSqr1, so entry 0 is chosen. On a tie the lower index wins, because the
                    // checks run in index order.
                    int dist = Mathf.Min(DistSqr1, DistSqr2, DistSqr3);
                    if (dist == DistSqr1) {
                        PlayerMotor.Instance.transform.position = UnionFieldHospitals1[0].transform.position;
                    } else if (dist == DistSqr2) {
                        PlayerMotor.Instance.transform.position = UnionFieldHospitals1[1].transform.position;
                    } else if (dist == DistSqr3) {
                        PlayerMotor.Instance.transform.position = UnionFieldHospitals1[2].transform.position;
                    }
                } else if (WarManager.Instance.ActiveSector == 2) {
                    // Sectors other than 1, 6 and 8 always use the first hospital in their list,
                    // whatever the player's position.
                    PlayerMotor.Instance.transform.position = UnionFieldHospitals2[0].transform.position;
                } else if (WarManager.Instance.ActiveSector == 3) {
                    PlayerMotor.Instance.transform.position = UnionFieldHospitals3[0].transform.position;
                } else if (WarManager.Instance.ActiveSector == 4) {
                    PlayerMotor.Instance.transform.position = UnionFieldHospitals4[0].transform.position;
                } else if (WarManager.Instance.ActiveSector == 5) {
                    PlayerMotor.Instance.transform.position = UnionFieldHospitals5[0].transform.position;
                } else if (WarManager.Instance.ActiveSector == 6) {
                    // Same nearest-of-three search as sector 1, over the sector 6 list.
                    DistSqr1 = 100000000;
                    DistSqr2 = 100000000;
                    DistSqr3 = 100000000;
                    if (UnionFieldHospitals6.Count >= 1) { DistSqr1 = Mathf.RoundToInt((UnionFieldHospitals6[0].transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude); }
                    if (UnionFieldHospitals6.Count >= 2) { DistSqr2 = Mathf.RoundToInt((UnionFieldHospitals6[1].transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude); }
                    if (UnionFieldHospitals6.Count >= 3) { DistSqr3 = Mathf.RoundToInt((UnionFieldHospitals6[2].transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude); }
                    int dist = Mathf.Min(DistSqr1, DistSqr2, DistSqr3);
                    if (dist == DistSqr1) {
                        PlayerMotor.Instance.transform.position = UnionFieldHospitals6[0].transform.position;
                    } else if (dist == DistSqr2) {
                        PlayerMotor.Instance.transform.position = UnionFieldHospitals6[1].transform.position;
                    } else if (dist == DistSqr3) {
                        PlayerMotor.Instance.transform.position = UnionFieldHospitals6[2].transform.position;
                    }
                } else if (WarManager.Instance.ActiveSector == 7) {
                    PlayerMotor.Instance.transform.position = UnionFieldHospitals7[0].transform.position;
                } else if (WarManager.Instance.ActiveSector == 8) {
                    // Same nearest-of-three search again, over the sector 8 list.
                    DistSqr1 = 100000000;
                    DistSqr2 = 100000000;
                    DistSqr3 = 100000000;
                    if (UnionFieldHospitals8.Count >= 1) { DistSqr1 = Mathf.RoundToInt((UnionFieldHospitals8[0].transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude); }
                    if (UnionFieldHospitals8.Count >= 2) { DistSqr2 = Mathf.RoundToInt((UnionFieldHospitals8[1].transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude); }
                    if (UnionFieldHospitals8.Count >= 3) { DistSqr3 = Mathf.RoundToInt((UnionFieldHospitals8[2].transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude); }
                    int dist = Mathf.Min(DistSqr1, DistSqr2, DistSqr3);
                    if (dist == DistSqr1) {
                        PlayerMotor.Instance.transform.position = UnionFieldHospitals8[0].transform.position;
                    } else if (dist == DistSqr2) {
                        PlayerMotor.Instance.transform.position = UnionFieldHospitals8[1].transform.position;
                    } else if (dist == DistSqr3) {
                        PlayerMotor.Instance.transform.position = UnionFieldHospitals8[2].transform.position;
                    }
                } else if (WarManager.Instance.ActiveSector == 9) {
                    PlayerMotor.Instance.transform.position = UnionFieldHospitals9[0].transform.position;
                } else if (WarManager.Instance.ActiveSector == 10) {
                    PlayerMotor.Instance.transform.position = UnionFieldHospitals10[0].transform.position;
                } else if (WarManager.Instance.ActiveSector == 11) {
                    PlayerMotor.Instance.transform.position = UnionFieldHospitals11[0].transform.position;
                } else if (WarManager.Instance.ActiveSector == 12) {
                    PlayerMotor.Instance.transform.position = UnionFieldHospitals12[0].transform.position;
                }
            } else {
                // The Confederate branch mirrors the Union one sector by sector, using the
                // nearest-of-three search in sectors 1, 6 and 8 and the first entry elsewhere.
                if (WarManager.Instance.ActiveSector == 1) {
                    DistSqr1 = 100000000;
                    DistSqr2 = 100000000;
                    DistSqr3 = 100000000;
                    if (ConfederateFieldHospitals1.Count >= 1) { DistSqr1 = Mathf.RoundToInt((ConfederateFieldHospitals1[0].transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude); }
                    if (ConfederateFieldHospitals1.Count >= 2) { DistSqr2 = Mathf.RoundToInt((ConfederateFieldHospitals1[1].transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude); }
                    if (ConfederateFieldHospitals1.Count >= 3) { DistSqr3 = Mathf.RoundToInt((ConfederateFieldHospitals1[2].transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude); }
                    int dist = Mathf.Min(DistSqr1, DistSqr2, DistSqr3);
                    if (dist == DistSqr1) {
                        PlayerMotor.Instance.transform.position = ConfederateFieldHospitals1[0].transform.position;
                    } else if (dist == DistSqr2) {
                        PlayerMotor.Instance.transform.position = ConfederateFieldHospitals1[1].transform.position;
                    } else if (dist == DistSqr3) {
                        PlayerMotor.Instance.transform.position = ConfederateFieldHospitals1[2].transform.position;
                    }
                } else if (WarManager.Instance.ActiveSector == 2) {
                    PlayerMotor.Instance.transform.position = ConfederateFieldHospitals2[0].transform.position;
                } else if (WarManager.Instance.ActiveSector == 3) {
                    PlayerMotor.Instance.transform.position = ConfederateFieldHospitals3[0].transform.position;
                } else if (WarManager.Instance.ActiveSector == 4) {
                    PlayerMotor.Instance.transform.position = ConfederateFieldHospitals4[0].transform.position;
                } else if (WarManager.Instance.ActiveSector == 5) {
                    PlayerMotor.Instance.transform.position = ConfederateFieldHospitals5[0].transform.position;
                } else if (WarManager.Instance.ActiveSector == 6) {
                    DistSqr1 = 100000000;
                    DistSqr2 = 100000000;
                    DistSqr3 = 100000000;
                    if (ConfederateFieldHospitals6.Count >= 1) { DistSqr1 = Mathf.RoundToInt((ConfederateFieldHospitals6[0].transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude); }
                    if (ConfederateFieldHospitals6.Count >= 2) { DistSqr2 = Mathf.RoundToInt((ConfederateFieldHospitals6[1].transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude); }
                    if (ConfederateFieldHospitals6.Count >= 3) { DistSqr3 = Mathf.RoundToInt((ConfederateFieldHospitals6[2].transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude); }
                    int dist = Mathf.Min(DistSqr1, DistSqr2, DistSqr3);
                    if (dist == DistSqr1) {
                        PlayerMotor.Instance.transform.position = ConfederateFieldHospitals6[0].transform.position;
                    } else if (dist == DistSqr2) {
                        PlayerMotor.Instance.transform.position = ConfederateFieldHospitals6[1].transform.position;
                    } else if (dist == DistSqr3) {
                        PlayerMotor.Instance.transform.position = ConfederateFieldHospitals6[2].transform.position;
                    }
                } else if (WarManager.Instance.ActiveSector == 7) {
                    PlayerMotor.Instance.transform.position = ConfederateFieldHospitals7[0].transform.position;
                } else if (WarManager.Instance.ActiveSector == 8) {
                    DistSqr1 = 100000000;
                    DistSqr2 = 100000000;
                    DistSqr3 = 100000000;
                    if (ConfederateFieldHospitals8.Count >= 1) { DistSqr1 = Mathf.RoundToInt((ConfederateFieldHospitals8[0].transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude); }
                    if (ConfederateFieldHospitals8.Count >= 2) { DistSqr2 = Mathf.RoundToInt((ConfederateFieldHospitals8[1].transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude); }
                    if (ConfederateFieldHospitals8.Count >= 3) { DistSqr3 = Mathf.RoundToInt((ConfederateFieldHospitals8[2].transform.position - PlayerMotor.Instance.transform.position).sqrMagnitude); }
                    int dist = Mathf.Min(DistSqr1, DistSqr2, DistSqr3);
                    if (dist == DistSqr1) {
                        PlayerMotor.Instance.transform.position = ConfederateFieldHospitals8[0].transform.position;
                    } else if (dist == DistSqr2) {
                        PlayerMotor.Instance.transform.position = ConfederateFieldHospitals8[1].transform.position;
                    } else if (dist == DistSqr3) {
                        PlayerMotor.Instance.transform.position = ConfederateFieldHospitals8[2].transform.position;
                    }
                } else if (WarManager.Instance.ActiveSector == 9) {
                    PlayerMotor.Instance.transform.position = ConfederateFieldHospitals9[0].transform.position;
                } else if (WarManager.Instance.ActiveSector == 10) {
                    PlayerMotor.Instance.transform.position = ConfederateFieldHospitals10[0].transform.position;
                } else if (WarManager.Instance.ActiveSector == 11) {
                    PlayerMotor.Instance.transform.position = ConfederateFieldHospitals11[0].transform.position;
                } else if (WarManager.Instance.ActiveSector == 12) {
                    PlayerMotor.Instance.transform.position = ConfederateFieldHospitals12[0].transform.position;
                }
            }
            // The old cavalry horse is destroyed and its reference cleared before SpawnPlayerHorse
            // runs, so the previous horse is not left alongside the new one.
            if (HorseManager.Instance.CavalryHorse != null) {
                Destroy(HorseManager.Instance.CavalryHorse);
                HorseManager.Instance.CavalryHorse = null;
            }
            HorseManager.Instance.SpawnPlayerHorse();
        }
        // Saving runs for both revives and hospital respawns, after the teleport, so the player's
        // new position is already set when SaveGame runs.
        SaveManager.Instance.SaveGame();
        SaveManager.Instance.SaveToDisk();
        // The fade overlay is reset with FadeToBlack false and then shown. DisableFadeFromBlack,
        // four seconds later, flips the flag back, resets it again and hides it.
        GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack>().FadeToBlack = false;
        GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack>().Reset();
        GameMainUI.Instance.FadeToBlack.SetActive(true);
        GameMainUI.Instance.RedDmgSplatter.SetActive(false);
        // Both cases show the same headline at once; only the follow-up line three seconds later
        // differs.
        if (PlayerStats.Instance.PlayerRevive == false) {
            QuickTextUI.Instance.SetHeadlineText("You survived!");
            Invoke("DelayedHospitalText", 3f);
        } else {
            QuickTextUI.Instance.SetHeadlineText("You survived!");
            Invoke("DelayedReviveText", 3f);
        }
        Invoke("DisableFadeFromBlack", 4f);
        // Physics are restored for a living player. FreezeRotation replaces any other constraints,
        // drag values are set, and the body is stood upright.
        PlayerStats.Instance.PlayerIsDead = false;
        PlayerMotor.Instance.PlayerRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        PlayerMotor.Instance.PlayerRigidbody.angularDrag = 0.5f;
        PlayerMotor.Instance.PlayerRigidbody.drag = 1f;
        PlayerMotor.Instance.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        // Recovery starts at 60, and the four heals at 30, 60, 90 and 120 seconds raise it to 70,
        // 80, 90 and 100. Heal's limit stops it there.
        PlayerStats.Instance.Health = 60;
        PlayerStats.Instance.HealthRecovering = true;
        GameMainUI.Instance.HealthUpdate();
        Invoke("Heal", 30f);
        Invoke("Heal", 60f);
        Invoke("Heal", 90f);
        Invoke("Heal", 120f);
        // HealthRecovering is switched off at 120 seconds, the same moment the last heal is
        // scheduled.
        Invoke("HealthRecoveryOff", 120f);
    }

    /// <summary>
    /// Follow-up line for a hospital respawn, shown three seconds after the headline.
    /// </summary>
    private void DelayedHospitalText() {
        QuickTextUI.Instance.SetHeadlineText("...You're discharged from the fieldhospital.");
    }

    /// <summary>
    /// Follow-up line for a revive, on the same three-second schedule.
    /// </summary>
    private void DelayedReviveText() {
        QuickTextUI.Instance.SetHeadlineText("...You're patched up and given morphine by your men.");
    }

    /// <summary>
    /// Adds 10 only while Health is at most 90, so these heals never push it past 100. For example,
    /// 90 becomes 100, while 95 stays 95.
    /// </summary>
    private void Heal() {
        if(PlayerStats.Instance.Health <= 90) {
            PlayerStats.Instance.Health += 10;
            GameMainUI.Instance.HealthUpdate();
        }
    }

    /// <summary>
    /// Clears the flag set in MovePlayerToHospital when the 120-second recovery window ends.
    /// </summary>
    private void HealthRecoveryOff() {
        PlayerStats.Instance.HealthRecovering = false;
    }

    /// <summary>
    /// Undoes the setup done at respawn: flag back to true, reset, and overlay hidden.
    /// </summary>
    private void DisableFadeFromBlack() {
        GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack>().FadeToBlack = true;
        GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack>().Reset();
        GameMainUI.Instance.FadeToBlack.SetActive(false);
    }

    //-----------------------------

    private void Awake() {
        // The last instance to wake becomes the shared Instance. It must exist before any other
        // script calls PlayerSentToHospital through it.
        Instance = this;
    }

    private void Start () {
		
	}
}
