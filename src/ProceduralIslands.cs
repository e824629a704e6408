using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.Events;

// A ‘chunk’ is what we're calling a rectangular sectorization of the world, used to procedurally generate islands and spawn them in. A chunk can contain just one island, or even none at all.
public class ProceduralIslands : MonoBehaviour
{
    // The script itself is a singleton.
    public static ProceduralIslands instance;

    /// <summary>
    /// Islands finished by IslandGenerator wait here, and Update hands out at most one per frame so
    /// their instantiation cost is spread over several frames.
    /// </summary>
    readonly Queue<IChunkObject> islandGenerationQueue = new Queue<IChunkObject>();
    /// <summary>
    /// Chunks loaded as of the last ring walk. A coordinate missing from this list is unloaded on
    /// the next update even if its object still exists in chunks.
    /// </summary>
    public List<Vector2Int> activeChunks = new List<Vector2Int>();

    public Material vertexColorsMaterial;

    // The seed that generates the very first island the player spawns on.
    public int startingIslandSeed;
    // The position the player will spawn at relative to the center of the world.
    public Vector3 startingIslandPosition;

    public static float minHeight = -230f;
    public static float maxHeight = 260f;

    /// <summary>
    /// Heights are drawn between -230 and 260 relative to the floating origin, so islands in one
    /// chunk can differ by up to 490 units vertically.
    /// </summary>
    public static float RandomHeight => UnityEngine.Random.Range(minHeight, maxHeight);

    // Dictionary containing all chunk data, where the key is the chunk coordinates and the value the chunk object contained in it.
    public static Dictionary<Vector2Int, IChunkObject> chunks = new Dictionary<Vector2Int, IChunkObject>();

    // The size of any given chunk in the world.
    [Space(10f)]
    public const int chunkSize = 500;
    // How many chunks away any given island will keep all of the meshes, objects, and UI elements it contains active.
    public int chunkViewDistance;

    Vector3 prevPlayerPosition;

    [Space(10f)]
    // Island sizes, size ranges, curves, etc.
    public int minIslandSize = 10;
    public int maxIslandSize = 150;

    public float verticesPerMeter = 15f;

    // This curve controls how likely it is for islands of small sizes to spawn in relation to large sizes.
    public AnimationCurve normalCurve;
    public AnimationCurve sizeCurve;

    // Other general settings
    public float minNoiseScale = 0.03f, maxNoiseScale = 0.7f;
    public float minTopHeight = 0.08f, maxTopHeight = 0.24f;
    public float minBottomHeight = 0.2f, maxBottomHeight = 0.6f;
    public int minOctaves = 4, maxOctaves = 6;
    public float minPersistence = 1f, maxPersistence = 10f;

    // A *ChunkObject* is a type of object, such as an island, that the game is allowed to spawn in.
    [Serializable]
    public class ChunkObject
    {
        public string name;

        // The chance that this appears in any chunk. Scale is from 0 to 100.
        [Range(0f, 100f)]
        public float spawnChance;

        // This UnityEvent is called when this object is chosen to spawn, providing information such as the chunk coordinate.
        public UnityEvent<Vector2Int> spawnMethod;

        public ChunkObject(string name, float spawnChance)
        {
            this.name = name;
            this.spawnChance = spawnChance;
            spawnMethod = new UnityEvent<Vector2Int>();
        }
    }

    // This list holds the spawn chances for each spawnable chunk object in the game, based off of inspector values such as spawn chances.
    public List<ChunkObject> chunkObjects = new List<ChunkObject>();

    // Procedural objects are objects like trees and bushes that the game will spawn randomly on an island when it generates.
    [HideInInspector]
    public ProceduralRocks proceduralRocks;

    public float objectAbundanceMultiplier = 0.01f;

    public int maxObjectDistanceFromPlayer;
    // Objects below this height can be cleaned up.
    public int minObjectHeight;

    [Space(10f)]
    [Space(20f)]
    public ProceduralObject[] trees;
    public ProceduralObject[] bushes;

    public int minObjectSubtypes;
    public int maxObjectSubtypes;

    public AnimationCurve objectWeightingCurve;
    public AnimationCurve objectScaleCurve;
    public float objectScaleJitter;

    [Range(0f, 1f)]
    public float foliageVertexColorWeighting = 0.6f;
    [Range(0f, 1f)]
    public float woodVertexColorWeighting = 0.2f;

