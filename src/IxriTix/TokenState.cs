/// <summary>
/// The state of a token on the node graph: ACTIVE tokens act, SLEEP tokens wait while a
/// neighbour path runs, FINISHED tokens are done.
/// </summary>
public enum TokenState
{
    ACTIVE,
    SLEEP,
    FINISHED
}
