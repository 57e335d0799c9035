/*
 * Trigger handler for a strongpoint's detection zone that keeps FromStrongpointControl's lists of
 * nearby soldiers in step with who is inside. On entry, SoldierS objects go into
 * ConfederateSoldiersNear and SoldierN objects into UnionSoldiersNear, and their SoldierAI or
 * OfficerAI is pointed at this object's parent as the stronghold. The Player joins its own
 * faction's list, advances matching orders in OrdersManager and opens the fort or camp panel. Exit
 * undoes the same steps, and UpdateStrongpoint runs after each soldier list change and every
 * player entry or exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class StrongpointDetect : MonoBehaviour
{
    public StrongpointControl FromStrongpointControl;    

    void OnTriggerEnter(Collider target)
    {
        // The Contains test makes a repeated entry by the same object, such as from a second
        // collider on it, add nothing and skip UpdateStrongpoint.
        if (target.gameObject.tag == "SoldierS")
        {
            if (!FromStrongpointControl.ConfederateSoldiersNear.Contains(target.gameObject))
            {
                FromStrongpointControl.ConfederateSoldiersNear.Add(target.gameObject);
                FromStrongpointControl.UpdateStrongpoint();

                // The Officer flag chooses which AI component receives the stronghold; the stored
                // object is this trigger's parent, not necessarily the object holding
                // FromStrongpointControl.
                if (target.GetComponent<SoldierMotor>().Officer == false)
                {
                    target.GetComponent<SoldierAI>().StrongholdNear = true;
                    target.GetComponent<SoldierAI>().Stronghold = this.transform.parent.gameObject;
                }
                else
                {
                    target.GetComponent<OfficerAI>().StrongholdNear = true;
                    target.GetComponent<OfficerAI>().Stronghold = this.transform.parent.gameObject;
                }
            }
        }
        else if (target.gameObject.tag == "SoldierN")
        {
            // Same steps as the SoldierS branch, using the Union list.
            if (!FromStrongpointControl.UnionSoldiersNear.Contains(target.gameObject))
            {
                FromStrongpointControl.UnionSoldiersNear.Add(target.gameObject);
                FromStrongpointControl.UpdateStrongpoint();

                if (target.GetComponent<SoldierMotor>().Officer == false)
                {
                    target.GetComponent<SoldierAI>().StrongholdNear = true;
                    target.GetComponent<SoldierAI>().Stronghold = this.transform.parent.gameObject;
                }
                else
                {
                    target.GetComponent<OfficerAI>().StrongholdNear = true;
                    target.GetComponent<OfficerAI>().Stronghold = this.transform.parent.gameObject;
                }
            }
        }
        else if (target.gameObject.tag == "Player")
        {
            // The player is counted in its own faction's list, so totals read from these lists
            // include it; PlayerNear is set only on a first entry.
            if (!GameManager.Instance.UnionFaction)
            {
                if (!FromStrongpointControl.ConfederateSoldiersNear.Contains(target.gameObject))
                {
                    FromStrongpointControl.ConfederateSoldiersNear.Add(target.gameObject);
                    FromStrongpointControl.PlayerNear = true;
                }
            }
            else
            {
                if (!FromStrongpointControl.UnionSoldiersNear.Contains(target.gameObject))
                {
                    FromStrongpointControl.UnionSoldiersNear.Add(target.gameObject);
                    FromStrongpointControl.PlayerNear = true;
                }
            }

            // OrderType 2 flags arrival only when the marked stronghold is this trigger's parent.
            if (OrdersManager.Instance.OrderType == 2)
            {
                if (OrdersManager.Instance.OrderMarkedStronghold == this.transform.parent.gameObject)
                {
                    OrdersManager.Instance.AtDefendStronghold = true;
                }
            }

            // Types 3 and 4 compare TransferStronghold with FromStrongpointControl's own object
            // instead, and finish the transfer with the same-sector or new-sector completion call.
            if (OrdersManager.Instance.OrderType == 3)
            {
                if (FromStrongpointControl.gameObject == OrdersManager.Instance.TransferStronghold)
                {
                    OrdersManager.Instance.TransferOrderSameSectorComplete();
                }
            }
            else if (OrdersManager.Instance.OrderType == 4)
            {
                if (FromStrongpointControl.gameObject == OrdersManager.Instance.TransferStronghold)
                {
                    OrdersManager.Instance.TransferOrderNewSectorComplete();
                }
            }

            // CampType false treats the strongpoint as a fort. The panel opens only if neither
            // FortUI nor FormationUI is already showing, but ActiveStronghold is updated either
            // way.
            if (FromStrongpointControl.CampType == false)
            {
                StrongholdManager.Instance.ActiveStronghold = this.transform.parent.gameObject;
                if (GameMainUI.Instance.FortUI.activeSelf == false && GameMainUI.Instance.FormationUI.activeSelf == false)
                {
                    GameMainUI.Instance.FortUI.SetActive(true);

                    // SetArmyTargetButton shows for Faction 1 when the player is Union and for
                    // Faction 2 when not; any other pairing, and any other Faction value, hides
                    // it.
                    if (FromStrongpointControl.Faction == 1 && GameManager.Instance.UnionFaction == true)
                    {
                        GameMainUI.Instance.SetArmyTargetButton.SetActive(true);
                    }
                    else if (FromStrongpointControl.Faction == 2 && GameManager.Instance.UnionFaction == false)
                    {
                        GameMainUI.Instance.SetArmyTargetButton.SetActive(true);

                    }
                    else
                    {
                        GameMainUI.Instance.SetArmyTargetButton.SetActive(false);
                    }
                }
            }
            else
            {
                // ActiveCamp must be set before CampUI is enabled, because CampUI.OnEnable reads
                // ActiveCamp to fill in the camp name.
                CampManager.Instance.ActiveCamp = this.transform.parent.gameObject;
                if (GameMainUI.Instance.CampUI.activeSelf == false && GameMainUI.Instance.FormationUI.activeSelf == false)
                {
                    GameMainUI.Instance.CampUI.SetActive(true);
                }
            }

            // Runs after all the order and panel steps, and runs even if the player was already
            // listed.
            FromStrongpointControl.UpdateStrongpoint();
        }
    }

    /// <summary>
    /// Soldiers whose SoldierCTRL.Disabled is true stay in the lists and keep their stronghold link
    /// when they leave.
    /// </summary>
    void OnTriggerExit(Collider target)
    {
        if (target.gameObject.tag == "SoldierS")
        {
            if (target.gameObject.GetComponent<SoldierCTRL>().Disabled == false)
            {
                if (FromStrongpointControl.ConfederateSoldiersNear.Contains(target.gameObject))
                {
                    FromStrongpointControl.ConfederateSoldiersNear.Remove(target.gameObject);
                    FromStrongpointControl.UpdateStrongpoint();

                    if (target.GetComponent<SoldierMotor>().Officer == false)
                    {
                        target.GetComponent<SoldierAI>().StrongholdNear = false;
                        target.GetComponent<SoldierAI>().Stronghold = null;
                    }
                    else
                    {
                        target.GetComponent<OfficerAI>().StrongholdNear = false;
                        target.GetComponent<OfficerAI>().Stronghold = null;
                    }
                }
            }
        }
        else if (target.gameObject.tag == "SoldierN")
        {
            if (target.gameObject.GetComponent<SoldierCTRL>().Disabled == false)
            {

                if (FromStrongpointControl.UnionSoldiersNear.Contains(target.gameObject))
                {
                    FromStrongpointControl.UnionSoldiersNear.Remove(target.gameObject);
                    FromStrongpointControl.UpdateStrongpoint();

                    if (target.GetComponent<SoldierMotor>().Officer == false)
                    {
                        target.GetComponent<SoldierAI>().StrongholdNear = false;
                        target.GetComponent<SoldierAI>().Stronghold = null;
                    }
                    else
                    {
                        target.GetComponent<OfficerAI>().StrongholdNear = false;
                        target.GetComponent<OfficerAI>().Stronghold = null;
                    }
                }
            }
        }

        if (target.gameObject.tag == "Player")
        {
            if (!GameManager.Instance.UnionFaction)
            {
                if (FromStrongpointControl.ConfederateSoldiersNear.Contains(target.gameObject))
                {
                    FromStrongpointControl.ConfederateSoldiersNear.Remove(target.gameObject);
                }
                // PlayerNear is cleared even when the player was not in the list.
                FromStrongpointControl.PlayerNear = false;
            }
            else
            {
                if (FromStrongpointControl.UnionSoldiersNear.Contains(target.gameObject))
                {
                    FromStrongpointControl.UnionSoldiersNear.Remove(target.gameObject);
                }
                FromStrongpointControl.PlayerNear = false;
            }

            // Clears AtDefendStronghold whenever the marked stronghold is this parent, whatever
            // the OrderType; entry sets it only for type 2.
            if (OrdersManager.Instance.OrderMarkedStronghold == this.transform.parent.gameObject)
            {
                OrdersManager.Instance.AtDefendStronghold = false;
            }

            // Exit closes only the panel matching this strongpoint's type, and only if it is open;
            // ActiveStronghold and ActiveCamp keep pointing here.
            if (FromStrongpointControl.CampType == false)
            {
                if (GameMainUI.Instance.FortUI.activeSelf == true)
                {
                    GameMainUI.Instance.FortUI.SetActive(false);
                }
            }
            else
            {
                if (GameMainUI.Instance.CampUI.activeSelf == true)
                {
                    GameMainUI.Instance.CampUI.SetActive(false);
                }
            }

            FromStrongpointControl.UpdateStrongpoint();
        }
    }

    // Use this for initialization
    void Start()
    {

    }
}
