using UnityEngine;

// The player's hold on a tether end: the end it holds is the one the player carries.
public class GrapplingHook : MonoBehaviour
{
    PlayerInteract playerInteract;

    public Tether tether => playerInteract.currentCollectable as Tether;

    void Awake()
    {
        playerInteract = GetComponent<PlayerInteract>();
    }

    // Lets the held end fall free where it is, with a rigidbody of its own, as PlayerDeath does
    // to tethers on the player; Tether.Drop would refuse an end past the rope's length.
    public void BreakTether()
    {
        Tether held = tether;
        if (!held)
            return;
        held.LetGo();
        playerInteract.lineRect.gameObject.SetActive(false);
        playerInteract.lineRightText.gameObject.SetActive(false);
        held.OnConnectedRigidbodyChanged(null);
    }
}
