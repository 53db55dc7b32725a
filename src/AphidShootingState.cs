/// <summary>
/// Reuses the moth shooting behaviour unchanged and adds no members of its own.
/// </summary>
public class AphidShootingState : MothShootingState
{
}
