using UnityEngine;

// Sits on the world root beside ProceduralIslands.
public class ProceduralRocks : MonoBehaviour
{
    public ProceduralObject[] rocks;

    public void GenerateRocksOnIsland(Island island, Mesh mesh)
    {
        // Seed offset 3 follows the trees' 1 and the bushes' 2.
        ProceduralIslands.instance.GenerateObjects(island, mesh, rocks, 3);
    }
}
