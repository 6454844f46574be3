/// <summary>
/// How a behaviour changes the state of its target objects.
/// </summary>
public enum DalsadexActionType
{
    SET,
    ADD,
    DECREASE,
    COPY,
    /// <summary>
    /// DalsadexManager's name for SET.
    /// </summary>
    EQUALS = SET
}
