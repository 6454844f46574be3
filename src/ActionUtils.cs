/*
 * Builds interaction elements and adds them to the behaviours array of the DalsadexManager on the
 * Main Camera. DragActionCreate only builds a DRAG element and returns it for the caller to
 * register. ClickActionCreate builds CLICK elements and passes each one straight to ApplyAction.
 * Both leave the state-in arrays empty and every timing at zero.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ActionUtils
{
    /// <summary>
    /// ToArray copies the actions list, so later changes to the list do not reach the returned
    /// element.
    /// </summary>
    public static DalsadexElement DragActionCreate(GameObject src, int srcStateFrom, int srcStateTo, GameObject dst, int dstStateFrom, int dstStateTo, List<DalsadexAction> actions)
    {
		return new DalsadexElement() { source= src, myStateFrom = srcStateFrom, myStateTo = srcStateTo, myStateIn = new int[0], destation = dst, destationStateFrom = dstStateFrom, destationStateTo = dstStateTo, destationsStateIn = new int[0], moveTime = 0f, srcStateLikeDst = false, dstStateLikeDst = false, waittime = 0f, stateTo = actions.ToArray(), dragType = DalsadexDragType.DRAG };
	}

	/// <summary>
	/// Both ends of the source state are srcState, and the single SET action writes toState to src
	/// with touchClip. With reverse set, a second call registers the opposite step, so
	/// ClickActionCreate(obj, 0, 1, clip) adds 0→1 and 1→0 and the object toggles on each click.
	/// That call passes false, which stops the recursion after one level.
	/// </summary>
	public static void ClickActionCreate(GameObject src, int srcState, int toState, AudioClip touchClip, bool reverse = true)
	{
		DalsadexAction aClick = new DalsadexAction();
		aClick.actionType = DalsadexActionType.SET;
		aClick.audioClip = touchClip;
		aClick.obj = src;
		aClick.value = toState;
		ApplyAction(new DalsadexElement() { source= src, myStateFrom = srcState, myStateTo = srcState, myStateIn = new int[0], destation = null, destationStateFrom = 0, destationStateTo = 0, destationsStateIn = new int[0], dragType = DalsadexDragType.CLICK, moveTime = 0f, srcStateLikeDst = false, dstStateLikeDst = false, waittime = 0f, stateTo = new DalsadexAction[] { aClick }});
		if (reverse) {
			ClickActionCreate(src, toState, srcState, touchClip, false);
		}
	}

    /// <summary>
    /// Appends by rebuilding the behaviours array. Does nothing without a Main Camera with an
    /// DalsadexManager, or with a null element.
    /// </summary>
    public static void ApplyAction(DalsadexElement element)
    {
        GameObject go = GameObject.Find("Main Camera");
        if (go == null)
        {
            return;
        }
        DalsadexManager currentManager = go.GetComponent<DalsadexManager>();
        if (currentManager != null && element != null)
        {
            if (currentManager.behaviours == null)
            {
                Debug.Log("is null");
            }
            // Existing entries keep their order and the new element goes last. Nothing checks for
            // duplicates, so applying the same element twice registers it twice.
            ArrayList list = new ArrayList(currentManager.behaviours);

            list.Add(element);
            DalsadexElement[] arr = new DalsadexElement[list.Count];
            int i=0;
            foreach (DalsadexElement ke in list)
            {
                arr[i++] = ke;
            }

            currentManager.behaviours = arr;
        }
    }
}