    [Range(0f, 1f)]
    public float foliageColorJitter = 0.2f;
    [Range(0f, 1f)]
    public float woodColorJitter;
    public Color woodBaseColor;
    [Range(0f, 1f)]
    public float woodBaseColorWeight;

    private void Awake()
    {
        instance = this;
        chunks.Clear();
        cleanupList.Clear();
    }

    void Start()
    {
        SortChunkObjects();
        proceduralRocks = GetComponent<ProceduralRocks>();

        prevPlayerPosition = Vector3.forward;
        UpdateChunks(false);
        StartCoroutine(CleanupLoop());
    }

    // Sorts the chunk object list so the rarest objects are first and the most common are last.
    void SortChunkObjects()
    {
        for (int i = 0; i < chunkObjects.Count; i++)
        {
            // After a swap the index steps back one slot, so a rarer object keeps moving toward
            // the front until it is in place and the whole list ends up ordered.
            if (i < chunkObjects.Count - 1 && chunkObjects[i].spawnChance > chunkObjects[i + 1].spawnChance)
            {
                ChunkObject temp = chunkObjects[i];
                chunkObjects[i] = chunkObjects[i + 1];
                chunkObjects[i + 1] = temp;
                i = Mathf.Max(i - 2, -1);
            }
        }
    }

    void Update()
    {
        if (islandGenerationQueue.Count > 0)
        {
            // OnDequeue is called on the island object itself, so the work it does, such as
            // instantiation, stays with that chunk object.
            islandGenerationQueue.Dequeue().OnDequeue();
        }

        UpdateChunks(true);
    }

    // Called every frame to update chunks if they are unloaded or loaded.
    void UpdateChunks(bool checkPlayerPos)
    {
        HashSet<Vector2Int> activatedChunks = new HashSet<Vector2Int>();

        void LoadChunk(Vector2Int coordinate)
        {
            if (!activeChunks.Contains(coordinate))
            {
                if (chunks.ContainsKey(coordinate))
                {
                    // Load the chunk. This activates its object and increases its LoadCount, which is used to determine if a chunk should be unloaded.
                    chunks[coordinate].Load();
                }
                else
                {
                    // The placeholder goes in before any generation starts, so a coordinate
                    // revisited while its island is still being built is not generated twice.
                    chunks.Add(coordinate, new EmptyChunkObject());
                    // Loads an island/chunk if no object here was saved in the dictionary.

                    bool loadedChunk = false;

                    // Chunk (0,0) always gets the fixed starting seed and never rolls against
                    // chunkObjects, so the spawn island is the same on every run.
                    if (coordinate == Vector2Int.zero)
                    {
                        IslandGenerator.GenerateIsland(RandomSettings(startingIslandSeed), coordinate, QueueIsland);
                        loadedChunk = true;
                    }
                    else
                    {
                        // One roll is checked against the list rarest first. With chances of 5 and
                        // 20, a roll of 3 picks the first entry and a roll of 12 picks the second.
                        // A roll above every chance falls through to a normal random island.
                        float prob = UnityEngine.Random.Range(0f, 100f);

                        for (int i = 0; i < chunkObjects.Count; i++)
                        {
                            if (prob <= chunkObjects[i].spawnChance)
                            {
                                chunkObjects[i].spawnMethod.Invoke(coordinate);
                                loadedChunk = true;
                                break;
                            }
                        }
                    }

                    if (!loadedChunk)
                    {
                        BeginIslandGeneration(coordinate);
                    }
                }

                activeChunks.Add(coordinate);
            }

            activatedChunks.Add(coordinate);
        }

        bool chunksUpdated = false;

        // The first call passes false so chunks load even though prevPlayerPosition was only set
        // to a dummy value. After that, rings are rebuilt only when the player has moved.
        if (!checkPlayerPos || Vector3.Distance(FloatingWorldOrigin.players[0].localPosition, prevPlayerPosition) != 0)
        {
            chunksUpdated = true;

            // FloorToInt keeps negative positions in the right chunk. For example, x = -1 gives
            // chunk -1, where truncation toward zero would give chunk 0.
            Vector2Int playerChunk = new Vector2Int(Mathf.FloorToInt(FloatingWorldOrigin.players[0].localPosition.x / chunkSize), Mathf.FloorToInt(FloatingWorldOrigin.players[0].localPosition.z / chunkSize));
            Vector2Int coordinate = playerChunk;

            LoadChunk(coordinate);

            for (int i = 1; i <= chunkViewDistance; i++)
            {
                // Start at the top right corner of the square ring and walk around it.
                coordinate.x = playerChunk.x + i;
                coordinate.y = playerChunk.y + i;

                // Each side has 2i cells and the walk starts at the corner, so the four sides
                // cover all 8i cells of ring i exactly once. For i = 1 that is the 8 neighbours.
                int sideLength = i * 2;

                for (int j = 0; j < sideLength; j++)
                {
                    LoadChunk(coordinate);
                    coordinate.y--;
                }

                for (int j = 0; j < sideLength; j++)
                {
                    LoadChunk(coordinate);
                    coordinate.x--;
                }

                for (int j = 0; j < sideLength; j++)
                {
                    LoadChunk(coordinate);
                    coordinate.y++;
                }

                for (int j = 0; j < sideLength; j++)
                {
                    LoadChunk(coordinate);
                    coordinate.x++;
                }
            }
        }

        prevPlayerPosition = FloatingWorldOrigin.players[0].localPosition;

        if (chunksUpdated)
        {
            // Iterate through activeChunks to search for any islands that should be unloaded and removed from activeChunks.
            for (int i = 0; i < activeChunks.Count; i++)
            {
                // activatedChunks holds only coordinates visited in this walk, so anything outside
                // the view square is unloaded here.
                if (!activatedChunks.Contains(activeChunks[i]))
                {
                    // Unload the chunk. This deactivates its object and decreases its LoadCount, which is used to determine if the chunk should be destroyed.
                    if (chunks[activeChunks[i]] is not EmptyChunkObject)
                    {
                        chunks[activeChunks[i]].Unload();
                    }

                    activeChunks.RemoveAt(i);
                    // RemoveAt shifts the next element into slot i, so the index is stepped back
                    // to avoid skipping it.
                    i--;
                }
            }
        }
    }

