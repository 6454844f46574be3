using UnityEngine;

public class AnimationStateUtils
{
    /// <summary>
    /// Adds a sprite frame for a single state, with the collider on. Does nothing without an
    /// DalsadexAnimationState.
    /// </summary>
    public static void AddState(GameObject src, int state, Sprite sprite)
    {
        DalsadexAnimationState st = src.GetComponent<DalsadexAnimationState>();
        if (st == null)
        {
            return;
        }
        DalsadexAnimationStateElement readyElement = new DalsadexAnimationStateElement();
        readyElement.myStateTo = readyElement.myStateFrom = state;
        readyElement.selfSprite = false;
        readyElement.sprite = sprite;
        readyElement.colidor2d = DalsadexColidorState.YES;
        st.frames.Add(readyElement);
    }
}
