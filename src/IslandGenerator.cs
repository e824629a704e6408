using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class IslandGenerator
{
    // Grid cells per side at most, so an island stays under about 1700 triangles whatever its size.
    const int maxCells = 32;

    // Two triangles per grid cell as corner offsets (x, z), wound clockwise seen from above.
    static readonly int[][] cellTriangles = { new[] { 0, 0, 0, 1, 1, 1 }, new[] { 0, 0, 1, 1, 1, 0 } };

    public static void GenerateIsland(Island.Settings settings, Vector2Int coordinate, Action<IChunkObject> callback)
    {
        float size = Mathf.Max(1, settings.sizeMultiplier);
        float radius = size / 2f;
        int cells = Mathf.Clamp(Mathf.RoundToInt(size * ProceduralIslands.instance.verticesPerMeter), 4, maxCells);
        float step = size / cells;

        // Offsets from the seed give each island its own, repeatable noise.
        System.Random random = new System.Random(settings.seed);
        Vector2[] offsets = new Vector2[Mathf.Max(1, settings.octaves)];
        for (int i = 0; i < offsets.Length; i++)
        {
            offsets[i] = new Vector2(random.Next(-1000, 1000), random.Next(-1000, 1000));
        }

        // Shapes from 0 to 1 at each grid point, both falling to 0 at the radius: the top a noisy dome,
        // the bottom a noisy cone. The heights are these times topHeight and bottomHeight.
        int points = cells + 1;
        float[,] top = new float[points, points], bottom = new float[points, points];
        bool[,] inside = new bool[points, points];
        for (int i = 0; i < points; i++)
        {
            for (int j = 0; j < points; j++)
            {
                float x = i * step - radius, z = j * step - radius;
                float distance = Mathf.Sqrt(x * x + z * z) / radius;
                float noise = Noise(x, z, settings, offsets);
                inside[i, j] = distance < 1f;
                top[i, j] = noise * Mathf.Clamp01(1f - distance * distance);
                bottom[i, j] = (0.5f + 0.5f * noise) * Mathf.Clamp01(1f - distance);
            }
        }

        // Each triangle gets three vertices of its own and one colour, so triangle t is vertices 3t to 3t + 2.
        // Triangles with no corner inside the radius are left out; both meshes share this outline.
        List<Vector3> topVertices = new List<Vector3>(), bottomVertices = new List<Vector3>();
        List<Color> topColors = new List<Color>(), bottomColors = new List<Color>();
        for (int i = 0; i < cells; i++)
        {
            for (int j = 0; j < cells; j++)
            {
                foreach (int[] c in cellTriangles)
                {
                    if (!inside[i + c[0], j + c[1]] && !inside[i + c[2], j + c[3]] && !inside[i + c[4], j + c[5]])
                    {
                        continue;
                    }

                    float topSum = 0f, bottomSum = 0f;
                    for (int k = 0; k < 6; k += 2)
                    {
                        int x = i + c[k], z = j + c[k + 1];
                        topVertices.Add(new Vector3(x * step - radius, top[x, z] * settings.topHeight, z * step - radius));
                        bottomVertices.Add(new Vector3(x * step - radius, bottom[x, z] * settings.bottomHeight, z * step - radius));
                        topSum += top[x, z];
                        bottomSum += bottom[x, z];
                    }

                    Color topColor = settings.gradient.Evaluate(topSum / 3f), bottomColor = settings.gradient.Evaluate(bottomSum / 3f);
                    for (int k = 0; k < 3; k++)
                    {
                        topColors.Add(topColor);
                        bottomColors.Add(bottomColor);
                    }
                }
            }
        }

        int[] triangles = Enumerable.Range(0, topVertices.Count).ToArray();
        callback(new Island(settings, coordinate,
            new MeshData(topVertices.ToArray(), triangles, topColors.ToArray()),
            new MeshData(bottomVertices.ToArray(), (int[])triangles.Clone(), bottomColors.ToArray())));
    }

    // Fractal Perlin noise from 0 to 1. ProceduralIslands draws persistence from 1 to 10: each octave has
    // twice the frequency of the one before and is persistence times weaker.
    static float Noise(float x, float z, Island.Settings settings, Vector2[] offsets)
    {
        float sum = 0f, total = 0f, amplitude = 1f, frequency = 1f / Mathf.Max(settings.noiseScale, 0.001f);
        foreach (Vector2 offset in offsets)
        {
            sum += Mathf.PerlinNoise(x * frequency + offset.x, z * frequency + offset.y) * amplitude;
            total += amplitude;
            amplitude /= Mathf.Max(1f, settings.persistence);
            frequency *= 2f;
        }
        return Mathf.Clamp01(sum / total);
    }
}
