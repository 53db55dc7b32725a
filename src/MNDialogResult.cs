/// <summary>
/// Names the outcomes of a native dialog, including rating prompt replies.
/// </summary>
public enum MNDialogResult
{
    YES,
    NO,
    RATED,
    REMIND,
    DECLINED,
    CLOSED
}
