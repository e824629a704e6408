/*
 * Checks procedural island chunks: the initial set, hiding and reusing chunks as the player leaves
 * and returns, rarest-first ordering of chunk objects, object placement per triangle, assembly
 * without a biome tree and after an origin shift, a fresh reload, and cleanup of airship parts.
 * Tests that call Host.LoadScene(1) change ProceduralIslands.instance settings before the first
 * frame runs, so generation sees them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
    /// <summary>
    /// Returns the distinct child names in first-seen order, so the assertions compare which kinds
    /// spawned and in what order, not how many.
    /// </summary>
    static string[] Kinds(GameObject gameObject)
    {
        return Enumerable.Range(0, gameObject.transform.childCount).Select(i => gameObject.transform.GetChild(i).name).Distinct().ToArray();
    }

    [Fact]
    public void IslandsLoadInRingsHideWhenLeftAndComeBackWithoutRegenerating()
    {
        ProceduralIslands islands = ProceduralIslands.instance;
        Assert.Equal(9, islands.activeChunks.Count);
        Run("frames 10");
        Island start = Assert.IsType<Island>(ProceduralIslands.chunks[Vector2Int.zero]);
        Assert.Equal(islands.startingIslandSeed, start.Seed);
        Assert.Equal(islands.startingIslandPosition, start.topGameObject.transform.localPosition);
        Assert.True(start.topGameObject.GetComponent<MeshCollider>().sharedMesh.triangles.Length > 0);
        Assert.True(start.bottomGameObject.GetComponent<MeshCollider>().sharedMesh.triangles.Length > 0);
        Assert.Equal(new[] { "Rock(Clone)", "Tree(Clone)", "Bush(Clone)" }, Kinds(start.topGameObject));
        Assert.DoesNotContain(ProceduralIslands.chunks.Values, chunk => chunk is EmptyChunkObject);

        // Moving to x 1250 brings the total to fifteen chunks. Both halves of the starting island
        // go inactive but stay in the dictionary.
        Run("tp 1250 10 0", "frames 8");
        Assert.Equal(15, ProceduralIslands.chunks.Count);
        Assert.False(start.topGameObject.activeSelf);
        Assert.False(start.bottomGameObject.activeSelf);

        Run("tp 0 10 0", "frames 1");
        // On return the same Island instance is reactivated and no chunks are added, so nothing is
        // regenerated.
        Assert.Same(start, ProceduralIslands.chunks[Vector2Int.zero]);
        Assert.True(start.topGameObject.activeSelf);
        Assert.Equal(15, ProceduralIslands.chunks.Count);

        // Raising the first entry's spawn chance to 100 makes chunk (0, 3), reached at z 1250, a
        // RockIsland holding only rocks.
        islands.chunkObjects[0].spawnChance = 100;
        Run("tp 0 10 1250", "frames 8");
        RockIsland rockIsland = Assert.IsType<RockIsland>(ProceduralIslands.chunks[new Vector2Int(0, 3)]);
        Assert.Equal(new[] { "Rock(Clone)" }, Kinds(rockIsland.GetGameObject()));
    }

    [Fact]
    public void ChunkObjectsAreSortedRarestFirst()
    {
        Host.LoadScene(1);
        ProceduralIslands.instance.chunkObjects.Clear();
        foreach (float chance in new[] { 60f, 20f, 5f })
        {
            ProceduralIslands.instance.chunkObjects.Add(new ProceduralIslands.ChunkObject(chance.ToString(), chance));
        }
        Run("frames 1");
        // One frame later the list added as 60, 20, 5 is ordered ascending by spawn chance.
        Assert.Equal(new[] { 5f, 20f, 60f }, ProceduralIslands.instance.chunkObjects.Select(c => c.spawnChance));
    }

    [Fact]
    public void EachTriangleHoldsAtMostOneObjectOfAKind()
    {
        Host.LoadScene(1);
        ProceduralIslands.instance.objectAbundanceMultiplier = 0.1f;
        Run("frames 1");
        Transform top = ((Island)ProceduralIslands.chunks[Vector2Int.zero]).topGameObject.transform;
        // Children are grouped by name, and inside each group every local position must be
        // distinct. Even with the lowered abundance multiplier, the total must exceed 30 objects.
        var kinds = Enumerable.Range(0, top.childCount).Select(top.GetChild).GroupBy(t => t.name).ToArray();
        Assert.True(kinds.Sum(kind => kind.Count()) > 30);
        Assert.All(kinds, kind => Assert.Equal(kind.Count(), kind.Select(t => t.localPosition).Distinct().Count()));
    }

    [Fact]
    public void AnIslandWithNoTreeForItsBiomeStillGrowsAndItsBottomMeetsTheTopAfterAnOriginShift()
    {
        Host.LoadScene(1);
        ProceduralIslands.instance.trees = new ProceduralObject[0];
        FloatingWorldOrigin.origin.position = Vector3.down * 100;
        Run("frames 1");
        Island start = (Island)ProceduralIslands.chunks[Vector2Int.zero];
        Assert.Equal(new[] { "Rock(Clone)", "Bush(Clone)" }, Kinds(start.topGameObject));
        // With no trees the island still spawns rocks and bushes. The bottom's local y must equal
        // the top's y plus both meshes' minimum vertex heights, to three decimals, despite the
        // origin sitting 100 below.
        float meet = start.topGameObject.transform.localPosition.y + start.topMeshData.MinVertexHeight + start.bottomMeshData.MinVertexHeight;
        Assert.Equal(meet, start.bottomGameObject.transform.localPosition.y, 3);
    }

    [Fact]
    public void PlayingAgainStartsFromAFreshWorld()
    {
        Run("frames 10");
        Host.LoadScene(0);
        Host.LoadScene(1);
        Run("frames 10");
        // After leaving for scene 0 and reloading, exactly nine chunks exist. Every chunk object
        // and cleanup entry still converts to true, which for Unity objects means not destroyed.
        Assert.Equal(9, ProceduralIslands.chunks.Count);
        Assert.All(ProceduralIslands.chunks.Values, chunk => Assert.True(chunk.GetGameObject()));
        Assert.All(ProceduralIslands.cleanupList, part => Assert.True(part));
    }

    [Fact]
    public void CleanupRemovesFallenAndFarPartsButKeepsAnActiveStationsAirship()
    {
        // Parts are moved by hand: the stand-in has no gravity to make them fall or drift.
        GameObject fallen = Find("Airship Part"), far = Find("Cannon"), station = Find("Respawn Station");
        fallen.transform.localPosition = new Vector3(0, -400, 0);
        far.transform.localPosition = new Vector3(3000, 10, 0);
        station.transform.localPosition = new Vector3(3000, 10, 10);
        station.GetComponent<RespawnStation>().isActive = true;
        Run("frames 20");
        // Within 20 frames cleanup destroys the part at depth 400 and the one 3000 away. The
        // active respawn station at the same distance and the spyglass survive.
        Assert.False(fallen);
        Assert.False(far);
        Assert.True(station);
        Assert.True(Find("Spyglass"));
    }
}
