// The start path's part of a sector's battlefield: the start markers StartManager reads, the weapon
// labels, and the officers' quarters with their panel.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>Where the officers' quarters stand: a step from the Confederate sector 1 start marker.</summary>
    public static readonly Vector3 OfficersQuarterPos = StartMarkerPos(false, 1) + new Vector3(1.5f, 0, 0);

    /// <summary>A start marker's place on the ground and its yaw: each side, each sector its own.</summary>
    public static Vector3 StartMarkerPos(bool union, int sector) => new Vector3(6 * sector + 4, 0, union ? 70 : 20);
    public static float StartMarkerYaw(bool union, int sector) => (union ? 200 : 20) + 10 * sector;

    static partial void BuildMenuParts(int buildIndex)
    {
        // StartManager indexes its lists by the sector number, so the scene's lists hold an unused
        // entry 0 before the 12 sectors' markers.
        StartManager start = Engine.Find<StartManager>();
        start.ConfederateSectorStartLocations.Insert(0, new GameObject("CSAStart0"));
        start.UnionSectorStartLocations.Insert(0, new GameObject("USAStart0"));
        for (int sector = 0; sector <= 12; sector++)
        {
            foreach (bool union in new[] { false, true })
            {
                Transform marker = (union ? start.UnionSectorStartLocations : start.ConfederateSectorStartLocations)[sector].transform;
                marker.position = StartMarkerPos(union, sector);
                marker.rotation = Quaternion.Euler(0, StartMarkerYaw(union, sector), 0);
            }
        }

        // The HUD's musket and sniper panels carry their labels' scripts.
        Make<MusketUI>("MusketUI");
        Make<SniperUI>("SniperUI");

        // The officers' quarters in the camp, and their panel in the HUD (hidden until the player is near).
        Make<OfficersQuarterControl>("OfficersQuarter").transform.position = OfficersQuarterPos;
        var quarterUI = Engine.Find<OfficersQuarterUI>();
        quarterUI.OfficersQuarterMainUI = new GameObject("OfficersQuarterPanel");
        quarterUI.OfficersQuarterMainUI.transform.SetParent(quarterUI.transform, false);
        quarterUI.OfficersQuarterMainUI.SetActive(false);
    }
}
