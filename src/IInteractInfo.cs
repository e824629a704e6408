/// <summary>
/// Supplies a title, left and right text, and a line count.
/// </summary>
public interface IInteractInfo
{
    string GetTitleText();
    string GetTextLeft();
    string GetTextRight();
    int GetTextLines();
}
