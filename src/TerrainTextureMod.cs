using UnityEngine;

/// <summary>
/// Paints alphamap layers 0 and 1 around a stored alphamap index pair.
/// </summary>
public class TerrainTextureMod : MonoBehaviour
{
    public static TerrainTextureMod Instance;

    private int OffSet = 0;


    public int DigPosX;
    public int DigPosY;

    private Vector3 TerrainPositionTranslated;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }

    public void ConvertToTerrainInts(Vector3 position, Terrain terrain)
    {
        if(terrain == null)
        {
            TerrainPositionTranslated.x = (position.x - terrain.transform.position.x) / terrain.terrainData.size.x; //THIS CODE TO GET THE PLAYER POSITION RELATIVE ON THE TERRAIN BASED ON X && Z
            TerrainPositionTranslated.z = (position.z - terrain.transform.position.z) / terrain.terrainData.size.z; //THIS CODE TO GET THE PLAYER POSITION RELATIVE ON THE TERRAIN BASED ON X && Z

            // Alphamap arrays are indexed [row, column], so z scales into DigPosX and x into
            // DigPosY, matching alphafetch[x, y, layer] below.
            DigPosX = Mathf.RoundToInt(TerrainPositionTranslated.z * terrain.terrainData.alphamapWidth);
            DigPosY = Mathf.RoundToInt(TerrainPositionTranslated.x * terrain.terrainData.alphamapHeight);
        }
        else
        {

            TerrainPositionTranslated.x = (position.x - terrain.transform.position.x) / terrain.terrainData.size.x; //THIS CODE TO GET THE PLAYER POSITION RELATIVE ON THE TERRAIN BASED ON X && Z
            TerrainPositionTranslated.z = (position.z - terrain.transform.position.z) / terrain.terrainData.size.z; //THIS CODE TO GET THE PLAYER POSITION RELATIVE ON THE TERRAIN BASED ON X && Z

            DigPosX = Mathf.RoundToInt(TerrainPositionTranslated.z * terrain.terrainData.alphamapWidth);
            DigPosY = Mathf.RoundToInt(TerrainPositionTranslated.x * terrain.terrainData.alphamapHeight);

        }
    }

    /// <summary>
    /// Rewrites a 5x5 block of alphamap cells centred on the dig index; cells that fall outside
    /// the array are skipped.
    /// </summary>
    public void DigTextureChange(Terrain terrain)
    {
        float[,,] alphafetch = terrain.terrainData.GetAlphamaps(0, 0, terrain.terrainData.alphamapWidth, terrain.terrainData.alphamapHeight);

        for (int y = DigPosY - OffSet - 2; y <= DigPosY - OffSet + 2; y++)
        {
            for (int x = DigPosX - OffSet - 2; x <= DigPosX - OffSet + 2; x++)
            {
                if (x < 0 || y < 0 || x >= alphafetch.GetLength(0) || y >= alphafetch.GetLength(1))
                    continue;
                float a = alphafetch[x, y, 0];
                float b = alphafetch[x, y, 1];

                // The old layer weights are overwritten; about 30% layer 0 and 70% layer 1 with
                // jitter.
                a = 0.3f + Random.Range(0, 0.1f);
                b = 0.7f + Random.Range(0, 0.1f);

                // Normalising keeps the two layers summing to 1, e.g. 0.35 and 0.75 give 0.318 and
                // 0.682.
                float c = a + b;
                alphafetch[x, y, 0] = a / c;
                alphafetch[x, y, 1] = b / c;
            }
        }
        // Only layers 0 and 1 are rewritten, so other layers keep their weights and the total can
        // exceed 1 where they were nonzero.
        terrain.terrainData.SetAlphamaps(0, 0, alphafetch);
    }

    /// <summary>
    /// Same blend as DigTextureChange over a 13x13 block; cells that fall outside the array are
    /// skipped.
    /// </summary>
    public void FieldTextureChange(Terrain terrain)
    {
        float[,,] alphafetch = terrain.terrainData.GetAlphamaps(0, 0, terrain.terrainData.alphamapWidth, terrain.terrainData.alphamapHeight);

        for (int y = DigPosY - OffSet - 6; y <= DigPosY - OffSet + 6; y++)
        {
            for (int x = DigPosX - OffSet - 6; x <= DigPosX - OffSet + 6; x++)
            {
                if (x < 0 || y < 0 || x >= alphafetch.GetLength(0) || y >= alphafetch.GetLength(1))
                    continue;
                float a = alphafetch[x, y, 0];
                float b = alphafetch[x, y, 1];

                a = 0.3f + Random.Range(0, 0.1f);
                b = 0.7f + Random.Range(0, 0.1f);

                float c = a + b;
                alphafetch[x, y, 0] = a / c;
                alphafetch[x, y, 1] = b / c;
            }
        }
        terrain.terrainData.SetAlphamaps(0, 0, alphafetch);
    }
}
