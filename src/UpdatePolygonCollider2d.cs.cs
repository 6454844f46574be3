using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class UpdatePolygonCollider2d : MonoBehaviour
{
    private Transform cam;
    private float nextUpdateTime;
    public float minTimeUpdate = 0.5f;
    public List<GameObject> ElementList = new List<GameObject>();

    public UpdatePolygonCollider2d()
    {
    }

    private void Start()
    {
        cam = Camera.main.transform;
        createCollider();
    }

    private void Update()
    {
        if (Time.time > nextUpdateTime)
        {
            createCollider();
            PolygonCollider2D polygonCollider2D = gameObject.GetComponent<PolygonCollider2D>();
            nextUpdateTime = Time.time + minTimeUpdate;
        }
    }

    public void createCollider()
    {
        Mesh mesh = new Mesh();
        GetComponent<SkinnedMeshRenderer>().BakeMesh(mesh);
        int[] triangles = mesh.triangles;
        Vector3[] vertices = mesh.vertices;
        Destroy(mesh);
        Dictionary<string, KeyValuePair<int, int>> dictionary = new Dictionary<string, KeyValuePair<int, int>>();
        for (int index1 = 0; index1 < triangles.Length; index1 += 3)
        {
            for (int index2 = 0; index2 < 3; ++index2)
            {
                int index3 = triangles[index1 + index2];
                // Wraps the third corner back to the first, so each triangle yields edges 0-1, 1-2
                // and 2-0.
                int index4 = triangles[index1 + index2 + 1 > index1 + 2 ? index1 : index1 + index2 + 1];
                // The key ignores direction, so an edge shared by two triangles is added then
                // removed, leaving only outline edges.
                string key = Mathf.Min(index3, index4) + ":" + Mathf.Max(index3, index4);
                if (dictionary.ContainsKey(key))
                    dictionary.Remove(key);
                else
                    dictionary.Add(key, new KeyValuePair<int, int>(index3, index4));
            }
        }
        // Maps each outline edge's start vertex to its end. A start seen twice keeps its first
        // edge.
        Dictionary<int, int> dictionary2 = new Dictionary<int, int>();
        foreach (KeyValuePair<int, int> keyValuePair in dictionary.Values)
        {
            if (!dictionary2.ContainsKey(keyValuePair.Key))
                dictionary2.Add(keyValuePair.Key, keyValuePair.Value);
        }
        PolygonCollider2D polygonCollider2D = gameObject.GetComponent<PolygonCollider2D>();
        if (polygonCollider2D == null)
            polygonCollider2D = gameObject.AddComponent<PolygonCollider2D>();
        // Clears old paths so each rebuild replaces them rather than appending.
        polygonCollider2D.pathCount = 0;
        int key1 = 0;
        int num1 = key1;
        int num2 = key1;
        List<Vector2> path = new List<Vector2>();
        while (true)
        {
            path.Add(vertices[num1]);
            num1 = dictionary2[num1];
            if (num1 > num2)
                num2 = num1;
            if (num1 == key1)
            {
                polygonCollider2D.pathCount++;
                polygonCollider2D.SetPath(polygonCollider2D.pathCount - 1, path.ToArray());
                path.Clear();
                // The next outline is taken to begin just past the highest vertex index visited.
                // If no edge starts there, the walk ends.
                if (!dictionary2.ContainsKey(num2 + 1))
                    return;
                key1 = num2 + 1;
                num1 = key1;
            }
        }
    }
}