    // Returns a random position within a chunk, at a random height.
    public static Vector3 RandomPositionInChunk(Vector2Int coordinate)
    {
        // The integer Random.Range overload excludes the upper bound, so x and z land on whole
        // units from the chunk's lower edge up to one unit short of the next chunk.
        return new Vector3(UnityEngine.Random.Range(coordinate.x * chunkSize, coordinate.x * chunkSize + chunkSize), RandomHeight, UnityEngine.Random.Range(coordinate.y * chunkSize, coordinate.y * chunkSize + chunkSize));
    }

    // Called once an island has been fully generated in a coroutine.
    public void InstantiateIsland(Island island)
    {
        void AddMeshComponents(GameObject gameObject, Mesh mesh)
        {
            gameObject.AddComponent<MeshFilter>().mesh = mesh;
            gameObject.AddComponent<MeshRenderer>().material = vertexColorsMaterial;
            gameObject.AddComponent<MeshCollider>().sharedMesh = mesh;
        }

        island.topGameObject = new GameObject($"Island {island.Coordinate} (Top)");
        island.topGameObject.transform.parent = FloatingWorldOrigin.origin;
        // Only the origin chunk uses the fixed spawn position. Every other island is placed at a
        // random spot within its chunk.
        island.topGameObject.transform.localPosition = island.Coordinate == Vector2.zero ? startingIslandPosition : RandomPositionInChunk(island.Coordinate);
        Mesh topMesh = island.topMeshData.CreateMesh();
        AddMeshComponents(island.topGameObject, topMesh);

        island.bottomGameObject = new GameObject($"Island {island.Coordinate} (Bottom)");
        island.bottomGameObject.transform.parent = FloatingWorldOrigin.origin;
        AddMeshComponents(island.bottomGameObject, island.bottomMeshData.CreateMesh());
        // The bottom mesh is flipped upside down by the 180° rotation, and the negative z scale
        // mirrors it back so it keeps the top's handedness.
        island.bottomGameObject.transform.eulerAngles = new Vector3(180, 0, 0);
        island.bottomGameObject.transform.localScale = new Vector3(1f, 1f, -1f);
        // The vertical offset uses the lowest vertex height of both meshes to find where the
        // flipped bottom meets the top, both taken back into the origin's space.
        island.bottomGameObject.transform.localPosition = new Vector3(island.topGameObject.transform.localPosition.x, -island.topGameObject.transform.localPosition.y + FloatingWorldOrigin.origin.InverseTransformPoint(island.topGameObject.transform.TransformPoint(Vector3.up * island.topMeshData.MinVertexHeight)).y + FloatingWorldOrigin.origin.InverseTransformPoint(island.topGameObject.transform.TransformPoint(Vector3.up * island.bottomMeshData.MinVertexHeight)).y, island.topGameObject.transform.localPosition.z);

        // Add main island to the list of islands.
        chunks[island.Coordinate] = island;

        // If the island's chunk is no longer active, the island is deactivated right after it is first generated.
        if (!activeChunks.Contains(island.Coordinate))
        {
            chunks[island.Coordinate].SetActive(false);
        }

        // Rocks, trees and bushes are added after the island is stored in chunks and may already
        // be deactivated. Trees and bushes use seed offsets 1 and 2 so each gets a different but
        // repeatable random stream from the island seed.
        proceduralRocks.GenerateRocksOnIsland(island, topMesh);
        GenerateObjects(island, topMesh, trees, 1);
        GenerateObjects(island, topMesh, bushes, 2);
    }

