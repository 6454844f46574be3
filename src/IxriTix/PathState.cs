/// <summary>
/// How the paths a token was branched into run: one of them (SINGLE), all at once (MULTIPLE) or
/// one after another (ON_THE_TROT).
/// </summary>
public enum PathState
{
    SINGLE,
    MULTIPLE,
    ON_THE_TROT
}
