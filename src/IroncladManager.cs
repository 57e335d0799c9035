/*
 * Tracks the player's ironclad, the ship under control, and two shared lists of nearby and
 * following ships, and it issues fleet orders. Follow, stay and charge change each listed ship's
 * IroncladMotor and sound a horn, while the mine methods drop a faction's torpedo mine behind the
 * active ship. HospitalManager clears the lists and the active ship when the player respawns.
 */
using System.Collections.Generic;
using UnityEngine;

public class IroncladManager : MonoBehaviour {

    public static IroncladManager Instance;

    public GameObject PlayersIronclad;
    public GameObject ActiveIronclad;
    public IroncladControl ActiveIroncladControl;
    public GameObject ActiveBarge;

    public bool PlayerOnShip;

    /// <summary>
    /// ShipsNear holds the candidates for orders. ShipsFollow adds them to ShipsFollowing, which
    /// ShipsStay empties and ShipsCharge acts on.
    /// </summary>
    public List<GameObject> ShipsNear = new List<GameObject>();
    public List<GameObject> ShipsFollowing = new List<GameObject>();

    public IroncladMotor RefIroncladMotor;

    /// <summary>
    /// Each field holds only the most recently dropped mine of its side; every drop overwrites it.
    /// </summary>
    private GameObject MineCSA;
    private GameObject MineUnion;

    //----------------------

    public void TorpedoMineCSA() {
        // Spawns the mine behind the ship, at 0.6 of the capsule height along its backward
        // direction; a height of 20 puts it 12 units back. ActiveIronclad must be set and carry a
        // CapsuleCollider.
        MineCSA = Instantiate(BuildManager.Instance.TorpedoMineCSA, ActiveIronclad.transform.position - (ActiveIronclad.transform.forward * ActiveIronclad.GetComponent<CapsuleCollider>().height * 0.6f), Quaternion.Euler(0f, 0f, 0f));
    }

    public void TorpedoMineUnion() {
        MineUnion = Instantiate(BuildManager.Instance.TorpedoMineUnion, ActiveIronclad.transform.position - (ActiveIronclad.transform.forward * ActiveIronclad.GetComponent<CapsuleCollider>().height * 0.6f), Quaternion.Euler(0f, 0f, 0f));
    }

    public void ShipsFollow() {
        // Null entries and ships without an IroncladMotor are skipped. Ships already following
        // only replay their sound, so repeated calls add no duplicates.
        for (int i = 0; i <= ShipsNear.Count - 1; i++) {
            if (ShipsNear[i] != null) {
                if (ShipsNear[i].GetComponent<IroncladMotor>() != null) {
                    RefIroncladMotor = ShipsNear[i].GetComponent<IroncladMotor>();
                    if (!ShipsFollowing.Contains(ShipsNear[i])) {
                        RefIroncladMotor.Opmode = 1;
                        RefIroncladMotor.UpdateDisplayText();
                        RefIroncladMotor.FlagShip = PlayersIronclad;
                        ShipsFollowing.Add(ShipsNear[i]);
                        RefIroncladMotor.SailingToWaypoint = false;
                        if (RefIroncladMotor.MainAudioSource != null) {
                            RefIroncladMotor.FollowFlagshipSound();
                        }
                    } else {
                        if (RefIroncladMotor.MainAudioSource != null) {
                            RefIroncladMotor.FollowFlagshipSound();
                        }
                    }
                }
            }
        }
        // One horn per call, even when no ship responded.
        SoundSources2D.Instance.PlaySound(SoundClips.Instance.HornShortSingle, Random.Range(0.7f, 0.8f), Random.Range(0.9f, 1f));
    }

    public void ShipsStay() {
        // Ships are removed inside the loop, so i steps back to revisit the index the next ship
        // has shifted into. Null entries and ships without a motor stay in the list.
        for (int i = 0; i <= ShipsFollowing.Count - 1; i++) {
            if (ShipsFollowing[i] != null) {
                if (ShipsFollowing[i].GetComponent<IroncladMotor>() != null) {
                    RefIroncladMotor = ShipsFollowing[i].GetComponent<IroncladMotor>();
                    RefIroncladMotor.Opmode = 0;
                    RefIroncladMotor.ShipChargeForward = false;
                    RefIroncladMotor.UpdateDisplayText();
                    ShipsFollowing.Remove(ShipsFollowing[i]);
                    i--;
                }
            }
        }
        SoundSources2D.Instance.PlaySound(SoundClips.Instance.HornShortDouble, Random.Range(0.7f, 0.8f), Random.Range(0.9f, 1f));
    }

    public void ShipsCharge() {
        // Only ships already following charge. The horn plays once per ship with a motor, so an
        // empty list plays no horn and three ships play it three times.
        for (int i = 0; i <= ShipsFollowing.Count - 1; i++) {
            if (ShipsFollowing[i] != null) {
                if (ShipsFollowing[i].GetComponent<IroncladMotor>() != null) {
                    RefIroncladMotor = ShipsFollowing[i].GetComponent<IroncladMotor>();
                    if (ShipsFollowing.Contains(ShipsFollowing[i])) {
                        RefIroncladMotor.Opmode = 1;
                        RefIroncladMotor.ShipChargeForward = true;
                        RefIroncladMotor.SetChargePosition();
                        if (RefIroncladMotor.MainAudioSource != null) {
                            RefIroncladMotor.FollowFlagshipSound();
                        }
                    }
                    SoundSources2D.Instance.PlaySound(SoundClips.Instance.HornLong, Random.Range(0.7f, 0.8f), Random.Range(0.9f, 1f));
                }
            }
        }
    }

    //------------------------

    private void Awake() {
        Instance = this;
    }

    private void Start () {
		
	}
}
