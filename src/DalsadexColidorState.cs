using System;

/// <summary>
/// What a state frame does with the object's 2D collider. The four shared instances are the only
/// values; a null field means no rule.
/// </summary>
[Serializable]
public class DalsadexColidorState
{
    public static readonly DalsadexColidorState NO = new DalsadexColidorState();
    public static readonly DalsadexColidorState YES = new DalsadexColidorState();
    public static readonly DalsadexColidorState NOT_CHANGE = new DalsadexColidorState();
    public static readonly DalsadexColidorState BASE_ON_SPRITE = new DalsadexColidorState();
}
