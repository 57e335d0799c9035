/*
 * Configures the detail layers of up to eight terrains from inspector settings, and scatters grass
 * at random onto one detail layer. Each public batch method walks the eight terrain slots, skips
 * empty ones and hands each assigned terrain to a per-terrain worker, so the settings fields are
 * read fresh for every terrain at call time. The prototype workers build DetailPrototype arrays
 * from DetailTextures and the TextureN groups and assign them to the terrain data. AutoGenGrass
 * reads splat weights, heights and detail layers 0 to 2 to decide where grass may go, then
 * replaces one layer. SetTerrainWindClick copies the wind settings onto each terrain.
 */
using UnityEngine;

/// <summary>
/// The class attribute makes Awake and the other callbacks run in the editor as well, so Instance
/// is set without entering Play mode.
/// </summary>
[ExecuteInEditMode]
public class TerrainAutoGenDetail : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; with several instances in a scene, the one that wakes last is the one kept.
    /// </summary>
    [ExecuteInEditMode]
    public static TerrainAutoGenDetail Instance;

    /// <summary>
    /// Every batch method processes the slots in order 1 to 8 and skips a null slot, so unused
    /// slots can stay empty.
    /// </summary>
    public Terrain Terrain1;
    public Terrain Terrain2;
    public Terrain Terrain3;
    public Terrain Terrain4;
    public Terrain Terrain5;
    public Terrain Terrain6;
    public Terrain Terrain7;
    public Terrain Terrain8;

    /// <summary>
    /// Index i supplies the texture for prototype i. The three-prototype set reads indices 0 to 2
    /// and the ten-prototype reset reads 0 to 9. A shorter array throws IndexOutOfRangeException on
    /// the first terrain, before that terrain is changed.
    /// </summary>
    public Texture2D[] DetailTextures;
    /// <summary>
    /// This is one-based: AutoGenGrass writes to detail layer DetailTextureToPlace - 1, so a value
    /// of 1 targets layer 0 and a value of 3 targets layer 2.
    /// </summary>
    public int DetailTextureToPlace;
    /// <summary>
    /// Multiplies every generated density. With 4 here and GrassFactor 1, a freshly seeded cell
    /// gets round(4 x 0..1), which is 0 to 4 details.
    /// </summary>
    public int detailCountPerDetailPixel;
    /// <summary>
    /// A cell qualifies when its sampled world height minus 30 lies between MinDetailHeight and
    /// MaxDetailHeight, both ends inclusive. For example, Min 0 and Max 20 accept heights from 30
    /// to 50.
    /// </summary>
    public float MinDetailHeight;

    public float MaxDetailHeight;
    /// <summary>
    /// Upper bound of the random multiplier for a newly seeded clump. A cell that continues an
    /// existing clump draws from 0.5 to 4 times this value instead.
    /// </summary>
    public float GrassFactor;
    /// <summary>
    /// The per-cell chance of placement, tested against Random.value. A value of 0 places nothing,
    /// and 0.25 accepts roughly a quarter of the cells that pass every other test.
    /// </summary>
    public float GrassFrequency;

    /// <summary>
    /// SetTerrainWindClick copies these four values unchanged onto each terrain's waving-grass
    /// speed, amount, strength and tint.
    /// </summary>
    public float GrassWindSpeed;
    public float GrassWindAmount;
    public float GrassWindStrength;
    public Color GrassWindTint;

    /// <summary>
    /// Settings group N configures prototype index N - 1. Groups 1 to 3 are read by both prototype
    /// builders, and group 3 also by SetStdGrassPrototype. Groups 4 to 10 are read only by the
    /// ten-prototype reset.
    /// </summary>
    public float Texture1MinWidth;
    public float Texture1MaxWidth;
    public float Texture1MinHeight;
    public float Texture1MaxHeight;
    public Color Texture1HealthyColor;
    public Color Texture1DryColor;

    public float Texture2MinWidth;
    public float Texture2MaxWidth;
    public float Texture2MinHeight;
    public float Texture2MaxHeight;
    public Color Texture2HealthyColor;
    public Color Texture2DryColor;

    public float Texture3MinWidth;
    public float Texture3MaxWidth;
    public float Texture3MinHeight;
    public float Texture3MaxHeight;
    public Color Texture3HealthyColor;
    public Color Texture3DryColor;

    public float Texture4MinWidth;
    public float Texture4MaxWidth;
    public float Texture4MinHeight;
    public float Texture4MaxHeight;
    public Color Texture4HealthyColor;
    public Color Texture4DryColor;

    public float Texture5MinWidth;
    public float Texture5MaxWidth;
    public float Texture5MinHeight;
    public float Texture5MaxHeight;
    public Color Texture5HealthyColor;
    public Color Texture5DryColor;

    public float Texture6MinWidth;
    public float Texture6MaxWidth;
    public float Texture6MinHeight;
    public float Texture6MaxHeight;
    public Color Texture6HealthyColor;
    public Color Texture6DryColor;

    public float Texture7MinWidth;
    public float Texture7MaxWidth;
    public float Texture7MinHeight;
    public float Texture7MaxHeight;
    public Color Texture7HealthyColor;
    public Color Texture7DryColor;

    public float Texture8MinWidth;
    public float Texture8MaxWidth;
    public float Texture8MinHeight;
    public float Texture8MaxHeight;
    public Color Texture8HealthyColor;
    public Color Texture8DryColor;

    public float Texture9MinWidth;
    public float Texture9MaxWidth;
    public float Texture9MinHeight;
    public float Texture9MaxHeight;
    public Color Texture9HealthyColor;
    public Color Texture9DryColor;

    public float Texture10MinWidth;
    public float Texture10MaxWidth;
    public float Texture10MinHeight;
    public float Texture10MaxHeight;
    public Color Texture10HealthyColor;
    public Color Texture10DryColor;

    /// <summary>
    /// Gives each assigned terrain the same three-prototype set. The worker replaces the whole
    /// array, so any prototypes a terrain had beyond the third are gone afterwards.
    /// </summary>
    public void SetPrototypes()
    {
        if (Terrain1 != null)
        {
            SetPrototypesTerrains1to8(Terrain1);
        }
        if (Terrain2 != null)
        {
            SetPrototypesTerrains1to8(Terrain2);
        }
        if (Terrain3 != null)
        {
            SetPrototypesTerrains1to8(Terrain3);
        }
        if (Terrain4 != null)
        {
            SetPrototypesTerrains1to8(Terrain4);
        }
        if (Terrain5 != null)
        {
            SetPrototypesTerrains1to8(Terrain5);
        }
        if (Terrain6 != null)
        {
            SetPrototypesTerrains1to8(Terrain6);
        }
        if (Terrain7 != null)
        {
            SetPrototypesTerrains1to8(Terrain7);
        }
        if (Terrain8 != null)
        {
            SetPrototypesTerrains1to8(Terrain8);
        }
    }

    /// <summary>
    /// Gives each assigned terrain a set of ten prototypes built from all ten settings groups,
    /// replacing whatever list it had.
    /// </summary>
    public void ResetAllPrototypes()
    {
        if (Terrain1 != null)
        {
            ResetAllPrototypesTerrains1to8(Terrain1);
        }
        if (Terrain2 != null)
        {
            ResetAllPrototypesTerrains1to8(Terrain2);
        }
        if (Terrain3 != null)
        {
            ResetAllPrototypesTerrains1to8(Terrain3);
        }
        if (Terrain4 != null)
        {
            ResetAllPrototypesTerrains1to8(Terrain4);
        }
        if (Terrain5 != null)
        {
            ResetAllPrototypesTerrains1to8(Terrain5);
        }
        if (Terrain6 != null)
        {
            ResetAllPrototypesTerrains1to8(Terrain6);
        }
        if (Terrain7 != null)
        {
            ResetAllPrototypesTerrains1to8(Terrain7);
        }
        if (Terrain8 != null)
        {
            ResetAllPrototypesTerrains1to8(Terrain8);
        }
    }

    [ExecuteInEditMode]
    public void SetPrototypesTerrains1to8(Terrain terrain)
    {
        // A new array and new prototype objects are created on each call, so each terrain receives
        // its own objects rather than shared ones.
        DetailPrototype[] detailPrototypes = new DetailPrototype[3]
        {
            new DetailPrototype(),
            new DetailPrototype(),
            new DetailPrototype(),
        };

        // Each prototype is drawn from a texture rather than a mesh, and rendered in grass mode.
        detailPrototypes[0].usePrototypeMesh = false;
        detailPrototypes[1].usePrototypeMesh = false;
        detailPrototypes[2].usePrototypeMesh = false;

        detailPrototypes[0].renderMode = DetailRenderMode.Grass;
        detailPrototypes[1].renderMode = DetailRenderMode.Grass;
        detailPrototypes[2].renderMode = DetailRenderMode.Grass;

        detailPrototypes[0].prototypeTexture = DetailTextures[0];
        detailPrototypes[1].prototypeTexture = DetailTextures[1];
        detailPrototypes[2].prototypeTexture = DetailTextures[2];

        // Prototype 0 takes group 1, prototype 1 takes group 2 and prototype 2 takes group 3; the
        // values are assigned as they stand.
        detailPrototypes[0].minWidth = Texture1MinWidth;
        detailPrototypes[0].maxWidth = Texture1MaxWidth;
        detailPrototypes[0].minHeight = Texture1MinHeight;
        detailPrototypes[0].maxHeight = Texture1MaxHeight;
        detailPrototypes[0].healthyColor = Texture1HealthyColor;
        detailPrototypes[0].dryColor = Texture1DryColor;

        detailPrototypes[1].minWidth = Texture2MinWidth;
        detailPrototypes[1].maxWidth = Texture2MaxWidth;
        detailPrototypes[1].minHeight = Texture2MinHeight;
        detailPrototypes[1].maxHeight = Texture2MaxHeight;
        detailPrototypes[1].healthyColor = Texture2HealthyColor;
        detailPrototypes[1].dryColor = Texture2DryColor;

        detailPrototypes[2].minWidth = Texture3MinWidth;
        detailPrototypes[2].maxWidth = Texture3MaxWidth;
        detailPrototypes[2].minHeight = Texture3MinHeight;
        detailPrototypes[2].maxHeight = Texture3MaxHeight;
        detailPrototypes[2].healthyColor = Texture3HealthyColor;
        detailPrototypes[2].dryColor = Texture3DryColor;

        // Assigning the array replaces the terrain's entire prototype list. Detail layer indices 0
        // to 2 then refer to these three prototypes in order.
        terrain.GetComponent<Terrain>().terrainData.detailPrototypes = detailPrototypes;
    }

    [ExecuteInEditMode]
    public void ResetAllPrototypesTerrains1to8(Terrain terrain)
    {
        // Builds the list the same way as the three-prototype builder but with ten entries, so
        // DetailTextures must hold at least ten textures.
        DetailPrototype[] detailPrototypes = new DetailPrototype[10]
        {
            new DetailPrototype(),
            new DetailPrototype(),
            new DetailPrototype(),
            new DetailPrototype(),
            new DetailPrototype(),
            new DetailPrototype(),
            new DetailPrototype(),
            new DetailPrototype(),
            new DetailPrototype(),
            new DetailPrototype(),
        };

        detailPrototypes[0].usePrototypeMesh = false;
        detailPrototypes[1].usePrototypeMesh = false;
        detailPrototypes[2].usePrototypeMesh = false;
        detailPrototypes[4].usePrototypeMesh = false;
        detailPrototypes[5].usePrototypeMesh = false;
        detailPrototypes[6].usePrototypeMesh = false;
        detailPrototypes[7].usePrototypeMesh = false;
        detailPrototypes[8].usePrototypeMesh = false;
        detailPrototypes[9].usePrototypeMesh = false;

        detailPrototypes[0].renderMode = DetailRenderMode.Grass;
        detailPrototypes[1].renderMode = DetailRenderMode.Grass;
        detailPrototypes[2].renderMode = DetailRenderMode.Grass;
        detailPrototypes[3].renderMode = DetailRenderMode.Grass;
        detailPrototypes[4].renderMode = DetailRenderMode.Grass;
        detailPrototypes[5].renderMode = DetailRenderMode.Grass;
        detailPrototypes[6].renderMode = DetailRenderMode.Grass;
        detailPrototypes[7].renderMode = DetailRenderMode.Grass;
        detailPrototypes[8].renderMode = DetailRenderMode.Grass;
        detailPrototypes[9].renderMode = DetailRenderMode.Grass;

        detailPrototypes[0].prototypeTexture = DetailTextures[0];
        detailPrototypes[1].prototypeTexture = DetailTextures[1];
        detailPrototypes[2].prototypeTexture = DetailTextures[2];
        detailPrototypes[3].prototypeTexture = DetailTextures[3];
        detailPrototypes[4].prototypeTexture = DetailTextures[4];
        detailPrototypes[5].prototypeTexture = DetailTextures[5];
        detailPrototypes[6].prototypeTexture = DetailTextures[6];
        detailPrototypes[7].prototypeTexture = DetailTextures[7];
        detailPrototypes[8].prototypeTexture = DetailTextures[8];
        detailPrototypes[9].prototypeTexture = DetailTextures[9];

        // Prototype i takes settings group i + 1; for example, prototype 9 reads the Texture10
        // fields.
        detailPrototypes[0].minWidth = Texture1MinWidth;
        detailPrototypes[0].maxWidth = Texture1MaxWidth;
        detailPrototypes[0].minHeight = Texture1MinHeight;
        detailPrototypes[0].maxHeight = Texture1MaxHeight;
        detailPrototypes[0].healthyColor = Texture1HealthyColor;
        detailPrototypes[0].dryColor = Texture1DryColor;

        detailPrototypes[1].minWidth = Texture2MinWidth;
        detailPrototypes[1].maxWidth = Texture2MaxWidth;
        detailPrototypes[1].minHeight = Texture2MinHeight;
        detailPrototypes[1].maxHeight = Texture2MaxHeight;
        detailPrototypes[1].healthyColor = Texture2HealthyColor;
        detailPrototypes[1].dryColor = Texture2DryColor;

        detailPrototypes[2].minWidth = Texture3MinWidth;
        detailPrototypes[2].maxWidth = Texture3MaxWidth;
        detailPrototypes[2].minHeight = Texture3MinHeight;
        detailPrototypes[2].maxHeight = Texture3MaxHeight;
        detailPrototypes[2].healthyColor = Texture3HealthyColor;
        detailPrototypes[2].dryColor = Texture3DryColor;

        detailPrototypes[3].minWidth = Texture4MinWidth;
        detailPrototypes[3].maxWidth = Texture4MaxWidth;
        detailPrototypes[3].minHeight = Texture4MinHeight;
        detailPrototypes[3].maxHeight = Texture4MaxHeight;
        detailPrototypes[3].healthyColor = Texture4HealthyColor;
        detailPrototypes[3].dryColor = Texture4DryColor;

        detailPrototypes[4].minWidth = Texture5MinWidth;
        detailPrototypes[4].maxWidth = Texture5MaxWidth;
        detailPrototypes[4].minHeight = Texture5MinHeight;
        detailPrototypes[4].maxHeight = Texture5MaxHeight;
        detailPrototypes[4].healthyColor = Texture5HealthyColor;
        detailPrototypes[4].dryColor = Texture5DryColor;

        detailPrototypes[5].minWidth = Texture6MinWidth;
        detailPrototypes[5].maxWidth = Texture6MaxWidth;
        detailPrototypes[5].minHeight = Texture6MinHeight;
        detailPrototypes[5].maxHeight = Texture6MaxHeight;
        detailPrototypes[5].healthyColor = Texture6HealthyColor;
        detailPrototypes[5].dryColor = Texture6DryColor;

        detailPrototypes[6].minWidth = Texture7MinWidth;
        detailPrototypes[6].maxWidth = Texture7MaxWidth;
        detailPrototypes[6].minHeight = Texture7MinHeight;
        detailPrototypes[6].maxHeight = Texture7MaxHeight;
        detailPrototypes[6].healthyColor = Texture7HealthyColor;
        detailPrototypes[6].dryColor = Texture7DryColor;

        detailPrototypes[7].minWidth = Texture8MinWidth;
        detailPrototypes[7].maxWidth = Texture8MaxWidth;
        detailPrototypes[7].minHeight = Texture8MinHeight;
        detailPrototypes[7].maxHeight = Texture8MaxHeight;
        detailPrototypes[7].healthyColor = Texture8HealthyColor;
        detailPrototypes[7].dryColor = Texture8DryColor;

        detailPrototypes[8].minWidth = Texture9MinWidth;
        detailPrototypes[8].maxWidth = Texture9MaxWidth;
        detailPrototypes[8].minHeight = Texture9MinHeight;
        detailPrototypes[8].maxHeight = Texture9MaxHeight;
        detailPrototypes[8].healthyColor = Texture9HealthyColor;
        detailPrototypes[8].dryColor = Texture9DryColor;

        detailPrototypes[9].minWidth = Texture10MinWidth;
        detailPrototypes[9].maxWidth = Texture10MaxWidth;
        detailPrototypes[9].minHeight = Texture10MinHeight;
        detailPrototypes[9].maxHeight = Texture10MaxHeight;
        detailPrototypes[9].healthyColor = Texture10HealthyColor;
        detailPrototypes[9].dryColor = Texture10DryColor;

        // Replaces the list with all ten prototypes, so detail layer indices 0 to 9 map to them in
        // order.
        terrain.GetComponent<Terrain>().terrainData.detailPrototypes = detailPrototypes;
    }


    /// <summary>
    /// Refreshes only prototype 2 on every assigned terrain and leaves the terrain's other
    /// prototypes in place.
    /// </summary>
    [ExecuteInEditMode]
    public void SetStdGrassPrototypeClick()
    {
        if (Terrain1 != null)
        {
            SetStdGrassPrototype(Terrain1);
        }
        if (Terrain2 != null)
        {
            SetStdGrassPrototype(Terrain2);
        }
        if (Terrain3 != null)
        {
            SetStdGrassPrototype(Terrain3);
        }
        if (Terrain4 != null)
        {
            SetStdGrassPrototype(Terrain4);
        }
        if (Terrain5 != null)
        {
            SetStdGrassPrototype(Terrain5);
        }
        if (Terrain6 != null)
        {
            SetStdGrassPrototype(Terrain6);
        }
        if (Terrain7 != null)
        {
            SetStdGrassPrototype(Terrain7);
        }
        if (Terrain8 != null)
        {
            SetStdGrassPrototype(Terrain8);
        }
    }

    /// <summary>
    /// Edits the terrain's current list instead of rebuilding it. The terrain must already hold at
    /// least three prototypes, or the write to index 2 throws.
    /// </summary>
    void SetStdGrassPrototype(Terrain terrain)
    {
        DetailPrototype[] detailPrototypes = terrain.terrainData.detailPrototypes;

        // A new object replaces entry 2, so any property not set below takes DetailPrototype's
        // default value.
        detailPrototypes[2] = new DetailPrototype();
        detailPrototypes[2].usePrototypeMesh = false;
        detailPrototypes[2].prototypeTexture = DetailTextures[2];
        detailPrototypes[2].minWidth = Texture3MinWidth;
        detailPrototypes[2].maxWidth = Texture3MaxWidth;
        detailPrototypes[2].minHeight = Texture3MinHeight;
        detailPrototypes[2].maxHeight = Texture3MaxHeight;
        detailPrototypes[2].healthyColor = Texture3HealthyColor;
        detailPrototypes[2].dryColor = Texture3DryColor;

        // Writing the array back is the step that applies the replaced entry to the terrain data.
        terrain.terrainData.detailPrototypes = detailPrototypes;
    }

    /// <summary>
    /// Runs grass generation on every assigned terrain. Each terrain draws its own random values,
    /// so results differ between terrains and between runs.
    /// </summary>
    [ExecuteInEditMode]
    public void AutoGenStdGrassDetailsClick()
    {
        if (Terrain1 != null)
        {
            AutoGenGrass(Terrain1);
        }
        if (Terrain2 != null)
        {
            AutoGenGrass(Terrain2);
        }
        if (Terrain3 != null)
        {
            AutoGenGrass(Terrain3);
        }
        if (Terrain4 != null)
        {
            AutoGenGrass(Terrain4);
        }
        if (Terrain5 != null)
        {
            AutoGenGrass(Terrain5);
        }
        if (Terrain6 != null)
        {
            AutoGenGrass(Terrain6);
        }
        if (Terrain7 != null)
        {
            AutoGenGrass(Terrain7);
        }
        if (Terrain8 != null)
        {
            AutoGenGrass(Terrain8);
        }
    }

    /// <summary>
    /// Builds a new density grid for the target layer. A cell receives grass only if four tests
    /// pass: its height is in range, splat layers 1 and 2 are faint there, detail layers 0 to 2 are
    /// empty there, and a random draw succeeds. Accepted cells either seed or extend a clump, and
    /// the finished grid then replaces the target layer.
    /// </summary>
    void AutoGenGrass(Terrain terrain)
    {
        // Converts a detail-grid coordinate to an alphamap coordinate. For example, an alphamap
        // width of 512 and a detail width of 1024 give 0.5, so detail cell (100, 200) reads splat
        // cell (50, 100).
        float modSplattamapRatio = ((float)(terrain.terrainData.alphamapWidth)) / ((float)(terrain.terrainData.detailWidth));

        // Writes both resolutions and the ratio to the console on every call, once per terrain.
        Debug.Log(terrain.terrainData.alphamapWidth);
        Debug.Log(terrain.terrainData.detailWidth);
        Debug.Log(modSplattamapRatio);

        // The whole splat map is fetched once and indexed [first, second, layer]. Only layers 1
        // and 2 are read, so the terrain needs at least three alphamap layers or the lookups
        // throw.
        float[,,] splatMaps = terrain.terrainData.GetAlphamaps(0, 0, terrain.terrainData.alphamapWidth, terrain.terrainData.alphamapHeight);

        // The grid starts at all zeros, so every cell not accepted below ends up empty in the
        // written layer, and whatever that layer held before is replaced.
        int[,] detailLayerPaddies = new int[terrain.terrainData.detailWidth, terrain.terrainData.detailWidth];

        // Current contents of detail layers 0 to 2. A cell that already holds any detail on one of
        // these layers is never given new grass.
        int[,] detailLayerOne = terrain.terrainData.GetDetailLayer(0, 0, terrain.terrainData.detailWidth, terrain.terrainData.detailWidth, 0);
        int[,] detailLayerCotton = terrain.terrainData.GetDetailLayer(0, 0, terrain.terrainData.detailWidth, terrain.terrainData.detailWidth, 1);
        int[,] detailLayerYams = terrain.terrainData.GetDetailLayer(0, 0, terrain.terrainData.detailWidth, terrain.terrainData.detailWidth, 2);

        // Heights are sampled by scaling detail coordinates onto the heightmap grid.
        float[,] heights = terrain.terrainData.GetHeights(0, 0, terrain.terrainData.heightmapWidth, terrain.terrainData.heightmapHeight);
        // Maps detail indices onto heightmap samples. For example, a heightmap of 513 and a detail
        // width of 1024 give 512 / 1024 = 0.5, so x = 100 reads hx = 50.
        float heightRatioX = ((float)(terrain.terrainData.heightmapHeight - 1)) / ((float)(terrain.terrainData.detailWidth));
        float heightRatioY = ((float)(terrain.terrainData.heightmapWidth - 1)) / ((float)(terrain.terrainData.detailHeight));

        bool allowPadddyPlacement;
        // The last row and column are not visited and keep their zero value.
        for (int x = 0; x < terrain.terrainData.detailWidth - 1; x++)
        {
            for (int y = 0; y < terrain.terrainData.detailHeight - 1; y++)
            {
                allowPadddyPlacement = false;

                // Both layers are read at the same rounded splat coordinate, and each value is a
                // blend weight from 0 to 1.
                float texture1ValueSplat = splatMaps[Mathf.RoundToInt(modSplattamapRatio * x), Mathf.RoundToInt(modSplattamapRatio * y), 1];
                float texture2ValueSplat = splatMaps[Mathf.RoundToInt(modSplattamapRatio * x), Mathf.RoundToInt(modSplattamapRatio * y), 2];
                int hx = Mathf.RoundToInt(heightRatioX * x);
                int hy = Mathf.RoundToInt(heightRatioY * y);

                // Heights are normalised to 0-1, so multiplying by heightmapScale.y gives world
                // units before 30 is subtracted. The x >= 1 and y >= 1 tests keep the x - 1 and y
                // - 1 writes inside the grid. Random.value is drawn only when the earlier terms
                // pass, because && stops at the first false term.
                if (((heights[hx, hy] * terrain.terrainData.heightmapScale.y) - 30f >= MinDetailHeight) && ((heights[hx, hy] * terrain.terrainData.heightmapScale.y) - 30f <= MaxDetailHeight) && (texture1ValueSplat <= 0.2f) && (texture2ValueSplat <= 0.1f) && (detailLayerOne[x, y] <= 0) && (detailLayerCotton[x, y] <= 0) && (detailLayerYams[x, y] <= 0) && (Random.value < GrassFrequency) && (x >= 1) && (y >= 1))
                {
                    // If the diagonal neighbour already holds grass, this cell becomes a denser
                    // continuation. With detailCountPerDetailPixel 4 and GrassFactor 1, it gets
                    // round(4 x 0.5..4), which is 2 to 16.
                    if (detailLayerPaddies[x - 1, y - 1] >= 1)
                    {
                        detailLayerPaddies[x, y] = Mathf.RoundToInt(detailCountPerDetailPixel * Random.Range(GrassFactor * 0.5f, GrassFactor * 4f));
                    }
                    else
                    {
                        // Otherwise a new 2x2 clump is seeded. This cell and cells (x-1, y), (x-1,
                        // y-1) and (x, y-1) each get round(count x 0..GrassFactor), overwriting
                        // any values earlier iterations gave them.
                        detailLayerPaddies[x, y] = Mathf.RoundToInt(detailCountPerDetailPixel * Random.Range(0f, GrassFactor));
                        detailLayerPaddies[x - 1, y] = Mathf.RoundToInt(detailCountPerDetailPixel * Random.Range(0f, GrassFactor));
                        detailLayerPaddies[x - 1, y - 1] = Mathf.RoundToInt(detailCountPerDetailPixel * Random.Range(0f, GrassFactor));
                        detailLayerPaddies[x, y - 1] = Mathf.RoundToInt(detailCountPerDetailPixel * Random.Range(0f, GrassFactor));
                    }
                }
            }
        }
        // Writes the whole grid from the origin into the one-based target layer; for example,
        // DetailTextureToPlace 4 writes layer 3.
        terrain.terrainData.SetDetailLayer(0, 0, DetailTextureToPlace - 1, detailLayerPaddies);
    }

    void AutoGenStdGrassDetails(Terrain terrain)
    {

    }

    /// <summary>
    /// Applies the four wind settings to every assigned terrain. This overload is public, while the
    /// per-terrain overload that shares its name is private.
    /// </summary>
    [ExecuteInEditMode]
    public void SetTerrainWindClick()
    {
        if (Terrain1 != null)
        {
            SetTerrainWindClick(Terrain1);
        }
        if (Terrain2 != null)
        {
            SetTerrainWindClick(Terrain2);
        }
        if (Terrain3 != null)
        {
            SetTerrainWindClick(Terrain3);
        }
        if (Terrain4 != null)
        {
            SetTerrainWindClick(Terrain4);
        }
        if (Terrain5 != null)
        {
            SetTerrainWindClick(Terrain5);
        }
        if (Terrain6 != null)
        {
            SetTerrainWindClick(Terrain6);
        }
        if (Terrain7 != null)
        {
            SetTerrainWindClick(Terrain7);
        }
        if (Terrain8 != null)
        {
            SetTerrainWindClick(Terrain8);
        }
    }

    /// <summary>
    /// Overwrites the terrain data's waving-grass values with the current field values, which are
    /// neither scaled nor clamped.
    /// </summary>
    void SetTerrainWindClick(Terrain terrain)
    {
        terrain.terrainData.wavingGrassSpeed = GrassWindSpeed;
        terrain.terrainData.wavingGrassAmount = GrassWindAmount;
        terrain.terrainData.wavingGrassStrength = GrassWindStrength;
        terrain.terrainData.wavingGrassTint = GrassWindTint;
    }

    // INITIALIZE

    [ExecuteInEditMode]
    void Awake()
    {
        // Because of the class attribute, this runs in edit mode too, so Instance is available to
        // callers at editor time.
        Instance = this;
    }

    void Start()
    {
    }

    void Update()
    {

    }
}
