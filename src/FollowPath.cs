using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves its object along the points, at speed world units a second, from the last point back to
/// the first, while stop is false.
/// </summary>
public class FollowPath : MonoBehaviour
{
    public List<Transform> points = new List<Transform>();
    public float speed = 1f;
    public bool stop;
    private int currentPoint;

    void Update()
    {
        if (stop || points.Count == 0)
            return;
        Vector3 target = points[currentPoint].position;
        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        if (Vector3.Distance(transform.position, target) == 0)
            currentPoint = (currentPoint + 1) % points.Count;
    }
}
