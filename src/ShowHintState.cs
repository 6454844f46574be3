/// <summary>
/// The steps of the hint finger, from waiting for idle time to the end of the shown move.
/// </summary>
public enum ShowHintState
{
    None,
    WAIT_FOR_HINT,
    START_HINT,
    CLICK,
    START_POINT,
    MOVE,
    SHAKE_FINGER,
    END_POINT,
    END_WAITING
}
