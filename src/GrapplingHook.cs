using UnityEngine;

// Holds the tether end that the player is hooked to.
public class GrapplingHook : MonoBehaviour
{
    public Tether tether;

    // Lets the held end fall free with a rigidbody of its own.
    public void BreakTether()
    {
        if (tether)
            tether.OnConnectedRigidbodyChanged(null);
        tether = null;
    }
}
