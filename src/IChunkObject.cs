using UnityEngine;

// Anything that can fill a chunk: an island, a rock island or the placeholder.
public interface IChunkObject
{
    int Seed { get; }
    void Load();
    void Unload();
    void SetActive(bool active);
    void OnDequeue();
    Biomes.Biome GetBiome();
    GameObject GetGameObject();
}
