public static class Biomes
{
    public enum Biome { Grassland, Forest, Desert, Snow }

    // The same seed always gives the same biome: seeds 0 to 3 give each biome in order.
    public static Biome FromSeed(int seed)
    {
        return (Biome)System.Math.Abs(seed % 4);
    }
}
