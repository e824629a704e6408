using UnityEngine;

// The player respawns here once it is set with the interact key; only one station is active.
public class RespawnStation : AirshipPart, IInteractable
{
    // Local to the station.
    public Vector3 respawnPoint = new Vector3(0, 2, 0);
    public bool isActive;

    public void Interact(PlayerInteract playerInteract)
    {
        foreach (RespawnStation station in FindObjectsOfType<RespawnStation>())
            station.isActive = false;

        isActive = true;
        playerInteract.respawnStation = this;
        print("Respawn station set");
    }
}
