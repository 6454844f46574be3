/// <summary>
/// The touch events an EventNode and the old manager's behaviours wait for.
/// </summary>
public enum DalsadexDragType
{
    MOVE,
    CLICK,
    DRAG,
    ROUND,
    MATCH_DRAGGED,
    CHECKBOX,
    /// <summary>
    /// The managers' name for DRAG: a drag released on a destination.
    /// </summary>
    DROP = DRAG
}
