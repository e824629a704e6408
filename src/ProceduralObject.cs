/*
 * Asset for one spawnable object kind: prefab variants, size range, vertical offset, colour choice
 * and the biomes it may grow in, which must match an island's biome before spawning.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ProceduralObject", menuName = "Procedural Object")]
public class ProceduralObject : ScriptableObject
{
    public AnimationCurve abundanceCurve;
    [Space(20f)]
    public GameObject[] variants;
    [Space(20f)]
    public bool color1IsLeaf;

    public int[] color1RendererIndices;
    public int[] color2RendererIndices;

    [Space(20f)]
    public Biome[] biomes;

    [Space(20f)]
    public float minSize = 1f;
    public float maxSize = 1f;
    public float yDisplacement = -0.5f;

    [System.Serializable]
    public struct Biome
    {
        public Biomes.Biome biome;
    }
}
