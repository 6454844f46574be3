/*
 * Halts this object's path following when it touches, by trigger or collision, any object in
 * stopTouchGOList, and applies the listed parameter operations to this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class StopFollowPathWhenTouched : MonoBehaviour
{
    public List<GameObject> stopTouchGOList = new List<GameObject>();
    public List<IntParameterOperation> operations = new List<IntParameterOperation>();

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void GOTouched(Collider2D other)
    {
        if (stopTouchGOList.Contains(other.gameObject))
        {
            FollowPath fp = this.gameObject.GetComponent<FollowPath>();
            if (fp != null)
            {
                fp.stop = true;
            }
            foreach (IntParameterOperation op in operations)
            {
                DalsadexParameter.PerformOperation(op, this.gameObject);
            }
            // Emptying the list makes the operations run only on the first matching touch; later
            // matching touches still set stop.
            operations.Clear();
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        GOTouched(other);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Passing the collider lets both entry paths share one check.
        GOTouched(collision.collider);
    }
}