    public void QueueIsland(IChunkObject island)
    {
        islandGenerationQueue.Enqueue(island);
    }

    /// <summary>
    /// This reseeds Unity's global Random with the new seed. Everything that draws from Random
    /// afterwards follows this island's sequence.
    /// </summary>
    public Island.Settings RandomSettings()
    {
        int seed = UnityEngine.Random.Range(-100000, 100000);
        UnityEngine.Random.InitState(seed);

        Gradient gradient = new Gradient();
        gradient.colorKeys = new GradientColorKey[] { new GradientColorKey(UnityEngine.Random.ColorHSV(), 0f), new GradientColorKey(UnityEngine.Random.ColorHSV(), .5f), new GradientColorKey(UnityEngine.Random.ColorHSV(), 1f) };

        // Every noise, top-height and bottom-height value below is scaled by this size, so larger
        // islands keep the same proportions.
        int sizeMultiplier = (int)WeightedRandom(sizeCurve, minIslandSize, maxIslandSize);

        return new Island.Settings(seed,
            sizeMultiplier,
            WeightedRandom(normalCurve, minNoiseScale, maxNoiseScale) * sizeMultiplier,
            WeightedRandom(normalCurve, minTopHeight, maxTopHeight) * sizeMultiplier,
            WeightedRandom(normalCurve, minBottomHeight, maxBottomHeight) * sizeMultiplier,
            Mathf.RoundToInt(WeightedRandom(normalCurve, minOctaves, maxOctaves)),
            WeightedRandom(normalCurve, minPersistence, maxPersistence),
            gradient);
    }

    // Version that takes an existing seed
    public Island.Settings RandomSettings(int seed)
    {
        UnityEngine.Random.InitState(seed);

        Gradient gradient = new Gradient();
        gradient.colorKeys = new GradientColorKey[] { new GradientColorKey(UnityEngine.Random.ColorHSV(), 0f), new GradientColorKey(UnityEngine.Random.ColorHSV(), .5f), new GradientColorKey(UnityEngine.Random.ColorHSV(), 1f) };

        int sizeMultiplier = (int)WeightedRandom(sizeCurve, minIslandSize, maxIslandSize);

        Island.Settings settings = new Island.Settings(seed,
            sizeMultiplier,
            WeightedRandom(normalCurve, minNoiseScale, maxNoiseScale) * sizeMultiplier,
            WeightedRandom(normalCurve, minTopHeight, maxTopHeight) * sizeMultiplier,
            WeightedRandom(normalCurve, minBottomHeight, maxBottomHeight) * sizeMultiplier,
            Mathf.RoundToInt(WeightedRandom(normalCurve, minOctaves, maxOctaves)),
            WeightedRandom(normalCurve, minPersistence, maxPersistence),
            gradient);

        // Random is reseeded from the clock afterwards so the fixed starting seed does not make
        // later global random draws repeat on every run.
        UnityEngine.Random.InitState((int)DateTime.Now.Ticks);

        return settings;
    }

