// Stand-in for the Unity engine (physics): not the project's code.
namespace UnityEngine;

public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1 }

public enum CollisionDetectionMode { Discrete, ContinuousSpeculative }

// Only velocity is simulated (Physics.Simulate moves the transform); forces act at the centre.
public class Rigidbody : Component
{
    public Vector3 velocity, angularVelocity;
    public float mass = 1, drag;
    public bool isKinematic, useGravity = true;
    public CollisionDetectionMode collisionDetectionMode;

    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
    {
        if (!isKinematic)
            velocity += mode switch
            {
                ForceMode.Force => force / mass * Time.fixedDeltaTime,
                ForceMode.Acceleration => force * Time.fixedDeltaTime,
                ForceMode.Impulse => force / mass,
                _ => force,
            };
    }

    public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);
}
