/*
 * Reacts to ships entering and leaving this ship's trigger volume. On an AI-sailed ship, each live
 * enemy Ironclad, Steamer or MortarBarge that enters is added once to
 * RefIroncladAI.EnemyShipsNear, and target selection is rerun. On the player's ship, friendly live
 * Ironclads that are not coal barges, and friendly live Steamers, are added once to
 * IroncladManager.ShipsNear and the flagship command panel is shown. Only the player's list is
 * pruned on exit, and the panel hides once no ship is near or following.
 */
using UnityEngine;

public class IroncladDetect : MonoBehaviour {
    public IroncladControl RefIroncladControl;
    public IroncladAI RefIroncladAI;
    /// <summary>
    /// Overwritten on every entry that carries IroncladControl, so it holds the last ship examined
    /// rather than a chosen target.
    /// </summary>
    public IroncladControl TargetIroncladControl;

    /// <summary>
    /// A collider whose own GameObject lacks IroncladControl is ignored even when its tag matches.
    /// </summary>
    void OnTriggerEnter(Collider target) {
        
        if (!RefIroncladControl.PlayerSailing) {
            
            if (target.tag == "Ironclad") {

                if (target.GetComponent<IroncladControl>() != null) {

                    TargetIroncladControl = target.GetComponent<IroncladControl>();

                    // The Contains check keeps duplicates out when the same ship's collider enters
                    // again, and TargetSelection runs only when a ship is actually added.
                    if (RefIroncladControl.Faction != TargetIroncladControl.Faction &&
                        TargetIroncladControl.Destroyed == false &&
                        RefIroncladAI.EnemyShipsNear.Contains(target.gameObject) == false) {

                        RefIroncladAI.EnemyShipsNear.Add(target.gameObject);
                        RefIroncladAI.TargetSelection();

                    }

                }

            } else if (target.tag == "Steamer") {

                if (target.GetComponent<IroncladControl>() != null) {

                    TargetIroncladControl = target.GetComponent<IroncladControl>();

                    if (RefIroncladControl.Faction != TargetIroncladControl.Faction &&
                        TargetIroncladControl.Destroyed == false &&
                        RefIroncladAI.EnemyShipsNear.Contains(target.gameObject) == false) {
                        RefIroncladAI.EnemyShipsNear.Add(target.gameObject);
                        RefIroncladAI.TargetSelection();
                    }

                }

            } else if (target.tag == "MortarBarge") {

                if (target.GetComponent<IroncladControl>() != null) {


                    TargetIroncladControl = target.GetComponent<IroncladControl>();

                    if (RefIroncladControl.Faction != TargetIroncladControl.Faction &&
                        TargetIroncladControl.Destroyed == false &&
                        RefIroncladAI.EnemyShipsNear.Contains(target.gameObject) == false) {
                        RefIroncladAI.EnemyShipsNear.Add(target.gameObject);
                        RefIroncladAI.TargetSelection();

                    }
                }

            }
        }
            
        else if (RefIroncladControl.PlayerSailing) {
            
            if (target.tag == "Ironclad") {

                if (target.GetComponent<IroncladControl>() != null) {

                    TargetIroncladControl = target.GetComponent<IroncladControl>();

                    if (RefIroncladControl.Faction == TargetIroncladControl.Faction &&
                        TargetIroncladControl.Destroyed == false &&
                        TargetIroncladControl.CoalBarge==false) {

                        // The panel is shown even when the ship is already listed; only the list
                        // add is guarded.
                        ShipUI.Instance.FlagshipCommandUI.SetActive(true);
                        if (IroncladManager.Instance.ShipsNear.Contains(target.gameObject) == false) {
                            IroncladManager.Instance.ShipsNear.Add(target.gameObject);
                        }

                    }

                }

            } else if (target.tag == "Steamer") {
            
                if (target.GetComponent<IroncladControl>() != null) {

                    TargetIroncladControl = target.GetComponent<IroncladControl>();

                    if (RefIroncladControl.Faction == TargetIroncladControl.Faction &&
                        TargetIroncladControl.Destroyed == false) {

                        ShipUI.Instance.FlagshipCommandUI.SetActive(true);
                        if (IroncladManager.Instance.ShipsNear.Contains(target.gameObject) == false) {
                            IroncladManager.Instance.ShipsNear.Add(target.gameObject);
                        }
                    }
                }
            }
        } 
    }

    /// <summary>
    /// Exit handling exists only for the player's ship; the AI's EnemyShipsNear is not pruned here.
    /// Destroyed ships are removed like live ones, since only Faction and list membership are
    /// tested.
    /// </summary>
    void OnTriggerExit(Collider target) {

        if (RefIroncladControl.PlayerSailing) {
            if (target.tag == "Ironclad") {
            
                if (target.GetComponent<IroncladControl>() != null 
                    && RefIroncladControl.Faction == target.GetComponent<IroncladControl>().Faction 
                    && IroncladManager.Instance.ShipsNear.Contains(target.gameObject)==true) {

                    IroncladManager.Instance.ShipsNear.Remove(target.gameObject);

                    // The counts are checked after the removal, so the last friendly ship to leave
                    // hides the panel unless ships are still following.
                    if (IroncladManager.Instance.ShipsNear.Count <= 0 && IroncladManager.Instance.ShipsFollowing.Count <= 0) {
                        ShipUI.Instance.FlagshipCommandUI.SetActive(false);
                    }
                }

            } else if (target.tag == "Steamer") {

                if (target.GetComponent<IroncladControl>() != null 
                    && RefIroncladControl.Faction == target.GetComponent<IroncladControl>().Faction 
                    && IroncladManager.Instance.ShipsNear.Contains(target.gameObject)==true) {
                    IroncladManager.Instance.ShipsNear.Remove(target.gameObject);

                    if (IroncladManager.Instance.ShipsNear.Count <= 0 && IroncladManager.Instance.ShipsFollowing.Count <= 0) {
                        ShipUI.Instance.FlagshipCommandUI.SetActive(false);
                    }
                }
            }
        }
    }

    void Start() {
    }
}
