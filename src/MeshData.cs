/*
 * Holds vertex, triangle and colour arrays as given and turns them into a Unity Mesh on request.
 */
using UnityEngine;

public class MeshData
{
    public Vector3[] vertices;
    public int[] triangles;
    public Color[] colors;

    public MeshData(Vector3[] vertices, int[] triangles, Color[] colors)
    {
        this.vertices = vertices;
        this.triangles = triangles;
        this.colors = colors;
    }

    public float MinVertexHeight
    {
        get
        {
            // With no vertices the result is 0 rather than float.MaxValue.
            float min = vertices.Length > 0 ? float.MaxValue : 0f;
            foreach (Vector3 vertex in vertices)
            {
                min = Mathf.Min(min, vertex.y);
            }
            return min;
        }
    }

    public Mesh CreateMesh()
    {
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.colors = colors;
        // Normals and bounds depend on the vertices and triangles, so both are computed after
        // those are set.
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        return mesh;
    }
}
