/*
 * Turns a world position into heightmap indices and lowers the terrain there.
 * ConvertVectorToTerrainInts stores the target terrain and the indices in fields, and Dig edits
 * the heightmap at those stored indices, so the conversion must come first. TerrainHeight also
 * runs the conversion on the main terrain, which moves the point that the next Dig will lower.
 */
using UnityEngine;

public class TerrainHeightMod : MonoBehaviour
{
    public TerrainModManager FromTerrainModManager;
    /// <summary>
    /// Allocated in Start, so it is null until then.
    /// </summary>
    public float[,] DigLocations;

    public int DigPosX;
    public int DigPosY;
    public float DigDepthFactor;
    public float MaxDigDepth = 0.0083333f;
    public float MaxRaiseHeight = 0.01f;

    private float FieldHeight;
    public int FieldRangeX;
    public int FieldRangeY;
    private int FieldRangeEdgeX;
    private int FieldRangeEdgeY;

    public static Vector3 DigPosition;
    public static Vector3 TerrainPositionTranslated;
    private int Offset = 1;
    private float DepthAtDig;
    /// <summary>
    /// The terrain of the last conversion, which Dig then lowers.
    /// </summary>
    private Terrain Terrain;


    /// <summary>
    /// A null terrain falls back to FromTerrainModManager.TerrainMain, which must then be assigned.
    /// DigPosX comes from the z axis and DigPosY from x because the heights array is indexed [z,
    /// x]. For example, a terrain at the origin with size 1000 and heightmap 513 maps (250, 0, 400)
    /// to DigPosX = round(0.4 x 513) = 205 and DigPosY = round(0.25 x 513) = 128.
    /// </summary>
    public void ConvertVectorToTerrainInts(Vector3 position, Terrain terrain)
    {
        if (terrain == null)
        {
            Terrain = FromTerrainModManager.TerrainMain;
            TerrainPositionTranslated.x = (position.x - FromTerrainModManager.TerrainMain.transform.position.x) / FromTerrainModManager.TerrainMain.terrainData.size.x;
            TerrainPositionTranslated.z = (position.z - FromTerrainModManager.TerrainMain.transform.position.z) / FromTerrainModManager.TerrainMain.terrainData.size.z;

            DigPosX = Mathf.RoundToInt(TerrainPositionTranslated.z * FromTerrainModManager.TerrainMain.terrainData.heightmapWidth);
            DigPosY = Mathf.RoundToInt(TerrainPositionTranslated.x * FromTerrainModManager.TerrainMain.terrainData.heightmapHeight);
        }
        else
        {
            Terrain = terrain;
            TerrainPositionTranslated.x = (position.x - terrain.transform.position.x) / terrain.terrainData.size.x;
            TerrainPositionTranslated.z = (position.z - terrain.transform.position.z) / terrain.terrainData.size.z;

            DigPosX = Mathf.RoundToInt(TerrainPositionTranslated.z * terrain.terrainData.heightmapWidth);
            DigPosY = Mathf.RoundToInt(TerrainPositionTranslated.x * terrain.terrainData.heightmapHeight);
        }
    }

    /// <summary>
    /// GetHeight takes the x sample first, so DigPosY is passed before DigPosX, and the result is a
    /// height in world units. Calling this also points the next Dig at this spot on the main
    /// terrain.
    /// </summary>
    public float TerrainHeight(float posx, float posz)
    {
        ConvertVectorToTerrainInts(new Vector3(posx, 0, posz), FromTerrainModManager.TerrainMain);
        return FromTerrainModManager.TerrainMain.terrainData.GetHeight(DigPosY, DigPosX);
    }

    /// <summary>
    /// Lowers a 3x3 block: the centre by 1.5x the depth, edges by 1x and corners by 0.85x, each
    /// scaled by charge time; a dig whose block would leave the heightmap is skipped.
    /// </summary>
    public void Dig(float pickaxechargetime)
    {
        // Heights here are normalised fractions of the terrain height. For example, DigDepthFactor
        // 0.002 with a charge time of 2 lowers the centre by 0.006, the edges by 0.004 and the
        // corners by 0.0034. The whole heightmap is read and written on every dig.
        float[,] heights = Terrain.terrainData.GetHeights(0, 0, Terrain.terrainData.heightmapWidth, Terrain.terrainData.heightmapHeight);
        // Keeps every plus-or-minus-1 neighbour index inside the array.
        if (DigPosX < 1 || DigPosY < 1 || DigPosX >= heights.GetLength(0) - 1 || DigPosY >= heights.GetLength(1) - 1)
            return;

        heights[DigPosX, DigPosY] = heights[DigPosX, DigPosY] - (DigDepthFactor * 1.5f * pickaxechargetime);
        heights[DigPosX + 1, DigPosY] = heights[DigPosX + 1, DigPosY] - (DigDepthFactor * pickaxechargetime);
        heights[DigPosX, DigPosY + 1] = heights[DigPosX, DigPosY + 1] - (DigDepthFactor * pickaxechargetime);
        heights[DigPosX + 1, DigPosY + 1] = heights[DigPosX + 1, DigPosY + 1] - (DigDepthFactor * 0.85f * pickaxechargetime);
        heights[DigPosX - 1, DigPosY + 1] = heights[DigPosX - 1, DigPosY + 1] - (DigDepthFactor * 0.85f * pickaxechargetime);
        heights[DigPosX - 1, DigPosY - 1] = heights[DigPosX - 1, DigPosY - 1] - (DigDepthFactor * 0.85f * pickaxechargetime);
        heights[DigPosX, DigPosY - 1] = heights[DigPosX, DigPosY - 1] - (DigDepthFactor * pickaxechargetime);
        heights[DigPosX + 1, DigPosY - 1] = heights[DigPosX + 1, DigPosY - 1] - (DigDepthFactor * 0.85f * pickaxechargetime);
        heights[DigPosX - 1, DigPosY] = heights[DigPosX - 1, DigPosY] - (DigDepthFactor * pickaxechargetime);

        Terrain.terrainData.SetHeights(0, 0, heights);
    }

    void Start()
    {
        DigLocations = new float[513, 513];
    }
}
