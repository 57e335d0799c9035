/*
 * Drives the dock menus by enabling each ship build button only when stock covers its cost.
 * Building charges the cost and asks a faction navy manager to spawn the ship, and other buttons
 * top up the player's ironclad. GameManager.UnionFaction picks the branch in each build method,
 * choosing between ConfederacyNavyManager and UnionNavyManager and between the CSA and Union
 * button sets. Resource totals live in ResManager and are read and changed here directly.
 * BuildShips refreshes button states before showing the player's set; BuildBackButton hides both
 * sets and returns to the main dock buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class DockUI : MonoBehaviour
{
    public static DockUI Instance;

    public GameObject DockMainUI;

    public GameObject DockMainMenuUI;
    public GameObject DockMainButtons;
    public GameObject RepairResupplyMenuUI;
    public GameObject BuildShipButtonsCSA;
    public GameObject BuildShipButtonsUnion;

    /// <summary>
    /// Four build buttons per faction, each tied in UpdateDockBuildUI to one ship's iron and wood
    /// cost.
    /// </summary>
    public Button BuildIroncladButtonCSA;
    public Button BuildSteamerGunboatButtonCSA;
    public Button BuildSteamerButtonCSA;
    public Button BuildMortarBargeButtonCSA;

    public Button BuildIroncladButtonUnion;
    public Button BuildSteamerGunboatButtonUnion;
    public Button BuildSteamerButtonUnion;
    public Button BuildMortarBargeButtonUnion;

    /// <summary>
    /// A button is interactable only when iron and wood both reach its cost. With 50 iron and 80
    /// wood against a cost of 40 iron and 100 wood, the button is disabled because wood falls
    /// short. Only the player's faction's four buttons are touched; the other set keeps its last
    /// state.
    /// </summary>
    public void UpdateDockBuildUI()
    {
        // False selects Confederate costs from ConfederacyNavyManager and the CSA buttons; true
        // selects UnionNavyManager and the Union buttons.
        if (GameManager.Instance.UnionFaction == false)
        {
            if (ResManager.Instance.Iron >= ConfederacyNavyManager.Instance.IroncladCostIron 
                && ResManager.Instance.Wood >= ConfederacyNavyManager.Instance.IroncladCostWood)
            {
                BuildIroncladButtonCSA.interactable = true;
            }
            else
            {
                BuildIroncladButtonCSA.interactable = false;
            }

            if (ResManager.Instance.Iron >= ConfederacyNavyManager.Instance.SteamerGunboatCostIron
                && ResManager.Instance.Wood >= ConfederacyNavyManager.Instance.SteamerGunboatCostWood)
            {
                BuildSteamerGunboatButtonCSA.interactable = true;
            }
            else
            {
                BuildSteamerGunboatButtonCSA.interactable = false;
            }

            if (ResManager.Instance.Iron >= ConfederacyNavyManager.Instance.SteamerCostIron
                && ResManager.Instance.Wood >= ConfederacyNavyManager.Instance.SteamerCostWood)
            {
                BuildSteamerButtonCSA.interactable = true;
            }
            else
            {
                BuildSteamerButtonCSA.interactable = false;
            }

            if (ResManager.Instance.Iron >= ConfederacyNavyManager.Instance.MortarBargeCostIron
                && ResManager.Instance.Wood >= ConfederacyNavyManager.Instance.MortarBargeCostWood)
            {
                BuildMortarBargeButtonCSA.interactable = true;
            }
            else
            {
                BuildMortarBargeButtonCSA.interactable = false;
            }
        }
        else
        {
            if (ResManager.Instance.Iron >= UnionNavyManager.Instance.IroncladCostIron
                && ResManager.Instance.Wood >= UnionNavyManager.Instance.IroncladCostWood)
            {
                BuildIroncladButtonUnion.interactable = true;
            }
            else
            {
                BuildIroncladButtonUnion.interactable = false;
            }

            if (ResManager.Instance.Iron >= UnionNavyManager.Instance.SteamerGunboatCostIron
                && ResManager.Instance.Wood >= UnionNavyManager.Instance.SteamerGunboatCostWood)
            {
                BuildSteamerGunboatButtonUnion.interactable = true;
            }
            else
            {
                BuildSteamerGunboatButtonUnion.interactable = false;
            }

            if (ResManager.Instance.Iron >= UnionNavyManager.Instance.SteamerCostIron
                && ResManager.Instance.Wood >= UnionNavyManager.Instance.SteamerCostWood)
            {
                BuildSteamerButtonUnion.interactable = true;
            }
            else
            {
                BuildSteamerButtonUnion.interactable = false;
            }

            if (ResManager.Instance.Iron >= UnionNavyManager.Instance.MortarBargeCostIron
                && ResManager.Instance.Wood >= UnionNavyManager.Instance.MortarBargeCostWood)
            {
                BuildMortarBargeButtonUnion.interactable = true;
            }
            else
            {
                BuildMortarBargeButtonUnion.interactable = false;
            }
        }
    }


    /// <summary>
    /// Shows the repair and resupply panel; RepairResupplyBackButton hides it again.
    /// </summary>
    public void ResupplyAndRepair()
    {
        RepairResupplyMenuUI.SetActive(true);
    }

    public void DockShip()
    {

    }

    /// <summary>
    /// Writes HP 100 first and then calls UpdateHP, so the update sees the repaired value.
    /// </summary>
    public void RepairShip()
    {
        IroncladManager.Instance.PlayersIronclad.GetComponent<IroncladControl>().HP = 100;
        IroncladManager.Instance.PlayersIronclad.GetComponent<IroncladControl>().UpdateHP();

    }

    /// <summary>
    /// All or nothing: the whole shortfall below 100 must be in stock. With 35 coal aboard the ship
    /// needs 65. A stock of 50 returns with no change, while a stock of 80 fills the ship to 100
    /// and leaves 15.
    /// </summary>
    public void ResupplyCoal()
    {
        float CoalToSupply = 100f - IroncladManager.Instance.PlayersIronclad.GetComponent<IroncladControl>().Coal;
        if (ResManager.Instance.Coal < CoalToSupply)
        {
            return;
        }

        // Coal is set to 100 rather than added to, and the stock loses exactly the computed
        // shortfall, so ship and store change by the same amount.
        IroncladManager.Instance.PlayersIronclad.GetComponent<IroncladControl>().Coal = 100; //Top up
        ResManager.Instance.Coal -= CoalToSupply; //Deduct from total
    }

    /// <summary>
    /// Adds the gap between MaxCannonShells and CannonShells, which leaves CannonShells equal to
    /// MaxCannonShells; for example, 4 of 20 adds 16.
    /// </summary>
    public void ResupplyCannonShells()
    {
        int CannonShellsToSupply = IroncladManager.Instance.PlayersIronclad.GetComponent<IroncladControl>().MaxCannonShells - IroncladManager.Instance.PlayersIronclad.GetComponent<IroncladControl>().CannonShells;

        IroncladManager.Instance.PlayersIronclad.GetComponent<IroncladControl>().CannonShells += CannonShellsToSupply; //Top up
    }

    public void ResupplyMines()
    {
        // The mines top up to the count the ship set out with.
        IroncladManager.Instance.PlayersIronclad.GetComponent<IroncladControl>().Mines = IroncladManager.Instance.PlayersIronclad.GetComponent<IroncladControl>().MaxMines;
    }

    public void RepairResupplyBackButton()
    {
        // Hides only the repair panel; the dock menus are left as they were.
        RepairResupplyMenuUI.SetActive(false);
    }

    /// <summary>
    /// UpdateDockBuildUI runs before the buttons are shown, so they open with states matching the
    /// current stock.
    /// </summary>
    public void BuildShips()
    {
        DockMainButtons.SetActive(false);

        UpdateDockBuildUI();

        if (GameManager.Instance.UnionFaction == false)
        {
            BuildShipButtonsCSA.SetActive(true);
            BuildShipButtonsUnion.SetActive(false);
        }
        else
        {
            BuildShipButtonsUnion.SetActive(true);
            BuildShipButtonsCSA.SetActive(false);
        }
    }

    /// <summary>
    /// Each build method takes both costs from ResManager and then calls the chosen navy manager's
    /// spawn. The check that enables the button is in UpdateDockBuildUI, which reads the same cost
    /// fields.
    /// </summary>
    public void BuildIronclad()
    {
        if (GameManager.Instance.UnionFaction == false)
        {
            ResManager.Instance.Iron -= ConfederacyNavyManager.Instance.IroncladCostIron;
            ResManager.Instance.Wood -= ConfederacyNavyManager.Instance.IroncladCostWood;
            ConfederacyNavyManager.Instance.SpawnIroncladAtDock();
        }
        else
        {
            ResManager.Instance.Iron -= UnionNavyManager.Instance.IroncladCostIron;
            ResManager.Instance.Wood -= UnionNavyManager.Instance.IroncladCostWood;
            UnionNavyManager.Instance.SpawnIroncladAtDock();
        }
    }

    /// <summary>
    /// Same steps as BuildIronclad, with the steamer gunboat costs and spawn.
    /// </summary>
    public void BuildSteamerGunboat()
    {
        if (GameManager.Instance.UnionFaction == false)
        {
            ResManager.Instance.Iron -= ConfederacyNavyManager.Instance.SteamerGunboatCostIron;
            ResManager.Instance.Wood -= ConfederacyNavyManager.Instance.SteamerGunboatCostWood;
            ConfederacyNavyManager.Instance.SpawnSteamerGunboatAtDock();
        }
        else
        {
            ResManager.Instance.Iron -= UnionNavyManager.Instance.SteamerGunboatCostIron;
            ResManager.Instance.Wood -= UnionNavyManager.Instance.SteamerGunboatCostWood;
            UnionNavyManager.Instance.SpawnSteamerGunboatAtDock();
        }
    }

    /// <summary>
    /// Same steps for the plain steamer.
    /// </summary>
    public void BuildSteamer()
    {
        if (GameManager.Instance.UnionFaction == false)
        {
            ResManager.Instance.Iron -= ConfederacyNavyManager.Instance.SteamerCostIron;
            ResManager.Instance.Wood -= ConfederacyNavyManager.Instance.SteamerCostWood;
            ConfederacyNavyManager.Instance.SpawnSteamerAtDock();
        }
        else
        {
            ResManager.Instance.Iron -= UnionNavyManager.Instance.SteamerCostIron;
            ResManager.Instance.Wood -= UnionNavyManager.Instance.SteamerCostWood;
            UnionNavyManager.Instance.SpawnSteamerAtDock();
        }
    }

    /// <summary>
    /// Same steps for the mortar barge.
    /// </summary>
    public void BuildMortarBarge()
    {
        if (GameManager.Instance.UnionFaction == false)
        {
            ResManager.Instance.Iron -= ConfederacyNavyManager.Instance.MortarBargeCostIron;
            ResManager.Instance.Wood -= ConfederacyNavyManager.Instance.MortarBargeCostWood;
            ConfederacyNavyManager.Instance.SpawnMortarBargeAtDock();
        }
        else
        {
            ResManager.Instance.Iron -= UnionNavyManager.Instance.MortarBargeCostIron;
            ResManager.Instance.Wood -= UnionNavyManager.Instance.MortarBargeCostWood;
            UnionNavyManager.Instance.SpawnMortarBargeAtDock();
        }
    }

    /// <summary>
    /// Hides both faction button sets rather than just the shown one, then brings back the main
    /// dock buttons.
    /// </summary>
    public void BuildBackButton()
    {
        BuildShipButtonsCSA.SetActive(false);
        BuildShipButtonsUnion.SetActive(false);
        DockMainButtons.SetActive(true);
    }

    /// <summary>
    /// Publishes this component through the static Instance for other scripts.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

    }
}