    static float WeightedRandom(AnimationCurve curve, float min, float max)
    {
        // The curve reshapes a uniform value. For example, with min 10 and max 150, a curve output
        // of 0.5 gives 80. Outputs outside 0 to 1 go beyond the range.
        return curve.Evaluate(UnityEngine.Random.value) * (max - min) + min;
    }

    // Generates procedural objects, such as trees and bushes, on an island.
    public void GenerateObjects(IChunkObject chunkObject, Mesh mesh, ProceduralObject[] proceduralObjects, int seedIncrease)
    {
        float weight;

        // Seeding from the chunk object's seed makes the choice of object type and its placement
        // repeatable for the same island.
        UnityEngine.Random.InitState(chunkObject.Seed + seedIncrease);
        ProceduralObject proceduralObject = null;

        List<int> list = Enumerable.Range(0, proceduralObjects.Length).ToList();
        bool isValidBiome = false;

        // Loops until a valid tree is found. A valid tree is one whose biomes contain the island's biome at least once.
        while (!isValidBiome && list.Count > 0)
        {
            // Each candidate is removed after it is tried, so the loop visits each type at most
            // once, in random order.
            int index = list[UnityEngine.Random.Range(0, list.Count)];

            for (int i = 0; i < proceduralObjects[index].biomes.Length; i++)
            {
                if (proceduralObjects[index].biomes[i].biome == chunkObject.GetBiome())
                {
                    proceduralObject = proceduralObjects[index];
                    isValidBiome = true;
                    break;
                }
            }

            list.Remove(index);
        }

        // No object type grows in this biome, so the island gets none of this kind.
        if (proceduralObject == null)
        {
            return;
        }

        int objectSubtypes = UnityEngine.Random.Range(minObjectSubtypes, maxObjectSubtypes);

        float abundance = proceduralObject.abundanceCurve.Evaluate(UnityEngine.Random.value) * objectAbundanceMultiplier;

        Color randColor = UnityEngine.Random.ColorHSV();

        // Each entry is a triangle index. Removing entries as objects spawn keeps one triangle
        // from holding two objects within the same SpawnObject call.
        List<int> triangles = Enumerable.Range(0, mesh.triangles.Length / 3).ToList();

        void SpawnObject()
        {
            float size = objectScaleCurve.Evaluate(UnityEngine.Random.value) * (proceduralObject.maxSize - proceduralObject.minSize) + proceduralObject.minSize;

            // weight is the value captured from the subtype loop below when SpawnObject is called.
            // The count scales with vertex count and is capped at the number of vertices.
            int objectsToSpawn = (int)(weight * abundance * mesh.vertices.Length);
            if (objectsToSpawn > mesh.vertices.Length)
            {
                objectsToSpawn = mesh.vertices.Length;
            }

            for (int i = 0; i < objectsToSpawn; i++)
            {
                int index = triangles[UnityEngine.Random.Range(0, triangles.Count)];
                triangles.Remove(index);

                // This turns the stored triangle id into a vertex offset. The three vertices read
                // next are mesh.vertices[index] up to [index + 2].
                index *= 3;

                // Spawn the object in a triangle in the island mesh.
                Vector3 spawnPosition = (mesh.vertices[index] + mesh.vertices[index + 1] + mesh.vertices[index + 2]) / 3;
                spawnPosition.y += proceduralObject.yDisplacement;

                // Get normal for the triangle that the object is being spawned in. Cross product of the tangent and bitangent gives us the normal.
                Vector3 normal = Vector3.Cross(mesh.vertices[index + 1] - mesh.vertices[index], mesh.vertices[index + 2] - mesh.vertices[index]);

                // The rotation is halfway between upright and the surface normal, so objects lean
                // on slopes but not fully. A random turn around the vertical axis is added on top.
                Transform objectTransform = Instantiate(proceduralObject.variants[UnityEngine.Random.Range(0, proceduralObject.variants.Length)], Vector3.zero, Quaternion.Lerp(Quaternion.FromToRotation(Vector3.up, normal), Quaternion.identity, 0.5f) * Quaternion.Euler(0, UnityEngine.Random.Range(-360, 360), 0), chunkObject.GetGameObject().transform).transform;
                objectTransform.localPosition = spawnPosition;
                objectTransform.localScale *= size + (UnityEngine.Random.value * 2 - 1) * objectScaleJitter;

                Color color1 = Color.Lerp(new Color(randColor.r + (UnityEngine.Random.value * 2 - 1) * foliageColorJitter, randColor.g + (UnityEngine.Random.value * 2 - 1) * foliageColorJitter, randColor.b + (UnityEngine.Random.value * 2 - 1) * foliageColorJitter), mesh.colors[index], foliageVertexColorWeighting);
                Color color2 = Color.Lerp(woodBaseColor, Color.Lerp(new Color(randColor.r + (UnityEngine.Random.value * 2 - 1) * woodColorJitter, randColor.g + (UnityEngine.Random.value * 2 - 1) * woodColorJitter, randColor.b + (UnityEngine.Random.value * 2 - 1) * woodColorJitter), mesh.colors[index], woodVertexColorWeighting), woodBaseColorWeight);

                objectTransform.GetComponent<Renderer>().material.color = proceduralObject.color1IsLeaf ? color1 : color2;

                if (objectTransform.childCount > 0 && objectTransform.GetChild(0).TryGetComponent(out Renderer childRenderer))
                {
                    childRenderer.material.color = color1;
                }
            }
        }

        float subtypeWeightSum = 0;

        for (int i = 0; i < objectSubtypes; i++)
        {
            weight = objectWeightingCurve.Evaluate(UnityEngine.Random.value);
            // The subtype weights are clamped so their total never goes above 1. Once the sum
            // reaches 1, later subtypes get weight 0 and spawn nothing.
            if (subtypeWeightSum + weight > 1)
            {
                weight = 1 - subtypeWeightSum;
            }

            subtypeWeightSum += weight;

            SpawnObject();
        }
    }

