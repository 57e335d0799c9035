/*
 * Routes terrain edits on TerrainMain to modifier components. Each farming call first hands the
 * world position to the TerrainTextureMod or TerrainDetailMod singleton for conversion, then calls
 * the matching operation. Digging and height lookups go through the FromTerrainHeightMod reference
 * assigned in the Inspector. Instance is set in Awake, so other scripts can reach this object only
 * after it has awoken. SetObjectToTerrainHeight moves an object onto the terrain surface.
 */
using Unity.Collections;
using UnityEngine;

public class TerrainModManager : MonoBehaviour
{
    public static TerrainModManager Instance;

    public TerrainHeightMod FromTerrainHeightMod;
    public TerrainTextureMod FromTerrainTextureMod;

    public Vector3 PositionToMod;

    public Terrain TerrainMain; //Main Map; Not Home Island

    public bool TerrainDigActive = false;
    public bool TerrainRaiseActive = false;

    public static Vector3 DigPosition;
    public static Vector3 TerrainPositionTranslated;

    public static int TerrainDigCoordPosX;
    public static int TerrainDigCoordPosY;

    public int DigPosX;
    public int DigPosY;

    private int xBase;
    private int yBase;
    private int xRes;
    private int yRes;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }

    public void SetMainTerrain()
    {

    }

    /// <summary>
    /// ConvertToTerrainInts must run first because it stores the alphamap indices in DigPosX and
    /// DigPosY on the texture singleton, and FieldTextureChange reads them to centre its 13x13
    /// blend.
    /// </summary>
    public void PlowField(Vector3 position)
    {
        TerrainTextureMod.Instance.ConvertToTerrainInts(position, TerrainMain);
        TerrainTextureMod.Instance.FieldTextureChange(TerrainMain);
    }

    public void PlantSeedlings(Vector3 position)
    {
        TerrainDetailMod.Instance.ConvertPosition(position, TerrainMain);
        TerrainDetailMod.Instance.FieldPlantSeedlings(position, 4);
    }
    public void FieldGrowth(Vector3 fieldposition, int fieldtype)
    {
        // Seedlings are cleared with the constant 4 first; that call does its own conversion, so
        // the position is converted again below before growth.
        FieldRemoveSeedlings(fieldposition, 4);

        TerrainDetailMod.Instance.ConvertPosition(fieldposition, TerrainMain);
        TerrainDetailMod.Instance.FieldGrowth(PlayerMotor.PlayerPos, fieldtype);
    }
    public void FieldRemoveSeedlings(Vector3 fieldposition, int fieldtype)
    {
        TerrainDetailMod.Instance.ConvertPosition(fieldposition, TerrainMain);
        TerrainDetailMod.Instance.FieldRemoveSeedlings(fieldposition, fieldtype);
    }
    public void FieldHarvest(Vector3 fieldposition, int fieldtype)
    {
        TerrainDetailMod.Instance.ConvertPosition(fieldposition, TerrainMain);
        TerrainDetailMod.Instance.FieldHarvest(fieldposition, fieldtype);
    }

    public void Dig(Vector3 positiontomod, Terrain terrain, float pickaxechargetime)
    {
        // The position is converted before Dig runs, and Dig receives only the charge time.
        FromTerrainHeightMod.ConvertVectorToTerrainInts(positiontomod, terrain);
        FromTerrainHeightMod.Dig(pickaxechargetime);
    }
    public float GetTerrainHeight(Vector3 position)
    {
        // Only x and z are passed, so the y of position has no effect.
        return FromTerrainHeightMod.TerrainHeight(position.x, position.z);
    }
    public void DynamiteExplosionDig(Vector3 positiontomod, Terrain terrain, float dynamitepower)
    {

    }

    //for Home Island Terrain; to move objects (like waterfall) to terrain contours; needed for PlayerMove feeling

    public void SetObjectToTerrainHeight(GameObject moveobject)
    {
        // The world offset is divided by the terrain size to give a 0..1 fraction. For example, an
        // object at x 150 on a terrain at x 100 with size.x 200 gives 0.25, and a heightmapWidth
        // of 513 then rounds 128.25 to index 128.
        TerrainPositionTranslated.x = (moveobject.transform.position.x - TerrainMain.transform.position.x) / TerrainMain.terrainData.size.x; //THIS CODE TO GET THE PLAYER POSITION RELATIVE ON THE TERRAIN BASED ON X && Z
        TerrainPositionTranslated.z = (moveobject.transform.position.z - TerrainMain.transform.position.z) / TerrainMain.terrainData.size.z; //THIS CODE TO GET THE PLAYER POSITION RELATIVE ON THE TERRAIN BASED ON X && Z

        int posXInTerrain = Mathf.RoundToInt(TerrainPositionTranslated.x * TerrainMain.terrainData.heightmapWidth); //Relative X's in Height Map
        int posYInTerrain = Mathf.RoundToInt(TerrainPositionTranslated.z * TerrainMain.terrainData.heightmapHeight); //Relative Y's in Height Map

        // GetHeight is relative to the terrain, so the terrain's own y is added to it, while the
        // object's x and z are kept.
        moveobject.transform.position = new Vector3(moveobject.transform.position.x, TerrainMain.terrainData.GetHeight(posXInTerrain, posYInTerrain) + TerrainMain.transform.position.y, moveobject.transform.position.z);
    }

}
