using UnityEngine;

// Pushes the object's own rigidbody, when it has one, with a steady wind. The air also drags on
// it, so it drifts no faster than windForce / airDrag.
public class WindObject : MonoBehaviour
{
    public Vector3 windForce = new Vector3(0.05f, 0, 0.025f);
    public float airDrag = 0.5f;

    void FixedUpdate()
    {
        if (TryGetComponent(out Rigidbody body) && !body.isKinematic)
            body.AddForce(windForce - body.velocity * airDrag);
    }
}
