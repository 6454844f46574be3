/*
 * Counts tagged colliders inside this object's trigger: Unity's enter and exit callbacks raise and
 * lower the count, and the public flag stays set until the count drops to zero.
 */
using AdvancedInspector;
using UnityEngine;

public class DecalDetection : MonoBehaviour
{
    [Inspect]
    public bool AnyDectected { get; private set; } = false;

    [Inspect]
    private int numberOnDecalsDetected = 0;

    private void OnTriggerEnter(Collider decalCol)
    {
        if (decalCol.transform.CompareTag(string.Empty))
        {
            AnyDectected = true;
            ++numberOnDecalsDetected;
        }
    }

    private void OnTriggerExit(Collider decalCol)
    {
        if (decalCol.transform.CompareTag(string.Empty))
        {
            --numberOnDecalsDetected;

            // Using <= clears the flag even if exits outnumber recorded entries.
            if (numberOnDecalsDetected <= 0)
            {
                AnyDectected = false;
            }
        }
    }
}
