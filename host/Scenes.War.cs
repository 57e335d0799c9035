// The war's part of a sector's battlefield: sector volumes, forts in the StrongholdManager lists, the
// war's tallies, the balance of the sector and its screens, orders, reports and the map.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The campaign's sectors that each scene's build index holds (GameManager's ActiveSceneNr read backwards).</summary>
    public static readonly Dictionary<int, int[]> SectorsOfScene = new Dictionary<int, int[]>
    {
        { 1, new[] { 7 } }, { 2, new[] { 8 } }, { 3, new[] { 10 } }, { 4, new[] { 9 } },
        { 5, new[] { 11 } }, { 6, new[] { 3, 4, 5 } }, { 7, new[] { 1, 2, 6 } }, { 8, new[] { 12 } },
    };

    /// <summary>How far apart the sectors of one scene lie, and how wide a sector's volume is.</summary>
    public const float SectorSpacing = 10000f, SectorSize = 8000f;

    static readonly string[] FortNames = { "Fort Hill", "Stockade Redan", "Railroad Redoubt", "Square Fort", "Fort Garrott", "Fort Pemberton" };

    static partial void BuildWarParts(int buildIndex)
    {
        var war = Engine.Objects.Select(o => o.GetComponent<WarManager>()).First(w => w != null);
        if (war.ConfederateSectorForces.Count == 0)
            for (int i = 0; i < 12; i++)
            {
                war.ConfederateSectorForces.Add(0); war.UnionSectorForces.Add(0);
                war.ConfederateSectorDeaths.Add(0); war.UnionSectorDeaths.Add(0);
                war.ConfederateSectorSpawns.Add(0); war.UnionSectorSpawns.Add(0);
                war.ConfederateSectorDeathsInf.Add(0); war.ConfederateSectorDeathsCav.Add(0); war.ConfederateSectorDeathsArt.Add(0);
                war.UnionSectorDeathsInf.Add(0); war.UnionSectorDeathsCav.Add(0); war.UnionSectorDeathsArt.Add(0);
            }

        // The sector the campaign starts in lies around the player's start marker, the scene's other sectors beside it.
        int[] sectors = SectorsOfScene[buildIndex];
        var game = Engine.Objects.Select(o => o.GetComponent<GameManager>()).FirstOrDefault(g => g != null);
        var start = Engine.Objects.Select(o => o.GetComponent<StartManager>()).First(s => s != null);
        int first = game != null && sectors.Contains(game.StartSector) ? game.StartSector : sectors[0];
        var markers = game != null && game.UnionFaction ? start.UnionSectorStartLocations : start.ConfederateSectorStartLocations;
        Vector3 origin = first < markers.Count ? markers[first].transform.position : Vector3.zero;
        var strongholds = Engine.Objects.Select(o => o.GetComponent<StrongholdManager>()).First(s => s != null);
        var camps = Engine.Objects.Select(o => o.GetComponent<CampManager>()).First(c => c != null);
        GameObject shot = Engine.Objects.Select(o => o.GetComponent<CannonControl>()).First(c => c != null).CannonShotPrefab;
        int n = 0;
        foreach (int sector in sectors.OrderBy(s => s == first ? 0 : 1))
        {
            Vector3 centre = origin + new Vector3(SectorSpacing * n++, 0, 0);
            var volume = new GameObject("Sector" + sector + "Volume") { tag = "Sector", layer = 2 };
            volume.transform.position = centre;
            var box = volume.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(SectorSize, 2000, SectorSize);
            volume.AddComponent<SectorControl>().SectorNr = sector;
            // Two forts a side, the Confederate ones west of the start, the Union ones east.
            for (int i = 0; i < 4; i++)
            {
                int faction = i < 2 ? 1 : 2;
                var fort = Fort(FortNames[(sector + i) % FortNames.Length] + " " + sector, sector, faction, centre + new Vector3(faction == 1 ? -300 : 300, 0, i % 2 == 0 ? -150 : 150));
                // The Confederates hold a plantation and a sawmill, the Union a plantation and a supply base.
                var works = fort.GetComponent<StrongpointControl>();
                works.PlantationStronghold = i % 2 == 0;
                works.SawMillStronghold = i == 1;
                works.SupplyBaseStronghold = i == 3;
                works.ProductionFactor = 1 + i * 0.5f;
                ListOf(strongholds, faction, sector).Add(fort);
            }
            // Each side's land around its forts; behind them its camp, where its recruits gather (CampManager lists
            // sectors 1 to 5), and its cavalry camp; a field gun at its second fort, uncrewed.
            for (int faction = 1; faction <= 2; faction++)
            {
                float side = faction == 1 ? -1 : 1;
                string army = faction == 1 ? "CSA" : "USA";
                var land = new GameObject(army + "Ground" + sector) { tag = "Terrain" }.AddComponent<Terrain>();
                land.transform.position = centre + new Vector3(faction == 1 ? -430 : 110, 0, -260);
                land.terrainData.size = new Vector3(320, 10, 520);
                GameObject camp = Fort(army + " Camp " + sector, sector, faction, centre + new Vector3(side * 360, 0, 0));
                GameObject cavalryCamp = Fort(army + " Cavalry Camp " + sector, sector, faction, centre + new Vector3(side * 360, 0, 60));
                camp.GetComponent<StrongpointControl>().CampType = cavalryCamp.GetComponent<StrongpointControl>().CampType = true;
                cavalryCamp.GetComponent<StrongpointControl>().CavalryCamp = true;
                if (sector <= 5) ((List<GameObject>)typeof(CampManager).GetField((faction == 1 ? "Confederate" : "Union") + "CampsSector" + sector).GetValue(camps)).AddRange(new[] { camp, cavalryCamp });
                Transform second = ListOf(strongholds, faction, sector)[1].transform;
                FieldGun(army + " Fort Gun " + sector, second.position + new Vector3(-side * 30, 0, 0), shot).GetComponent<CannonControl>().Faction = faction;
            }
        }

        // The fort's reinforcements come from SoldierManager's prefabs: the troops' infantryman where the troops' part left none.
        var soldiers = Engine.Objects.Select(o => o.GetComponent<SoldierManager>()).First(s => s != null);
        GameObject bullet = soldiers.ConfederateSoldierPrefab.GetComponent<SoldierAI>().MusketProjectilePrefab;
        foreach (var field in typeof(SoldierManager).GetFields().Where(f => f.FieldType == typeof(GameObject) && f.Name.EndsWith("Prefab") && !f.Name.StartsWith("Cavalry") && f.Name != "SoldierPrefab"))
            if (field.GetValue(soldiers) == null)
                field.SetValue(soldiers, Engine.Prefab(Infantry(field.Name.Replace("Prefab", ""), field.Name.Contains("Union") || field.Name.Contains("North") ? 2 : 1, bullet)));

        // The soldiers' folders SectorManager switches off where they stop appearing in a sector's battle: one a sector, by its number.
        var sectorManager = Engine.Objects.Select(o => o.GetComponent<SectorManager>()).First(m => m != null);
        while (sectorManager.SectorSoldiers.Count <= 12) sectorManager.SectorSoldiers.Add(new GameObject("SectorSoldiers" + sectorManager.SectorSoldiers.Count));

        new GameObject("WinManager", typeof(WinManager));
        new GameObject("WarSlots", typeof(WarSlots));
        var winUI = Engine.Objects.Select(o => o.GetComponent<WinUI>()).First(w => w != null);
        Wire(winUI, 0);
        foreach (GameObject screen in new[] { winUI.VictoryScreenCSA, winUI.VictoryScreenUnion, winUI.LossScreenCSA, winUI.LossScreenUnion, winUI.WinLossScreenCSA, winUI.WinLossScreenUnion })
        {
            screen.name = screen.name.Replace("Screen", "") + "Screen";
            screen.SetActive(false);
        }

        // The HUD's war panels; hidden until a fort, an order, a report or the map opens them.
        var ui = Engine.Objects.Select(o => o.GetComponent<GameMainUI>()).First(g => g != null);
        var orders = Engine.Objects.Select(o => o.GetComponent<OrdersUI>()).First(g => g != null);
        var fortPanel = Panel(ui, "FortPanel", false);
        fortPanel.AddComponent<StrongholdUI>();
        fortPanel.AddComponent<FortUI>();
        ui.FortUI = fortPanel;
        ui.FortManageUI = Panel(ui, "FortManagePanel", false);
        ui.SetArmyTargetButton = Panel(ui, "SetArmyTargetButton", false);
        if (ui.FormationUI == null) ui.FormationUI = Panel(ui, "FormationPanel", false);
        if (ui.CampUI == null) ui.CampUI = Panel(ui, "CampPanel", false);
        orders.name = "OrdersPanel";
        orders.transform.SetParent(ui.transform, false);
        orders.gameObject.SetActive(false);
        ui.OrdersUI = orders.gameObject;
        orders.OrderIcon = Panel(orders, "OrderButton", true).AddComponent<Button>();
        orders.OrderIcon.gameObject.AddComponent<Image>();
        ui.OrdersOpenUI = Panel(orders, "OrdersOpenPanel", false);
        ui.ReportsUI = Panel(ui, "ReportsPanel", false);
        ui.ReportButton = Panel(ui.ReportsUI.transform, "ReportButton", false);
        ui.ReportButton.AddComponent<Image>();
        orders.CasualtyReportIcon = ui.ReportButton.AddComponent<Button>();
        ui.ReportsOpenUI = Panel(ui.ReportsUI.transform, "ReportsOpenPanel", false);
        ui.MapUI = Panel(ui, "MapPanel", false);
        ui.Map = Panel(ui, "Map", false);
        ui.MapZoomInButton = Panel(ui.MapUI.transform, "MapZoomInButton", true);
        ui.MapZoomOutButton = Panel(ui.MapUI.transform, "MapZoomOutButton", true);
        var ordersManager = Engine.Objects.Select(o => o.GetComponent<OrdersManager>()).First(g => g != null);
        ordersManager.FromOrdersUI = orders;
        Wire(orders, 0);
        foreach (Text text in new[] { orders.OrderDateText, orders.OrderLocationText, orders.OrderMainText, orders.RankOfOfficerText, orders.OfficerNameText })
            text.transform.SetParent(ui.OrdersOpenUI.transform, false);
        Wire(ordersManager, 0);
        ordersManager.ConfederateReportText.transform.SetParent(ui.ReportsOpenUI.transform, false);
        ordersManager.UnionReportText.transform.SetParent(ui.ReportsOpenUI.transform, false);
        ui.DailyResourceProductionText = Panel(ui.ReportsOpenUI.transform, "DailyResourceProductionText", true).AddComponent<Text>();

        // The map camera looks down on the player; it is switched on with the map.
        var cameras = Engine.Objects.Select(o => o.GetComponent<CameraManager>()).First(g => g != null);
        if (cameras.CameraMap == null)
        {
            var mapCamera = Engine.Objects.Select(o => o.GetComponent<CameraMapControl>()).First(g => g != null).gameObject;
            cameras.CameraMap = mapCamera.AddComponent<Camera>();
            cameras.CameraMap.orthographicSize = 800f;
            mapCamera.SetActive(false);
        }
    }

    static GameObject Panel(Component parent, string name, bool active) => Panel(parent.transform, name, active);

    static GameObject Panel(Transform parent, string name, bool active)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>A fort: its flags and map icons, its trigger (StrongpointDetect) and four defence positions.</summary>
    public static GameObject Fort(string name, int sector, int faction, Vector3 position)
    {
        var fort = new GameObject(name);
        fort.transform.position = position;
        var control = fort.AddComponent<StrongpointControl>();
        control.StrongholdName = name;
        control.SectorNr = sector;
        control.Faction = faction;
        control.Structure = 100;
        Wire(control, 0);
        foreach (GameObject icon in new[] { control.OrderMarker, control.MapOrderMarker, control.PlantationIcon, control.SawmillIcon, control.IronDepotIcon, control.NeutralFlag })
            icon.SetActive(false);
        control.ConfederateFlag.SetActive(faction == 1);
        control.ConfederateMapIconFlag.SetActive(faction == 1);
        control.UnionFlag.SetActive(faction == 2);
        control.UnionMapIconFlag.SetActive(faction == 2);
        var detect = new GameObject("StrongpointDetect") { layer = 2 };
        detect.transform.SetParent(fort.transform, false);
        var box = detect.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(40, 40, 40);
        detect.AddComponent<StrongpointDetect>().FromStrongpointControl = control;
        for (int i = 0; i < 4; i++)
        {
            var spot = new GameObject("DefensePosition" + i);
            spot.transform.SetParent(fort.transform, false);
            spot.transform.localPosition = new Vector3(i % 2 == 0 ? -10 : 10, 0, i < 2 ? -10 : 10);
            control.DefensePositions.Add(spot);
        }
        return fort;
    }

    /// <summary>StrongholdManager's list for a faction (1 CSA, 2 USA) and a sector.</summary>
    public static List<GameObject> ListOf(StrongholdManager manager, int faction, int sector) =>
        (List<GameObject>)typeof(StrongholdManager).GetField((faction == 1 ? "Confederate" : "Union") + "StrongholdsSector" + sector).GetValue(manager);
}

