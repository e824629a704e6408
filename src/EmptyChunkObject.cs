using UnityEngine;

// Holds a chunk's place while its object is being generated, or when the chunk stays empty.
public class EmptyChunkObject : IChunkObject
{
    public int Seed => 0;
    public void Load() { }
    public void Unload() { }
    public void SetActive(bool active) { }
    public void OnDequeue() { }
    public Biomes.Biome GetBiome() => default;
    public GameObject GetGameObject() => null;
}
