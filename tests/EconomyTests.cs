/*
 * Each test plays through part of a campaign's economy by calling UI handlers by name and running
 * game time, then checks stock, placed objects, panels, worker states and the terrain's height,
 * alpha and detail maps. Tests begin from NewCampaign or Engine.Build and seed Random wherever an
 * outcome can vary. MoveTo is how the player is moved: it sets the position, then runs a tenth of
 * a second of game time before the next check. EconomyErrors narrows the engine's logged errors to
 * those naming one of the Parts after a space, and most tests end by requiring none of them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J36-J39: building, fields and workers, resources, terrain.</summary>
public class EconomyTests : World
{
    /// <summary>
    /// Each entry is matched with a space before it, so an entry ending in a dot catches only that
    /// exact type followed by a member, while FieldLocationChecker and Terrain also catch any name
    /// that starts with them, such as TerrainModManager.
    /// </summary>
    static readonly string[] Parts = { "BuildManager.", "BuildUI.", "FieldManager.", "FieldControl.", "FieldDetect.", "FieldLocationChecker", "SlaveManager.",
        "SlaveUI.", "OverseerUI.", "HumanAI.", "HumanMotor.", "HumanStats.", "ResManager.", "ResFoundControl.", "RubbleControl.", "Terrain" };

    /// <summary>Errors thrown from the economy's own scripts (the rest of the sector is other jobs' concern).</summary>
    static IEnumerable<string> EconomyErrors() => Engine.Errors.Select(e => e.ToString()).Where(e => Parts.Any(p => e.Contains(" " + p)));

    static Transform Player => PlayerMotor.Instance.transform;

    /// <summary>
    /// The height is always set to 1, whatever the ground under that spot.
    /// </summary>
    static void MoveTo(float x, float z)
    {
        Player.position = new Vector3(x, 1, z);
        Engine.Run(0.1f);
    }

    /// <summary>
    /// Only names that are exactly the given name plus "(Clone)" are counted, so the prefab itself
    /// and renamed copies are left out.
    /// </summary>
    static int Clones(string name) => Engine.Objects.Count(o => o.name == name + "(Clone)");

    [Fact]
    public void TheHammerPlacesWorksBeforeThePlayerForTheirCostAndDigs()
    {
        NewCampaign(); // infantry: wood 40, iron 25, cotton 25
        Random.InitState(3);
        // With the identity rotation Player.forward is the +z unit vector, so the cannon lands one
        // unit ahead of the player and the dig two units ahead, both along z.
        Player.rotation = Quaternion.identity;
        MoveTo(0, 0);
        // The spot is read after MoveTo's run, so placements are compared with where the player
        // actually ended up.
        Vector3 at = Player.position;

        Engine.Call("GameMainUI", "HammerButtonClick");
        Assert.True(GameMainUI.Instance.HammerUI.activeSelf);
        Assert.Equal(1, PlayerTools.Instance.ActiveTool);
        Engine.Call("BuildUI", "BuildTypeButtonClick");
        Assert.True(GameMainUI.Instance.BuildUI.activeSelf);
        Engine.Call("BuildUI", "BuildButton8Click");
        Assert.False(GameMainUI.Instance.BuildUI.activeSelf);
        Assert.Same(BuildManager.Instance.BlockHouse, BuildManager.Instance.ActivePrefab);
        Engine.Call("BuildUI", "BuildMainButtonClick");
        Engine.Frame();
        GameObject house = BuildManager.Instance.ActiveBuildObject;
        Assert.Equal("BlockHouse(Clone)", house.name);
        // The block house sits 0.4 above the player, and its 20 wood leaves 40 - 20 = 20.
        Assert.Equal(at + Vector3.up * 0.4f, house.transform.position);
        Assert.Equal(20f, ResManager.Instance.Wood);

        Engine.Call("BuildUI", "BuildTypeButtonClick");
        Engine.Call("BuildUI", "BuildButton9Click");
        Engine.Call("BuildUI", "BuildMainButtonClick");
        Engine.Frame();
        GameObject gun = BuildManager.Instance.ActiveBuildObject;
        Assert.Equal("NapoleonCannon(Clone)", gun.name);
        Assert.Equal(at + Player.forward, gun.transform.position);
        Assert.Equal(1, gun.GetComponent<CannonControl>().Faction);
        // The cannon costs iron only: 25 - 20 = 5, and wood stays at 20, as the checks after the
        // dig confirm.
        Assert.Equal(5f, ResManager.Instance.Iron);

        // Digging two paces ahead lowers the ground there and paints it as dug earth, for nothing.
        Vector3 ahead = at + Player.forward * 2;
        // GetTerrainHeight reads 1 before the dig and 0.85 after, a drop of 0.15, while
        // SampleHeight, which adds the terrain's own y, must come out below -0.1.
        Assert.Equal(1f, TerrainModManager.Instance.GetTerrainHeight(ahead), 3);
        Engine.Call("BuildUI", "BuildTypeButtonClick");
        Engine.Call("BuildUI", "BuildButton5Click");
        Engine.Call("BuildUI", "BuildMainButtonClick");
        Assert.Equal(0.85f, TerrainModManager.Instance.GetTerrainHeight(ahead), 3);
        Assert.True(TerrainModManager.Instance.TerrainMain.SampleHeight(ahead) < -0.1f);
        // The maps are indexed [row, column, layer]; exactly 25 of the 128 × 128 = 16,384 cells
        // may have layer 1 above 0.6, and cell [65, 64] must lie between 0.6 and 0.75.
        float[,,] ground = TerrainModManager.Instance.TerrainMain.terrainData.GetAlphamaps(0, 0, 128, 128);
        Assert.Equal(25, Enumerable.Range(0, 128 * 128).Count(i => ground[i / 128, i % 128, 1] > 0.6f));
        Assert.InRange(ground[65, 64, 1], 0.6f, 0.75f);
        Assert.Equal(20f, ResManager.Instance.Wood);
        Assert.Equal(5f, ResManager.Instance.Iron);

        // Every other button picks its work (the Confederate one where the sides differ).
        BuildManager b = BuildManager.Instance;
        NavyManager navy = NavyManager.Instance;
        // Buttons 5, 8 and 9 are covered above; this table leaves out 6, 7 and 22 to 24.
        var picks = new Dictionary<int, GameObject> { [1] = b.Barricade, [2] = b.Cottonbale, [3] = b.Gabion, [4] = b.FenceRailLink, [10] = b.ThreeInch, [11] = b.Parrott,
            [12] = b.Howitzer, [13] = b.Pounder42Gun, [14] = b.DahlgrenCSA, [15] = b.Mortar, [16] = b.Gatling, [17] = navy.Flatboat, [18] = navy.GunboatCSNPrefab,
            [19] = navy.TorpedoBoatCSNPrefab, [20] = navy.SteamerCSNPrefab, [21] = navy.IroncladCSNPrefab, [25] = b.Camp, [26] = b.OfficersTent, [27] = b.CampFire,
            [28] = b.FieldHospital, [29] = b.Base, [30] = b.LandMineCrate, [31] = b.RocketCSA, [32] = b.Balloon };
        foreach (var (button, work) in picks)
        {
            Engine.Call("BuildUI", "BuildTypeButtonClick");
            Engine.Call("BuildUI", "BuildButton" + button + "Click");
            // One tuple checks the number, the prefab and that Dig is off, so a failure shows all
            // three at once.
            Assert.Equal((button, work, false), (b.ActivePrefabNumber, b.ActivePrefab, b.Dig));
            Assert.NotNull(work);
            // Each pick must leave the tool menu open and the build panel closed, which is why
            // every pass begins with BuildTypeButtonClick again.
            Assert.True(GameMainUI.Instance.ToolMenuUI.activeSelf && !GameMainUI.Instance.BuildUI.activeSelf);
        }
        Assert.Empty(EconomyErrors());
    }

    [Fact]
    public void ABuildWithoutEnoughStockSaysWhatIsLackingAndPlacesNothing()
    {
        NewCampaign(branch: 2); // cavalry: wood 25, iron 25, cotton 25
        Random.InitState(3);
        Engine.Call("GameMainUI", "HammerButtonClick");
        Engine.Call("BuildUI", "BuildButton8Click"); // a block house takes 20 wood
        Engine.Call("BuildUI", "BuildMainButtonClick");
        Engine.Frame();
        // The second block house fails: 25 - 20 leaves 5 wood, less than the 20 it needs, so one
        // clone remains and the stock stays at 5.
        Engine.Call("BuildUI", "BuildMainButtonClick");
        Engine.Frame();
        Assert.Equal(1, Clones("BlockHouse"));
        Assert.Equal(5f, ResManager.Instance.Wood);
        Assert.Equal("Need more wood!", QuickTextUI.Instance.QuickTextDisplay.text);
        Assert.True(QuickTextUI.Instance.QuickTextDisplayUI.activeSelf);

        // Wood is short (5 < 10) even though iron is enough (25 ≥ 20); the message differs from
        // the wood-only case, and neither stock moves.
        Engine.Call("BuildUI", "BuildButton13Click"); // a 42-pounder takes 10 wood and 20 iron
        Engine.Call("BuildUI", "BuildMainButtonClick");
        Engine.Frame();
        Assert.Equal(0, Clones("Pounder42Gun"));
        Assert.Equal(5f, ResManager.Instance.Wood);
        Assert.Equal(25f, ResManager.Instance.Iron);
        Assert.Equal("Resources needed!", QuickTextUI.Instance.QuickTextDisplay.text);
        Assert.Empty(EconomyErrors());
    }

    [Fact]
    public void AWorkerFollowingPastTheOverseerLeavesNoPanelOpenWhenThePlayerGoes()
    {
        NewCampaign();
        // These are the field test's spots: (40, 39) opens the first worker's panel and (40, 27)
        // the overseer's, while (20, 10) is where both panels were shut there.
        MoveTo(40, 39);
        Engine.Call("GameMainUI", "FollowButtonClick");
        MoveTo(40, 27);
        // Twelve seconds at each stop give the following worker time to come after the player
        // before the panel is checked.
        Engine.Run(12f);
        MoveTo(20, 10);
        Engine.Run(12f);
        Assert.False(GameMainUI.Instance.SlaveUI.activeSelf);
        Assert.Empty(EconomyErrors());
    }

    [Fact]
    public void AFieldWorkedByWorkersIsPloughedGrowsAndYieldsItsCrop()
    {
        NewCampaign();
        Random.InitState(11);
        GameObject[] workers = { Engine.Find("Worker1"), Engine.Find("Worker2"), Engine.Find("Worker3") };

        // The overseer: his panel, and the hardest coercion.
        MoveTo(40, 27);
        Assert.True(GameMainUI.Instance.OverseerUI.activeSelf);
        Assert.Equal("Mr. Tate", GameMainUI.Instance.OverseerUI.GetComponent<OverseerUI>().Name.text);
        Engine.Call("GameMainUI", "OverseerCoersionButtonClick");
        Assert.True(GameMainUI.Instance.OverseerCoercionUI.activeSelf);
        Assert.False(GameMainUI.Instance.OverseerMainUI.activeSelf);
        Engine.Call("GameMainUI", "OverseerCoercion3ButtonClick");
        // The third coercion button gives level 2.
        Assert.Equal(2, OverseerManager.Instance.CoercionLevel);
        Assert.True(GameMainUI.Instance.OverseerMainUI.activeSelf);
        // Energy and loyalty are taken now, before any time passes, so the loop at the end can
        // measure what the coercion took.
        float[] energy = workers.Select(w => w.GetComponent<HumanStats>().Energy).ToArray();
        float[] loyalty = workers.Select(w => w.GetComponent<HumanStats>().Loyalty).ToArray();
        MoveTo(20, 10);
        Assert.False(GameMainUI.Instance.OverseerUI.activeSelf);

        // A worker: his panel; he follows the player away and back, then stays to work.
        MoveTo(40, 39);
        Assert.True(GameMainUI.Instance.SlaveUI.activeSelf);
        Assert.Same(workers[0], SlaveManager.Instance.ActiveSlave);
        Assert.Equal("Sam", GameMainUI.Instance.SlaveUI.GetComponent<SlaveUI>().SlaveName.text);
        Engine.Call("GameMainUI", "FollowButtonClick");
        // Opmode reads 1 while the worker follows and 0 again after StayWorkButtonClick.
        Assert.Equal(1, workers[0].GetComponent<HumanMotor>().Opmode);
        MoveTo(40, 20);
        Engine.Run(12);
        Assert.True((workers[0].transform.position - Player.position).magnitude < 6f);
        MoveTo(40, 40);
        Engine.Run(12);
        Engine.Call("GameMainUI", "StayWorkButtonClick");
        Assert.Equal(0, workers[0].GetComponent<HumanMotor>().Opmode);
        Assert.Empty(SlaveManager.Instance.SlavesFollowing);

        // A cotton field among the workers, and a yams field where nobody works.
        Engine.Call("GameMainUI", "BuildFieldButton1Click");
        FieldControl cotton = FieldManager.Instance.ActiveField.GetComponent<FieldControl>();
        // The field is placed at the player's spot from MoveTo(40, 40), with the fixed height 1.
        Assert.Equal(new Vector3(40, 1, 40), cotton.transform.position);
        Assert.Equal(1, cotton.FieldIdNr);
        Assert.Contains(cotton.gameObject, FieldManager.Instance.CottonFields);
        MoveTo(-40, 40);
        // All three workers count as working the cotton field even after the player has moved 80
        // units away.
        Assert.Equal(3, cotton.SlavesWorking);
        Engine.Call("GameMainUI", "BuildFieldButton4Click");
        FieldControl yams = FieldManager.Instance.ActiveField.GetComponent<FieldControl>();
        Assert.Equal(2, yams.FieldIdNr);
        Assert.Contains(yams.gameObject, FieldManager.Instance.YamsFields);
        Engine.Run(1.1f);
        // A second later the yams field reports no space to plant, and moving the player to (-40,
        // 75) clears the flag within a second.
        Assert.True(FieldManager.Instance.NoSpaceToPlantField);
        MoveTo(-40, 75);
        Engine.Run(1f);
        Assert.False(FieldManager.Instance.NoSpaceToPlantField);

        // 80 s to ripen, then a unit a second for each worker until 50 are picked, then the field starts over.
        Engine.Run(60f);
        TerrainData land = TerrainModManager.Instance.TerrainMain.terrainData;
        Assert.Equal(3, cotton.SlavesWorking);
        Assert.Equal(2, cotton.FieldState);
        // Both cells share row 90; column 90 lies under the cotton field at x = 40 and column 38
        // under the yams field at x = -40.
        Assert.InRange(land.GetAlphamaps(0, 0, 128, 128)[90, 90, 1], 0.6f, 0.75f); // the cotton field at (40, 40)
        Assert.Equal(0f, land.GetAlphamaps(0, 0, 128, 128)[90, 38, 1]); // the yams field at (-40, 40)
        Assert.Equal(16, land.GetDetailLayer(0, 0, 128, 128, 0)[88, 88]);
        Assert.Equal(0, land.GetDetailLayer(0, 0, 128, 128, 4)[88, 88]);
        Assert.Equal(0f, ResManager.Instance.CottonRaw);
        Engine.Run(20f);
        Assert.Equal(3, cotton.FieldState);
        Assert.InRange(ResManager.Instance.CottonRaw, 1f, 49f);
        // CottonRaw was 0 before the harvest, so mid-harvest the field's Yield must equal the
        // whole stock.
        Assert.Equal(cotton.Yield, ResManager.Instance.CottonRaw);
        Engine.Run(25f);
        // At a unit a second for each of three workers, 50 units take about 17 s, well inside 25;
        // the upper bound 52 allows the last round of three to pass 50.
        Assert.InRange(ResManager.Instance.CottonRaw, 50f, 52f);
        Assert.Equal("Field Harvested", QuickTextUI.Instance.QuickTextDisplay.text);
        Assert.Equal(0f, cotton.Yield);
        Assert.True(cotton.Maturity < 15f);
        Assert.True(land.GetDetailLayer(0, 0, 128, 128, 0)[88, 88] < 16); // thinned by the harvest
        Assert.Equal(0f, yams.Maturity);
        Assert.Equal(0, yams.FieldState);
        Assert.Equal(0f, ResManager.Instance.Yams);

        // The overseer's coercion wore the workers down every 30 s: 8 energy and 1 loyalty each time.
        for (int i = 0; i < 3; i++)
        {
            HumanStats stats = workers[i].GetComponent<HumanStats>();
            // Roughly 110 s have passed since the snapshot, so at least three 30 s rounds: a loss
            // of 3 loyalty, for example, must come with exactly 24 energy.
            Assert.True(loyalty[i] - stats.Loyalty >= 3);
            Assert.Equal(8 * (loyalty[i] - stats.Loyalty), energy[i] - stats.Energy);
        }
        Assert.Empty(EconomyErrors());
    }

    [Fact]
    public void ProductionPickupsAndRubbleAddToTheStockTheResourcesPanelShows()
    {
        NewCampaign();
        Random.InitState(5);
        WarManager.Instance.ActiveSector = 1;
        // Twenty-four real seconds cover one game day at this rate.
        TimeManager.Instance.TimeFactor = 3600; // a game hour a second: hour 5 comes once in 24 s
        Engine.Call("GameMainUI", "ResourceButtonClick");
        Assert.True(GameMainUI.Instance.ResourcesUI.activeSelf);
        // The panel shows each stock as a whole number after two spaces, in this fixed order.
        Assert.Equal("Wood:  40\nIron:  25\nCoal:  0\nCotton:  25\nSugar:  0\nCorn:  0\nWheat:  0", GameMainUI.Instance.ResourcesText.text);

        // Production at game hour 5: the player's plantation and sawmill in the active sector.
        Engine.Build(() =>
        {
            foreach (var (name, plantation, factor) in new[] { ("Plantation", true, 1.5f), ("SawMill", false, 1f) })
            {
                var point = new GameObject(name).AddComponent<StrongpointControl>();
                (point.SectorNr, point.Faction, point.PlantationStronghold, point.SawMillStronghold, point.ProductionFactor) = (1, 1, plantation, !plantation, factor);
                Scenes.Wire(point, 0);
                StrongholdManager.Instance.ConfederateStrongholdsSector1.Add(point.gameObject);
            }
        });
        // Totals are computed from every stronghold in the sector's list, including any the
        // campaign already had, which is why the check below asks only for at least 15 and 10.
        var points = StrongholdManager.Instance.ConfederateStrongholdsSector1.Select(s => s.GetComponent<StrongpointControl>()).ToList();
        // With only the two points added, cotton is 10 × 1.5 = 15 and wood 10 × 1 = 10 a day,
        // giving 25 + 15 = 40 cotton and 40 + 10 = 50 wood.
        float cottonPerDay = 10 * points.Where(s => s.PlantationStronghold).Sum(s => s.ProductionFactor);
        float woodPerDay = 10 * points.Where(s => !s.PlantationStronghold && s.SawMillStronghold).Sum(s => s.ProductionFactor);
        Engine.Run(24f);
        Assert.True(cottonPerDay >= 15f && woodPerDay >= 10f);
        Assert.Equal((cottonPerDay, woodPerDay), (ResManager.Instance.CottonProductionDaily, ResManager.Instance.WoodProductionDaily));
        Assert.Equal((25f + cottonPerDay, 40f + woodPerDay), (ResManager.Instance.Cotton, ResManager.Instance.Wood));

        // A pickup in range pays once.
        float wood = ResManager.Instance.Wood;
        MoveTo(-18, 0);
        Engine.Run(2f);
        // The pickup at (-18, 0) pays 10 wood, shows a headline and is deactivated.
        Assert.Equal(wood + 10f, ResManager.Instance.Wood);
        Assert.Equal("Wood +10", QuickTextUI.Instance.QuickHeadlineTextDisplay.text);
        Assert.False(Engine.Find("WoodPickup").activeSelf);
        Engine.Run(4f);
        // Four more seconds in range must add nothing beyond the first 10.
        wood += 10f;
        Assert.Equal(wood, ResManager.Instance.Wood);

        // Floating rubble pays the passing ship, but only once it comes within 12 units.
        PlayerMotor.Instance.Sailing = true;
        var ship = new GameObject("Ironclad");
        ship.transform.position = new Vector3(0, 0, -40);
        IroncladManager.Instance.ActiveIronclad = ship;
        Engine.Run(4f);
        // At z = -40 the ship gets nothing in 4 s; moved to z = -50, the rubble is gone within 2.1
        // s.
        Assert.Equal(wood, ResManager.Instance.Wood);
        ship.transform.position = new Vector3(0, 0, -50);
        Engine.Run(2.1f);
        Assert.Null(Engine.Find("Rubble"));
        int gained = Mathf.RoundToInt(ResManager.Instance.Wood - wood);
        // The gain is rounded to a whole number, must lie between 20 and 50, and appears in the
        // message as "+N Wood".
        Assert.InRange(gained, 20, 50);
        Assert.Equal("+" + gained + " Wood", QuickTextUI.Instance.QuickTextDisplay.text);

        Engine.Call("GameMainUI", "ResourceButtonClick");
        Assert.False(GameMainUI.Instance.ResourcesUI.activeSelf);
        // The first click closed the panel and this one opens it again; its text then starts with
        // the current stock of wood, rounded.
        Engine.Call("GameMainUI", "ResourceButtonClick");
        Assert.StartsWith("Wood:  " + Mathf.RoundToInt(ResManager.Instance.Wood) + "\n", GameMainUI.Instance.ResourcesText.text);
        // Cotton still stands at 25 plus one day's production, since neither the pickup nor the
        // rubble adds any.
        Assert.Contains("\nCotton:  " + Mathf.RoundToInt(25f + cottonPerDay) + "\n", GameMainUI.Instance.ResourcesText.text);
        Assert.Empty(EconomyErrors());
    }

    [Fact]
    public void TheTerrainTakesTheQualityLevelsSettings()
    {
        // The quality level is saved before NewCampaign, so it is already in place when the
        // campaign sets up its terrain.
        PlayerPrefs.SetInt("QualityLevel", 3);
        PlayerPrefs.Save();
        NewCampaign();
        Terrain land = TerrainModManager.Instance.TerrainMain;
        // The first two values match the Terrain class's defaults, while 0.75, 100, 100 and 1000
        // replace its 1, 80, 50 and 5000.
        Assert.Equal((5f, 1000f, 0.75f, 100f, 100f, 1000f),
            (land.heightmapPixelError, land.basemapDistance, land.detailObjectDensity, land.detailObjectDistance, land.treeBillboardDistance, land.treeDistance));
    }

    [Fact]
    public void TheGrassToolsSetPrototypesSowGrassAndWind()
    {
        // The terrain is assigned inside the Build callback, so the tests below use the terrain
        // created there.
        Terrain land = null;
        Engine.Build(() =>
        {
            land = Scenes.MakeTerrain("Land", Vector3.zero);
            Scenes.SetUpAutoGenDetail(new GameObject("TerrainAutoGenDetail").AddComponent<TerrainAutoGenDetail>(), land);
        });
        Random.InitState(1);
        TerrainAutoGenDetail tool = TerrainAutoGenDetail.Instance;

        Engine.Call("TerrainAutoGenDetail", "SetPrototypes");
        DetailPrototype[] grass = land.terrainData.detailPrototypes;
        Assert.Equal(3, grass.Length);
        Assert.All(grass, p => Assert.Equal(DetailRenderMode.Grass, p.renderMode));
        Assert.Equal((0.8f, 1.2f, 0.8f, 1.4f), (grass[1].minWidth, grass[1].maxWidth, grass[1].minHeight, grass[1].maxHeight));
        Assert.Same(tool.DetailTextures[2], grass[2].prototypeTexture);

        Engine.Call("TerrainAutoGenDetail", "ResetAllPrototypes");
        grass = land.terrainData.detailPrototypes;
        Assert.Equal(10, grass.Length);
        Assert.Same(tool.DetailTextures[9], grass[9].prototypeTexture);
        Assert.Equal(0.5f, grass[0].minWidth);

        Engine.Call("TerrainAutoGenDetail", "SetStdGrassPrototypeClick");
        // The prototypes getter copies only the array, so NotSame shows that a new DetailPrototype
        // object was stored in slot 2 rather than the old one being edited.
        Assert.NotSame(grass[2], land.terrainData.detailPrototypes[2]);
        Assert.Equal(0.6f, land.terrainData.detailPrototypes[2].minWidth);

        Engine.Call("TerrainAutoGenDetail", "AutoGenStdGrassDetailsClick");
        // DetailTextureToPlace counts from 1, so its layer index is one less.
        int[,] sown = land.terrainData.GetDetailLayer(0, 0, 128, 128, tool.DetailTextureToPlace - 1);
        int cells = sown.Cast<int>().Count(n => n > 0);
        // At least a quarter of the cells must be sown but never all of them; the last row stays
        // empty, and layer 0 is never touched.
        Assert.InRange(cells, 128 * 128 / 4, 128 * 128 - 1);
        Assert.All(Enumerable.Range(0, 128), i => Assert.Equal(0, sown[127, i]));
        Assert.DoesNotContain(land.terrainData.GetDetailLayer(0, 0, 128, 128, 0).Cast<int>(), n => n > 0);

        Program.Command("TerrainAutoGenDetail.SetTerrainWindClick"); // typed: the handler, not its one-terrain overload
        Assert.Equal((0.4f, 0.3f, 0.5f), (land.terrainData.wavingGrassSpeed, land.terrainData.wavingGrassAmount, land.terrainData.wavingGrassStrength));
        // All engine errors are checked here, not only those from the economy's scripts.
        Assert.Empty(Engine.Errors);
    }
}
