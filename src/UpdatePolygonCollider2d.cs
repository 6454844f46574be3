using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class UpdatePolygonCollider2d : MonoBehaviour
{
    private Transform cam;
    private float nextUpdateTime;
    /// <summary>
    /// Seconds to wait between collider rebuilds in Update.
    /// </summary>
    public float minTimeUpdate = 0.5f;
    public List<GameObject> ElementList = new List<GameObject>();

    private void Start()
    {
        cam = Camera.main.transform;
        createCollider();
    }

    private void Update()
    {
        // Rebuilds the outline at most once per minTimeUpdate seconds, since baking and tracing
        // the mesh runs every time.
        if (Time.time > nextUpdateTime)
        {
            createCollider();
            nextUpdateTime = Time.time + minTimeUpdate;
        }
    }

    public void createCollider()
    {
        Mesh mesh = new Mesh();
        // Bakes the skinned mesh in its current pose, so the collider follows the animation.
        GetComponent<SkinnedMeshRenderer>().BakeMesh(mesh);
        int[] triangles = mesh.triangles;
        Vector3[] vertices = mesh.vertices;
        Destroy(mesh);
        // Keeps only outline edges. The key orders both indices, so an edge shared by two
        // triangles cancels out: triangles 0,1,2 and 2,1,3 both give key "1:2", which is added and
        // then removed.
        Dictionary<string, KeyValuePair<int, int>> edges = new Dictionary<string, KeyValuePair<int, int>>();
        for (int triangle = 0; triangle < triangles.Length; triangle += 3)
        {
            for (int corner = 0; corner < 3; ++corner)
            {
                int from = triangles[triangle + corner];
                // The third corner wraps back to the triangle's first vertex, closing the
                // triangle.
                int to = triangles[triangle + corner + 1 > triangle + 2 ? triangle : triangle + corner + 1];
                string key = Mathf.Min(from, to) + ":" + Mathf.Max(from, to);
                if (edges.ContainsKey(key))
                    edges.Remove(key);
                else
                    edges.Add(key, new KeyValuePair<int, int>(from, to));
            }
        }
        // Maps each outline vertex to the next one. If a vertex starts two edges, only the first
        // is kept.
        Dictionary<int, int> nextVertex = new Dictionary<int, int>();
        foreach (KeyValuePair<int, int> edge in edges.Values)
        {
            if (!nextVertex.ContainsKey(edge.Key))
                nextVertex.Add(edge.Key, edge.Value);
        }
        PolygonCollider2D polygonCollider2D = gameObject.GetComponent<PolygonCollider2D>();
        if (polygonCollider2D == null)
            polygonCollider2D = gameObject.AddComponent<PolygonCollider2D>();
        // Clears the old paths before the new outline is traced.
        polygonCollider2D.pathCount = 0;
        int pathStart = 0;
        int vertex = pathStart;
        int highestVertex = pathStart;
        List<Vector2> path = new List<Vector2>();
        while (true)
        {
            // Converting to Vector2 drops z, so the path uses the baked vertices' x and y.
            path.Add(vertices[vertex]);
            vertex = nextVertex[vertex];
            if (vertex > highestVertex)
                highestVertex = vertex;
            if (vertex == pathStart)
            {
                polygonCollider2D.pathCount++;
                polygonCollider2D.SetPath(polygonCollider2D.pathCount - 1, path.ToArray());
                path.Clear();
                // The next loop is taken to start just above the highest index reached so far.
                // Tracing ends when that vertex starts no outline edge.
                if (!nextVertex.ContainsKey(highestVertex + 1))
                    return;
                pathStart = highestVertex + 1;
                vertex = pathStart;
            }
        }
    }
}
