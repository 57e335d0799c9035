/*
 * Edits detail density on a terrain's detail layers around a point. ConvertPosition must run
 * first: it stores the terrain and turns a world position into detail-grid indices. Each Field
 * method then reads the whole chosen layer, changes a square of cells around those stored indices,
 * and writes the full layer back. Cells outside the grid are skipped, so a point near an edge
 * edits a clipped square. The two private passes instead visit every cell of a layer.
 */
using UnityEngine;

public class TerrainDetailMod : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; the instance that wakes last is the one kept.
    /// </summary>
    public static TerrainDetailMod Instance;

    private Vector3 TerrainPositionTranslated;
    private Terrain Terrain;
    /// <summary>
    /// Subtracted from both grid coordinates in ConvertPosition, which moves the edit centre one
    /// cell toward the grid origin.
    /// </summary>
    private int Offset = 1;
    /// <summary>
    /// Centre of the edit square. Every Field method shares it, and only ConvertPosition updates
    /// it.
    /// </summary>
    private int TerrainCoordPosX;
    private int TerrainCoordPosY;
    private int WellGrassCounter;

    public DetailPrototype Cotton;
    public DetailPrototype Tobacco;
    public DetailPrototype Sugar;
    public DetailPrototype Yams;

    public void ConvertPosition(Vector3 position, Terrain terrain)
    {
        Terrain = terrain;
        // Normalises the position to 0-1 across the terrain. For example, a terrain at x = 0 with
        // size 200 and detailWidth 512 maps x = 50 to 0.25, and then 0.25 x 512 - 1 gives 127.
        TerrainPositionTranslated.x = (position.x - terrain.transform.position.x) / terrain.terrainData.size.x;
        TerrainPositionTranslated.z = (position.z - terrain.transform.position.z) / terrain.terrainData.size.z;

        TerrainCoordPosX = Mathf.RoundToInt(TerrainPositionTranslated.x * terrain.terrainData.detailWidth - Offset);
        TerrainCoordPosY = Mathf.RoundToInt(TerrainPositionTranslated.z * terrain.terrainData.detailHeight - Offset);
    }

    /// <summary>
    /// Zeroes a 5x5 block around the converted point; cells outside the detail grid are skipped.
    /// </summary>
    public void FieldClearGrassAllSecttions(int layer)
    {
        // Terrains with fewer than three splat layers are left untouched.
        if (Terrain.terrainData.alphamapLayers >= 3)
        {
            int[,] detailLayer = Terrain.terrainData.GetDetailLayer(0, 0, Terrain.terrainData.detailWidth, Terrain.terrainData.detailHeight, layer);

            for (int y = TerrainCoordPosY - 2; y <= TerrainCoordPosY + 2; y++)
            {
                for (int x = TerrainCoordPosX - 2; x <= TerrainCoordPosX + 2; x++)
                {
                    if (x < 0 || y < 0 || y >= detailLayer.GetLength(0) || x >= detailLayer.GetLength(1))
                        continue;
                    // Indexed [y, x], as are the Field methods below.
                    detailLayer[y, x] = 0;
                }
            }

            Terrain.terrainData.SetDetailLayer(0, 0, layer, detailLayer);
        }
    }

    /// <summary>
    /// Adds 16 to every cell of a 13x13 square (centre plus or minus 6) around the stored
    /// coordinates. Repeated calls keep adding, so two calls turn 0 into 32.
    /// </summary>
    public void FieldPlantSeedlings(Vector3 position, int layer)
    {
        int[,] detailLayer = Terrain.terrainData.GetDetailLayer(0, 0, Terrain.terrainData.detailWidth, Terrain.terrainData.detailHeight, layer);

        for (int y = TerrainCoordPosY - 6; y <= TerrainCoordPosY + 6; y++)
        {
            for (int x = TerrainCoordPosX - 6; x <= TerrainCoordPosX + 6; x++)
            {
                if (x < 0 || y < 0 || y >= detailLayer.GetLength(0) || x >= detailLayer.GetLength(1))
                    continue;
                detailLayer[y, x] = detailLayer[y, x] + 16;
            }
        }

        Terrain.terrainData.SetDetailLayer(0, 0, layer, detailLayer);
    }

    /// <summary>
    /// Uses the same 13x13 square and the same +16 step as FieldPlantSeedlings.
    /// </summary>
    public void FieldGrowth(Vector3 position, int layer)
    {
        int[,] detailLayer = Terrain.terrainData.GetDetailLayer(0, 0, Terrain.terrainData.detailWidth, Terrain.terrainData.detailHeight, layer);

        for (int y = TerrainCoordPosY - 6; y <= TerrainCoordPosY + 6; y++)
        {
            for (int x = TerrainCoordPosX - 6; x <= TerrainCoordPosX + 6; x++)
            {
                if (x < 0 || y < 0 || y >= detailLayer.GetLength(0) || x >= detailLayer.GetLength(1))
                    continue;
                detailLayer[y, x] = detailLayer[y, x] + 16;
            }
        }

        Terrain.terrainData.SetDetailLayer(0, 0, layer, detailLayer);
    }

    /// <summary>
    /// Only cells holding at least 1 change, and each loses 2 per call; for example, 16 becomes 14.
    /// Empty cells stay at 0.
    /// </summary>
    public void FieldHarvest(Vector3 position, int layer)
    {
        int[,] detailLayer = Terrain.terrainData.GetDetailLayer(0, 0, Terrain.terrainData.detailWidth, Terrain.terrainData.detailHeight, layer);

        for (int y = TerrainCoordPosY - 6; y <= TerrainCoordPosY + 6; y++)
        {
            for (int x = TerrainCoordPosX - 6; x <= TerrainCoordPosX + 6; x++)
            {
                if (x < 0 || y < 0 || y >= detailLayer.GetLength(0) || x >= detailLayer.GetLength(1))
                    continue;
                if (detailLayer[y, x] >= 1)
                {
                    detailLayer[y, x] -= 2;
                }
            }
        }

        Terrain.terrainData.SetDetailLayer(0, 0, layer, detailLayer);
    }

    /// <summary>
    /// Sets every positive cell of the 13x13 square to 0 and leaves the other cells as they are.
    /// </summary>
    public void FieldRemoveSeedlings(Vector3 position, int layer)
    {
        int[,] detailLayer = Terrain.terrainData.GetDetailLayer(0, 0, Terrain.terrainData.detailWidth, Terrain.terrainData.detailHeight, layer);

        for (int y = TerrainCoordPosY - 6; y <= TerrainCoordPosY + 6; y++)
        {
            for (int x = TerrainCoordPosX - 6; x <= TerrainCoordPosX + 6; x++)
            {
                if (x < 0 || y < 0 || y >= detailLayer.GetLength(0) || x >= detailLayer.GetLength(1))
                    continue;
                if (detailLayer[y, x] >= 1)
                {
                    detailLayer[y, x] = 0;
                }
            }
        }

        Terrain.terrainData.SetDetailLayer(0, 0, layer, detailLayer);
    }

    /// <summary>
    /// Raises every cell above 0 by 1 across the whole layer. Empty cells stay empty, so this pass
    /// never adds detail to a new cell.
    /// </summary>
    private void GrassGrowthAllPatches(int layer)
    {
        int[,] detailLayer = Terrain.terrainData.GetDetailLayer(0, 0, Terrain.terrainData.detailWidth, Terrain.terrainData.detailHeight, layer);

        for (int y = 0; y < Terrain.terrainData.detailHeight; y++)
        {
            for (int x = 0; x < Terrain.terrainData.detailWidth; x++)
            {
                if (detailLayer[x, y] > 0)
                {
                    detailLayer[x, y] = detailLayer[x, y] + 1;
                }
            }
        }

        Terrain.terrainData.SetDetailLayer(0, 0, layer, detailLayer);
    }

    /// <summary>
    /// Lowers every cell holding 2 or more by 1. Cells at 1 are left as they are, so this pass
    /// alone never empties a cell.
    /// </summary>
    private void DroughtDecreaseAllPatches(int layer)
    {
        int[,] detailLayer = Terrain.terrainData.GetDetailLayer(0, 0, Terrain.terrainData.detailWidth, Terrain.terrainData.detailHeight, layer);

        for (int y = 0; y < Terrain.terrainData.detailHeight; y++)
        {
            for (int x = 0; x < Terrain.terrainData.detailWidth; x++)
            {
                if (detailLayer[x, y] >= 2)
                {
                    detailLayer[x, y] = detailLayer[x, y] - 1;
                }

            }
        }

        Terrain.terrainData.SetDetailLayer(0, 0, layer, detailLayer);
    }

    // INITIALIZE

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }
}