/// <summary>
/// The slots the war fills in play (objectives, the marked stronghold, the fort the player is in) are empty
/// in the scene; the wiring that gives every empty field a child must not leave them filled.
/// </summary>
public class WarSlots : MonoBehaviour
{
    void Awake()
    {
        foreach (var (type, names) in new[] {
            (typeof(ConfederacyStrategyManager), "ObjectivePrimary ObjectiveSecondary ObjectivePlanned TransferToNewSectorStronghold StrongholdLost NavyObjectivePrimary"),
            (typeof(UnionStrategyManager), "ObjectivePrimary ObjectiveSecondary ObjectivePlanned TransferToNewSectorStronghold StrongholdLost NavyObjectivePrimary"),
            (typeof(OrdersManager), "OrderMarkedStronghold OrderMarkedShip TransferStronghold"),
            (typeof(StrongholdManager), "ActiveStronghold") })
            foreach (Component c in Engine.Objects.SelectMany(o => o.GetComponents<Component>()).Where(c => c.GetType() == type).ToList())
                foreach (string name in names.Split(' '))
                {
                    var slot = (GameObject)type.GetField(name).GetValue(c);
                    if (slot != null && slot.transform.parent == c.transform) Object.Destroy(slot);
                    type.GetField(name).SetValue(c, null);
                }
    }
}
