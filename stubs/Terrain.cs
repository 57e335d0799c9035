// Stand-in for the Unity engine: terrains and their data, as real height, alpha and detail arrays.
using System;

namespace UnityEngine
{
    public enum DetailRenderMode { GrassBillboard, VertexLit, Grass }

    public class DetailPrototype
    {
        public Color dryColor, healthyColor;
        public DetailRenderMode renderMode;
        public Texture2D prototypeTexture;
        public bool usePrototypeMesh;
        public float maxHeight = 2f, maxWidth = 2f, minHeight = 1f, minWidth = 1f;
    }

    public class TerrainData : Object
    {
        float[,] heights = new float[33, 33];
        float[,,] alphas = new float[16, 16, 1];
        int[][,] details = new int[0][,];
        int detailRes = 16;
        DetailPrototype[] prototypes = new DetailPrototype[0];
        Vector3 sizeValue = new Vector3(100, 100, 100);

        public Color wavingGrassTint;
        public float wavingGrassAmount, wavingGrassSpeed, wavingGrassStrength;

        public int heightmapResolution
        {
            get => heights.GetLength(0);
            // Any size is kept as given, unlike Unity, which rounds the heightmap resolution to a
            // power of two plus one.
            set => heights = new float[value, value];
        }
        public int heightmapWidth => heights.GetLength(1);
        public int heightmapHeight => heights.GetLength(0);
        public Vector3 size { get => sizeValue; set => sizeValue = value; }
        public Vector3 heightmapScale => new Vector3(sizeValue.x / (heightmapWidth - 1), sizeValue.y, sizeValue.z / (heightmapHeight - 1));

        public int alphamapResolution
        {
            get => alphas.GetLength(0);
            set => alphas = new float[value, value, alphamapLayers];
        }
        public int alphamapWidth => alphas.GetLength(1);
        public int alphamapHeight => alphas.GetLength(0);
        public int alphamapLayers
        {
            get => alphas.GetLength(2);
            // Unity's alphamapLayers has no setter, the count following the terrain's layers; this
            // one rebuilds the maps and sets layer 0 to 1 everywhere.
            set { alphas = new float[alphas.GetLength(0), alphas.GetLength(1), value]; for (int y = 0; y < alphamapHeight; y++) for (int x = 0; x < alphamapWidth; x++) alphas[y, x, 0] = 1f; }
        }

        public int detailResolution
        {
            get => detailRes;
            // Unity's detailResolution is read-only and is set through SetDetailResolution; this
            // setter also clears every detail layer.
            set { detailRes = value; details = new int[prototypes.Length][,]; for (int i = 0; i < details.Length; i++) details[i] = new int[value, value]; }
        }
        public int detailWidth => detailRes;
        public int detailHeight => detailRes;

        /// <summary>Setting the prototypes keeps the layers of the prototypes that stay.</summary>
        public DetailPrototype[] detailPrototypes
        {
            get => (DetailPrototype[])prototypes.Clone();
            set
            {
                prototypes = (DetailPrototype[])value.Clone();
                var old = details;
                details = new int[prototypes.Length][,];
                for (int i = 0; i < details.Length; i++) details[i] = i < old.Length ? old[i] : new int[detailRes, detailRes];
            }
        }

