/// <summary>
/// Objects that respond to a single interact from a player.
/// </summary>
public interface IInteractable
{
    void Interact(PlayerInteract playerInteract);
}
