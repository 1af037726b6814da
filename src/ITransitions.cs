/// <summary>
/// A transition that hides and unhides its object, either at once or over a duration.
/// </summary>
public interface ITransitions
{
    bool IsHidden { get; }

    void InstantHide();

    void Hide();

    void Hide(float transDuration);

    void InstantUnhide();

    void Unhide();

    void Unhide(float transDuration);
}
