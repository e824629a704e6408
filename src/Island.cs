/*
 * Holds one generated island's settings, chunk coordinate and top and bottom mesh data, and serves
 * as the chunk object for that coordinate. The top and bottom GameObjects are shown and hidden
 * together. OnDequeue hands the island to ProceduralIslands to be instantiated. SetActive, and so
 * Load and Unload, need both GameObjects set, or they throw.
 */
using UnityEngine;

public class Island : IChunkObject
{
    /// <summary>
    /// The values IslandGenerator reads for one island: the seed drives its noise offsets, and the
    /// gradient colours each triangle by its mean height fraction.
    /// </summary>
    public class Settings
    {
        public int seed;
        public int sizeMultiplier;
        public float noiseScale;
        public float topHeight;
        public float bottomHeight;
        public int octaves;
        public float persistence;
        public Gradient gradient;

        public Settings(int seed, int sizeMultiplier, float noiseScale, float topHeight, float bottomHeight, int octaves, float persistence, Gradient gradient)
        {
            this.seed = seed;
            this.sizeMultiplier = sizeMultiplier;
            this.noiseScale = noiseScale;
            this.topHeight = topHeight;
            this.bottomHeight = bottomHeight;
            this.octaves = octaves;
            this.persistence = persistence;
            this.gradient = gradient;
        }
    }

    public readonly Settings settings;
    public Vector2Int Coordinate { get; }
    public GameObject topGameObject, bottomGameObject;
    public MeshData topMeshData, bottomMeshData;
    // An island is generated because its chunk was loaded, so it starts loaded once.
    public int LoadCount { get; private set; } = 1;

    public Island(Settings settings, Vector2Int coordinate, MeshData topMeshData, MeshData bottomMeshData)
    {
        this.settings = settings;
        Coordinate = coordinate;
        this.topMeshData = topMeshData;
        this.bottomMeshData = bottomMeshData;
    }

    public int Seed => settings.seed;

    /// <summary>
    /// The biome depends on the seed alone, so two islands with the same seed share a biome.
    /// </summary>
    public Biomes.Biome GetBiome() => Biomes.FromSeed(settings.seed);

    public void Load()
    {
        // The count is kept here but does not decide visibility: the most recent Load or Unload
        // call sets it.
        LoadCount++;
        SetActive(true);
    }

    public void Unload()
    {
        LoadCount--;
        SetActive(false);
    }

    public void SetActive(bool active)
    {
        topGameObject.SetActive(active);
        bottomGameObject.SetActive(active);
    }

    public void OnDequeue()
    {
        ProceduralIslands.instance.InstantiateIsland(this);
    }

    // Trees, bushes and rocks are parented to the top.
    public GameObject GetGameObject() => topGameObject;
}
