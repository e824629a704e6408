/// <summary>
/// Objects with an interaction that a given player begins and ends.
/// </summary>
public interface IInspectable
{
    void BeginInteract(PlayerInteract playerInteract);
    void EndInteract(PlayerInteract playerInteract);
}
