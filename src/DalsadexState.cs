/*
 * Stores one integer state per GameObject, starting at 1. The static getState returns -1 for a
 * null object or one without this component, and setState does nothing in those cases.
 */
using UnityEngine;


public class DalsadexState : MonoBehaviour {

	
	public int state = 1;	
	
    public static int getState(GameObject obj)
    {
        if (obj == null)
        {
            return -1;
        }

        DalsadexState dadcomponent = (DalsadexState)obj.GetComponent("DalsadexState");
        if ((dadcomponent == null))
        {
            return -1;
        }

        return dadcomponent.state;
    }

    public static void setState(GameObject obj,int newState )
    {
        if (obj == null)
        {
            return;
        }

        DalsadexState dadcomponent = (DalsadexState)obj.GetComponent("DalsadexState");
        if ((dadcomponent == null))
        {
            return;
        }

        dadcomponent.state = newState;

    }

    /// <summary>
    /// Takes an AnimationEvent, so it can be set as an animation event. It adds the event's
    /// intParameter to the state of the object found by DalsadexUtils.FindGameObject from
    /// stringParameter, and does nothing if either lookup gives null.
    /// </summary>
    public void addStates(AnimationEvent value)
    {
        
        GameObject obj = DalsadexUtils.FindGameObject(value.stringParameter);
            
        if (obj != null)
        {
            DalsadexState dadcomponent = obj.GetComponent<DalsadexState>();
            if (dadcomponent != null)
            {
                dadcomponent.state += value.intParameter;                
            }
        }
    }
	
}
