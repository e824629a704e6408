/*
 * Builds one box collider for each gap between neighbouring points of a VertletRope, and while a
 * player is attached it keeps the player within rideDistance of a riding point that slides along
 * the rope. BeginInteract asks PlayerInteract for a raycast. On success StartGrapple picks the
 * closest rope point, sets attached, adds an interaction lock and subscribes to jump and movement
 * input. SetDirection turns movement input into a rope direction, Update eases speed and moves the
 * riding point, and FixedUpdate pulls the player's rigidbody back with an impulse. Initialize must
 * run before the first FixedUpdate, because rope and colliders are only assigned there.
 */
using UnityEngine;

public class RideableRope : MonoBehaviour, IInspectable, IInteractInfo
{

    /// <summary>
    /// Each box is 1.8 times as long as the gap it covers. For example, points 0.5 apart give a box
    /// 0.9 deep.
    /// </summary>
    const float lengthMultiplier = 1.8f;

    VertletRope rope;

    [HideInInspector] public BoxCollider[] colliders;
    [HideInInspector] public bool attached;

    public float width = 0.25f;
    /// <summary>
    /// Hides the inherited transform. FixedUpdate rotates this one and uses it as the frame for
    /// collider centres.
    /// </summary>
    public new Transform transform;
    /// <summary>
    /// Largest distance the player may be from the riding point before FixedUpdate pulls them back.
    /// </summary>
    public float rideDistance;

    PlayerInteract playerInteract;

    public float moveSpeed;
    public float moveSpeedAcceleration;

    float speed;

    /// <summary>
    /// Indices of the two rope points around the riding point. segmentInterpolant runs 0..1 from
    /// segmentCurrent toward segmentNext.
    /// </summary>
    int segmentCurrent, segmentNext;
    float segmentInterpolant;

    /// <summary>
    /// Holds -1, 0 or +1. It is 0 after a grapple until the first movement input that is not
    /// perpendicular to the rope, and while it is 0 MoveAlongRope is not called.
    /// </summary>
    int direction;

    [Space(20)]
    public string titleText;
    public string leftText;
    public string rightText;
    public int textLines;

    public bool isTrigger = true;