    // Begins to generate the island by creating, populating with spawns, and meshing a grid of noise. Then calls InstantiateIsland.
    public void BeginIslandGeneration(Vector2Int coordinate)
    {
        // Generates an island with a random seed.
        IslandGenerator.GenerateIsland(RandomSettings(), coordinate, QueueIsland);
    }

    public void GenerateRockIsland(Vector2Int coordinate)
    {
        RockIsland.Generate(coordinate);
    }

    // Goes through cleanup list and if an object is not within a certain distance from a player, it is destroyed.
    public static List<GameObject> cleanupList = new List<GameObject>();

    public IEnumerator CleanupObjects()
    {
        // The loop runs backwards so removing an item does not shift entries that have not been
        // checked yet. It yields after each item, so one object is checked per frame.
        for (int i = cleanupList.Count - 1; i >= 0; i--)
        {
            GameObject gameObject = cleanupList[i];

            if (!IsObjectClean(gameObject))
            {
                cleanupList.Remove(gameObject);
                Destroy(gameObject);
            }

            yield return null;
        }
    }

    // A new cleanup pass starts each time the last one ends.
    IEnumerator CleanupLoop()
    {
        while (true)
        {
            yield return StartCoroutine(CleanupObjects());
            yield return null;
        }
    }

    bool IsObjectClean(GameObject gameObject)
    {
        // Anything below minObjectHeight relative to the origin is removed, even if a player is
        // near it.
        if (gameObject.transform.position.y - FloatingWorldOrigin.origin.position.y < minObjectHeight)
        {
            return false;
        }

        // Check if distance from any player is less than a certain distance.
        for (int i = 0; i < FloatingWorldOrigin.players.Count; i++)
        {
            // The object's world position is turned into origin-relative space so it can be
            // compared with the players' local positions.
            if (Vector3.Distance(gameObject.transform.position - FloatingWorldOrigin.origin.position, FloatingWorldOrigin.players[i].localPosition) < maxObjectDistanceFromPlayer)
            {
                return true;
            }
        }

        // Check if the object is part of an airship.
        if (gameObject.TryGetComponent(out IAirshipPart iAirshipPart))
        {
            // Check if any of the parts in the airship are an active respawn station.
            for (int j = 0; j < iAirshipPart.AirshipGroup.parts.Count; j++)
            {
                // An airship part that is out of range is still kept if its group contains an
                // active respawn station.
                if (iAirshipPart.AirshipGroup.parts[j] is RespawnStation respawnStation && respawnStation.isActive)
                {
                    return true;
                }
            }
        }

        return false;
    }
}