        public float GetHeight(int x, int y) => heights[Math.Clamp(y, 0, heightmapHeight - 1), Math.Clamp(x, 0, heightmapWidth - 1)] * sizeValue.y;

        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            var r = new float[height, width];
            for (int y = 0; y < height; y++) for (int x = 0; x < width; x++) r[y, x] = heights[yBase + y, xBase + x];
            return r;
        }
        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int y = 0; y < values.GetLength(0); y++)
                for (int x = 0; x < values.GetLength(1); x++)
                    heights[yBase + y, xBase + x] = Mathf.Clamp(values[y, x], 0f, 1f);
        }

        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            var r = new float[height, width, alphamapLayers];
            for (int j = 0; j < height; j++) for (int i = 0; i < width; i++) for (int l = 0; l < alphamapLayers; l++) r[j, i, l] = alphas[y + j, x + i, l];
            return r;
        }
        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            for (int j = 0; j < map.GetLength(0); j++) for (int i = 0; i < map.GetLength(1); i++) for (int l = 0; l < map.GetLength(2); l++) alphas[y + j, x + i, l] = map[j, i, l];
        }

        public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer)
        {
            var r = new int[height, width];
            for (int y = 0; y < height; y++) for (int x = 0; x < width; x++) r[y, x] = details[layer][yBase + y, xBase + x];
            return r;
        }
        public void SetDetailLayer(int xBase, int yBase, int layer, int[,] values)
        {
            for (int y = 0; y < values.GetLength(0); y++)
                for (int x = 0; x < values.GetLength(1); x++)
                    details[layer][yBase + y, xBase + x] = values[y, x];
        }

        /// <summary>The height in world units above the terrain's origin, between the heightmap's samples.</summary>
        internal float Interpolated(float localX, float localZ)
        {
            float fx = Mathf.Clamp(localX / sizeValue.x, 0, 1) * (heightmapWidth - 1), fz = Mathf.Clamp(localZ / sizeValue.z, 0, 1) * (heightmapHeight - 1);
            int x0 = Math.Min((int)fx, heightmapWidth - 2), z0 = Math.Min((int)fz, heightmapHeight - 2);
            float tx = fx - x0, tz = fz - z0;
            float h = heights[z0, x0] * (1 - tx) * (1 - tz) + heights[z0, x0 + 1] * tx * (1 - tz) + heights[z0 + 1, x0] * (1 - tx) * tz + heights[z0 + 1, x0 + 1] * tx * tz;
            return h * sizeValue.y;
        }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData = new TerrainData();
        public float basemapDistance = 1000f, detailObjectDensity = 1f, detailObjectDistance = 80f, heightmapPixelError = 5f,
                     treeBillboardDistance = 50f, treeDistance = 5000f;
        TerrainCollider collider;

        /// <summary>The terrain's collider beside it, as a trigger that touches the surface meets it in Unity.</summary>
        internal TerrainCollider Collider => collider ??= new TerrainCollider { gameObject = gameObject };

        /// <summary>The surface's world height under a point, or NaN off the terrain.</summary>
        public float SampleHeight(Vector3 worldPosition)
        {
            Vector3 o = transform.position, s = terrainData.size;
            float lx = worldPosition.x - o.x, lz = worldPosition.z - o.z;
            if (lx < 0 || lz < 0 || lx > s.x || lz > s.z) return float.NaN;
            // The terrain's own y is added, so the result is a world height, unlike Unity, whose
            // SampleHeight gives the height relative to the terrain's position.
            return o.y + terrainData.Interpolated(lx, lz);
        }

        internal Vector3 Normal(Vector3 p)
        {
            float e = 0.5f;
            float hx = SampleHeight(p + new Vector3(e, 0, 0)) - SampleHeight(p - new Vector3(e, 0, 0));
            float hz = SampleHeight(p + new Vector3(0, 0, e)) - SampleHeight(p - new Vector3(0, 0, e));
            // At the terrain's edge a sample falls off it: that way counts as level.
            return new Vector3(float.IsNaN(hx) ? 0 : -hx, 2 * e, float.IsNaN(hz) ? 0 : -hz).normalized;
        }

        /// <summary>Marches along the ray and refines where it first goes below the surface.</summary>
        internal float? Ray(Vector3 origin, Vector3 d, float maxDistance)
        {
            float step = 0.25f, prev = 0f;
            float Above(float t) { float h = SampleHeight(origin + d * t); return float.IsNaN(h) ? float.NaN : origin.y + d.y * t - h; }
            float first = Above(0);
            if (!float.IsNaN(first) && first < 0) return null;
            for (float t = step; t <= maxDistance + step; t += step)
            {
                float tt = Math.Min(t, maxDistance), a = Above(tt);
                if (!float.IsNaN(a) && a <= 0)
                {
                    float lo = prev, hi = tt;
                    for (int i = 0; i < 20; i++) { float mid = (lo + hi) / 2; float am = Above(mid); if (!float.IsNaN(am) && am <= 0) hi = mid; else lo = mid; }
                    return hi;
                }
                prev = tt;
                if (tt >= maxDistance) break;
            }
            return null;
        }
    }
}
