using UnityEngine;

// A Verlet rope pinned at startPosition and endPosition, both relative to the floating origin.
// The host Tether moves the ends, simulates it in FixedUpdate and draws it in LateUpdate.
[RequireComponent(typeof(LineRenderer))]
public class VertletRope : MonoBehaviour
{
    public struct RopeSegment
    {
        public Vector3 posNow;
        public Vector3 posOld;
    }

    public float maxLength = 10;
    public int segments = 20;
    public RopeSegment[] ropeSegments;
    public Vector3 startPosition;
    public Vector3 endPosition;
    public float gravity = -1;
    public int constraintIterations = 20;

    // The share of its velocity a segment keeps each step, so a swing dies down.
    const float damping = 0.97f;

    float length;
    bool laid;
    LineRenderer lineRenderer;

    public float SegmentLength => length / (segments - 1);

    public void Setup(float length)
    {
        this.length = length;
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.positionCount = segments;
        ropeSegments = new RopeSegment[segments];
        Lay();
        laid = false;

        if (TryGetComponent(out RideableRope rideableRope))
            rideableRope.Initialize(this);
    }

    // Lays the segments at rest in a line from start to end, or straight down from start when the
    // two coincide.
    void Lay()
    {
        Vector3 step = startPosition == endPosition ? Vector3.down * SegmentLength : (endPosition - startPosition) / (segments - 1);
        for (int i = 0; i < segments; i++)
        {
            ropeSegments[i].posNow = startPosition + step * i;
            ropeSegments[i].posOld = ropeSegments[i].posNow;
        }
    }

    public void Simulate()
    {
        // Setup runs before the ends are known, so the first step lays the rope again between
        // them, lest the jump to the ends become a velocity.
        if (!laid)
        {
            laid = true;
            Lay();
        }

        Vector3 fall = Vector3.up * gravity * Time.fixedDeltaTime * Time.fixedDeltaTime;
        for (int i = 0; i < segments; i++)
        {
            Vector3 velocity = (ropeSegments[i].posNow - ropeSegments[i].posOld) * damping;
            ropeSegments[i].posOld = ropeSegments[i].posNow;
            ropeSegments[i].posNow += velocity + fall;
        }

        for (int i = 0; i < constraintIterations; i++)
            ApplyConstraints();
    }

    // Pins both ends and moves each pair of neighbours toward SegmentLength apart; a pinned end
    // does not move, so its neighbour takes the whole correction.
    void ApplyConstraints()
    {
        int last = segments - 1;
        ropeSegments[0].posNow = startPosition;
        ropeSegments[last].posNow = endPosition;

        for (int i = 0; i < last; i++)
        {
            Vector3 offset = ropeSegments[i].posNow - ropeSegments[i + 1].posNow;
            float distance = offset.magnitude;
            if (distance < 1e-6f)
                continue;
            Vector3 change = offset / distance * (distance - SegmentLength);

            if (i == 0)
            {
                if (last > 1)
                    ropeSegments[1].posNow += change;
            }
            else if (i + 1 == last)
                ropeSegments[i].posNow -= change;
            else
            {
                ropeSegments[i].posNow -= change * 0.5f;
                ropeSegments[i + 1].posNow += change * 0.5f;
            }
        }
    }

    // Draws the segments in world space, with the ends at the current start and end positions.
    public void DrawRope()
    {
        Vector3 origin = FloatingWorldOrigin.origin.position;
        Vector3[] points = new Vector3[segments];
        for (int i = 0; i < segments; i++)
            points[i] = ropeSegments[i].posNow + origin;
        points[0] = startPosition + origin;
        points[segments - 1] = endPosition + origin;

        lineRenderer.positionCount = segments;
        lineRenderer.SetPositions(points);
    }
}
