using UnityEngine;

namespace Pigeon.Movement
{
    // The player's body. Nothing in the game walks it; others push its Rigidbody and read jumpSpeed.
    public class PlayerMovement : MonoBehaviour
    {
        public float jumpSpeed;

        public Rigidbody Rigidbody { get; private set; }

        void Awake()
        {
            Rigidbody = GetComponent<Rigidbody>();
        }
    }
}