    public void Initialize(VertletRope rope)
    {
        this.rope = rope;
        // Each collider spans two neighbouring points, so 10 points give 9 colliders.
        colliders = new BoxCollider[rope.segments - 1];

        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i] = gameObject.AddComponent<BoxCollider>();
            colliders[i].isTrigger = isTrigger;
        }
    }

    void FixedUpdate()
    {
        for (int i = 0; i < colliders.Length; i++)
        {
            // Points every box's z axis along the rope's straight start-to-end line, so the box
            // depth set below lies along that line.
            transform.rotation = Quaternion.LookRotation(rope.endPosition - rope.startPosition);
            // The rope points are stored relative to the floating origin. Adding the origin to
            // both and halving gives the world midpoint, origin + (a + b) / 2, which is then
            // converted into local space.
            colliders[i].center = transform.InverseTransformPoint((FloatingWorldOrigin.origin.position + rope.ropeSegments[i].posNow + FloatingWorldOrigin.origin.position + rope.ropeSegments[i + 1].posNow) * 0.5f);

            float d = Vector3.Distance(rope.ropeSegments[i + 1].posNow, rope.ropeSegments[i].posNow) * lengthMultiplier;
            if (d < 0) d = -d;
            colliders[i].size = new Vector3(width, width, d);
        }

        if (attached)
        {
            // Predicts where the player will be after this physics step, so the pull corrects the
            // next position rather than the current one.
            Vector3 velOffset = playerInteract.playerMovement.Rigidbody.velocity * Time.fixedDeltaTime;

            Vector3 playerPos = playerInteract.playerMovement.transform.localPosition + velOffset;
            Vector3 ropePos = Vector3.Lerp(rope.ropeSegments[segmentCurrent].posNow, rope.ropeSegments[segmentNext].posNow, segmentInterpolant);

            if (Vector3.Distance(playerPos, ropePos) > rideDistance)
            {
                // The displacement that moves the predicted position onto the rideDistance sphere.
                // With rideDistance 2 and the predicted position 3 units along +x from ropePos,
                // this gives -1 on x.
                Vector3 targetPosition = (playerPos - ropePos).normalized * rideDistance + ropePos - playerInteract.playerMovement.transform.localPosition - velOffset;
                // An impulse of mass * displacement / dt changes velocity by displacement / dt, so
                // the player covers that displacement in one step.
                Vector3 forceVector = playerInteract.playerMovement.Rigidbody.mass * (targetPosition / Time.fixedDeltaTime);
                playerInteract.playerMovement.Rigidbody.AddForce(forceVector, ForceMode.Impulse);
            }
        }
    }
    void Update()
    {
        if (attached)
        {
            if (playerInteract.input.Movement.y != 0 || playerInteract.input.Movement.x != 0)
            {
                // Lerp with factor moveSpeedAcceleration * deltaTime closes that fraction of the
                // gap each frame. Any movement input aims for moveSpeed, and no input or
                // detachment aims for 0.
                speed = Mathf.Lerp(speed, moveSpeed, moveSpeedAcceleration * Time.deltaTime);
            }
            else
            { speed = Mathf.Lerp(speed, 0, moveSpeedAcceleration * Time.deltaTime); }

        }
        else
        {
            speed = Mathf.Lerp(speed, 0, moveSpeedAcceleration * Time.deltaTime); 
        }

        // Direction keeps its last non-zero value, so the rider coasts while speed decays.
        if (direction != 0)
            MoveAlongRope();
    }
    public void MoveAlongRope()
    {
        int newSegment = segmentCurrent + direction;

        // Stops once the player has reached a rope end, so no segment index goes outside
        // 0..segments-1.
        if ((newSegment < 0 || newSegment >= rope.segments) && segmentInterpolant <= 0)
            return;

        // The interpolant grows when the step leads toward segmentNext and shrinks otherwise. For
        // example, with SegmentLength 0.5, speed 2 and deltaTime 0.02 it changes by 0.08 per
        // frame.
        segmentInterpolant += 1.0f / ((newSegment == segmentNext) ? rope.SegmentLength : -rope.SegmentLength) * speed * Time.deltaTime;

        // Having passed segmentNext, the pair moves one point further in the current direction and
        // the overshoot carries over.
        if (segmentInterpolant > 1)
        {
            segmentInterpolant -= 1;
            segmentCurrent = newSegment;
            segmentNext = newSegment + direction;

            // At the last point the rider is held there with segmentInterpolant 1.
            if (segmentNext >= rope.segments)
            {
                segmentNext = rope.segments - 1;
                segmentCurrent = segmentNext - 1;
                segmentInterpolant = 1;
            }
        }
        else if (segmentInterpolant < 0)
        {
            segmentInterpolant += 1;
            segmentNext = segmentCurrent;
            segmentCurrent -= 1;

            // At the first point the rider is held there with segmentInterpolant 0.
            if (segmentCurrent < 0)
            {
                segmentCurrent = 0;
                segmentNext = 1;
                segmentInterpolant = 0;
            }
        }
    }


    void SetDirection()
    {
        // Dot product of the camera-relative input direction with the rope's start-to-end
        // direction, in -1..1.
        float alignment = Vector3.Dot((playerInteract.playerLook.transform.forward * playerInteract.input.Movement.y + playerInteract.playerLook.transform.right * playerInteract.input.Movement.x).normalized, (rope.endPosition - rope.startPosition).normalized);

        // Any positive alignment gives 1 and any negative alignment gives -1, so 0.3 becomes 1 and
        // -0.3 becomes -1. An exact 0, from no input or perpendicular input, leaves direction
        // unchanged.
        int newDirection = (alignment > 0) ? Mathf.CeilToInt(alignment) : Mathf.FloorToInt(alignment);

        if (newDirection != 0)
            direction = newDirection;
    }




    /// <summary>
    /// Linear scan over all rope points. The position must be relative to the floating origin, and
    /// ties keep the lower index because the comparison is strict.
    /// </summary>
    public int ClosestSegment(Vector3 position)
    {
        int id = 0;
        float smallestDistance = Vector3.Distance(rope.ropeSegments[0].posNow, position);

        for (int i = 0; i < rope.segments; i++)
        {
            float newDistance = Vector3.Distance(rope.ropeSegments[i].posNow, position);

            if (newDistance < smallestDistance)
            {
                smallestDistance = newDistance;
                id = i;
            }
        }

        return id;
    }



    public void JumpOffRope()
    {
        playerInteract.playerMovement.Rigidbody.AddForce(Vector3.up * playerInteract.playerMovement.jumpSpeed, ForceMode.Impulse);
        playerInteract.currentInspectable = null;
        EndInteract(playerInteract);
    }


    /// <summary>
    /// Attaching waits for the raycast answer, which arrives in StartGrapple.
    /// </summary>
    public void BeginInteract(PlayerInteract playerInteract)
    {
        this.playerInteract = playerInteract;
        playerInteract.RequestRaycast(StartGrapple);
    }

    public void EndInteract(PlayerInteract playerInteract)
    {
        attached = false;

        playerInteract.InteractionLockRequests--;
        playerInteract.input.JumpPressed -= JumpOffRope;
        playerInteract.input.OnMovementChanged -= SetDirection;
    }

    /// <summary>
    /// Same teardown as EndInteract, but skipped when no player has ever interacted.
    /// </summary>
    public void TryEndInteract()
    {
        if (playerInteract)
        {
            attached = false;
            playerInteract.InteractionLockRequests--;
            playerInteract.input.JumpPressed -= JumpOffRope;
            playerInteract.input.OnMovementChanged -= SetDirection;
        }
    }
    /// <summary>
    /// Resets motion state so a new ride starts still, at the rope point closest to the hit.
    /// </summary>
    public void StartGrapple(bool successful, RaycastHit hit)
    {
        if (successful)
        {
            direction = 0;
            speed = 0;
            segmentInterpolant = 0;

            segmentCurrent = ClosestSegment(hit.point - FloatingWorldOrigin.origin.position);
            segmentNext = segmentCurrent + 1;
            // At the last point the neighbour below is used instead. With 10 points and the
            // closest at 9, segmentNext is 8.
            if (segmentNext >= rope.segments)
            {
                segmentNext = segmentCurrent - 1;
            }

            attached = true;

            // Balanced by the decrement in EndInteract or TryEndInteract.
            playerInteract.InteractionLockRequests++;
            playerInteract.input.JumpPressed += JumpOffRope;
            playerInteract.input.OnMovementChanged += SetDirection;
        }
        else
        {
            playerInteract.currentInspectable = null;
        }
    }

    public string GetTitleText() { return titleText; }
    
    public string GetTextLeft() { return leftText; }

    public string GetTextRight() { return rightText; }

    public int GetTextLines() { return textLines; }
}
