using UnityEngine;

// Pushes the object's own rigidbody, when it has one, with a steady wind.
public class WindObject : MonoBehaviour
{
    public Vector3 windForce = new Vector3(0.1f, 0, 0.05f);

    void FixedUpdate()
    {
        if (TryGetComponent(out Rigidbody body) && !body.isKinematic)
            body.AddForce(windForce);
    }
}
