using UnityEngine;

// A chunk object of a few loose rocks at a random spot in its chunk.
public class RockIsland : IChunkObject
{
    readonly Vector2Int coordinate;
    readonly int seed;
    GameObject gameObject;

    RockIsland(Vector2Int coordinate, int seed)
    {
        this.coordinate = coordinate;
        this.seed = seed;
    }

    // Called by the chunk walk before it marks the chunk active, so the rocks are made when the queue
    // hands this out, as islands are, and the activeChunks check in OnDequeue holds by then.
    public static RockIsland Generate(Vector2Int coordinate)
    {
        RockIsland rockIsland = new RockIsland(coordinate, Random.Range(-100000, 100000));
        ProceduralIslands.instance.QueueIsland(rockIsland);
        return rockIsland;
    }

    public void OnDequeue()
    {
        gameObject = new GameObject($"Rock Island {coordinate}");
        gameObject.transform.parent = FloatingWorldOrigin.origin;
        gameObject.transform.localPosition = ProceduralIslands.RandomPositionInChunk(coordinate);

        ProceduralObject[] rocks = ProceduralIslands.instance.proceduralRocks.rocks;
        int count = Random.Range(3, 7);
        for (int i = 0; i < count && rocks.Length > 0; i++)
        {
            ProceduralObject rock = rocks[Random.Range(0, rocks.Length)];
            Transform rockTransform = Object.Instantiate(rock.variants[Random.Range(0, rock.variants.Length)], gameObject.transform).transform;
            rockTransform.localPosition = new Vector3(Random.Range(-8f, 8f), Random.Range(-3f, 3f), Random.Range(-8f, 8f));
            rockTransform.localRotation = Quaternion.Euler(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
            rockTransform.localScale *= Random.Range(rock.minSize, rock.maxSize);
        }

        ProceduralIslands.chunks[coordinate] = this;
        if (!ProceduralIslands.instance.activeChunks.Contains(coordinate))
        {
            SetActive(false);
        }
    }

    public int Seed => seed;
    public Biomes.Biome GetBiome() => Biomes.FromSeed(seed);
    public GameObject GetGameObject() => gameObject;
    public void Load() => SetActive(true);
    public void Unload() => SetActive(false);
    public void SetActive(bool active) => gameObject.SetActive(active);
}
