/// <summary>
/// A UI element that can be brought onto and taken off the screen.
/// </summary>
public interface IOverlay
{
    void TransitionIn();

    void TransitionOut();
}
