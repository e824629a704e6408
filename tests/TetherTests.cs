/*
 * Drives the game through command strings passed to Run and then asserts on the state that
 * results, with one long test per feature. The tether test follows one host and end pair through a
 * refused pick-up, placement, the rope's simulated shape, a drop under a shifted origin and a
 * pull. Each step relies on the state the previous step left behind. The rope test chains
 * grabbing, moving, letting go and jumping off a single rope, and checks that the interaction lock
 * count returns to zero after each release.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class TetherTests : GameTest
{
    [Fact]
    public void TetherRefusesPastLengthShowsLinePlacesDropsSimulatesAndPulls()
    {
        Transform host = Find("Tether Host").transform, end = Find("Tether End").transform;
        // From this spot the click logs "Too Far" and leaves nothing held. The same click from the
        // next position picks the host up.
        Run("tp 0 10 -5", "mouse -127 0", "frames 1", "tap <Mouse>/leftButton");
        Assert.Contains("Too Far", log);
        Assert.Null(Player.currentCollectable);

        Run("tp 0 10 0", "frames 1", "tap <Mouse>/leftButton", "mouse 83 -11", "frames 2");
        Tether tether = host.GetComponent<Tether>();
        Assert.Same(tether, Player.currentCollectable);
        TextMeshProUGUI label = Get<TextMeshProUGUI>("Line Distance");
        RectTransform line = Get<RectTransform>("Line");
        Assert.True(line.gameObject.activeSelf && label.gameObject.activeSelf);
        // The label shows the distance to one decimal inside bold tags. It is red here, and at
        // that length the following click is refused, so the tether stays held.
        Assert.Equal("<b>7.9</b>m", label.text);
        Assert.Equal(Color.red, label.color);
        Camera camera = Player.playerLook.camera;
        Vector2 a = camera.WorldToScreenPoint(host.position), b = camera.WorldToScreenPoint(end.position);
        // The line's anchored position is the midpoint of the two screen points, and its width
        // matches their distance to one decimal place.
        Assert.Equal((a + b) * 0.5f, line.anchoredPosition);
        Assert.Equal((a - b).magnitude, line.sizeDelta.x, 1);
        Run("tap <Mouse>/leftButton");
        Assert.Same(tether, Player.currentCollectable);

        Run("mouse -72 0", "frames 1");
        Assert.Equal("<b>5.3</b>m", label.text);
        Assert.Equal(Color.white, label.color);
        // At 5.3 m the label turns white, so the click places the tether. After sixty frames the
        // host is parented to Deck at a height of 10.3.
        Run("tap <Mouse>/leftButton", "frames 60");
        Assert.Null(Player.currentCollectable);
        Assert.False(line.gameObject.activeSelf || label.gameObject.activeSelf);
        Assert.Equal("Deck", host.parent.name);
        Assert.Equal(10.3f, host.position.y, 2);

        LineRenderer drawn = Get<LineRenderer>("Rope");
        VertletRope rope = Get<VertletRope>("Rope");
        // The rope has twelve points. The first and last sit 0.125 above the host and the end.
        // Points 1 through 10 are spaced about one segment length apart, and point 6 hangs below
        // the attach height.
        Assert.Equal(host.TransformPoint(Vector3.up * 0.125f), drawn.GetPosition(0));
        Assert.Equal(end.TransformPoint(Vector3.up * 0.125f), drawn.GetPosition(11));
        for (int i = 1; i < 10; i++)
        {
            Assert.Equal(rope.SegmentLength, Vector3.Distance(drawn.GetPosition(i), drawn.GetPosition(i + 1)), 1);
        }
        Assert.True(drawn.GetPosition(6).y < 10.3f);

        Run("tap <Mouse>/leftButton", "frames 10");
        // The floating origin is moved before the drop to check that the host's local position
        // changes by less than 0.1 across the shift and the drop, which leaves a Rigidbody on the
        // host.
        FloatingWorldOrigin.origin.position = Vector3.down * 10;
        Vector3 held = host.localPosition;
        Run("tap <Keyboard>/q", "frames 30");
        Assert.Null(Player.currentCollectable);
        Assert.True(Vector3.Distance(held, host.localPosition) < 0.1f);
        Assert.False(line.gameObject.activeSelf);
        Assert.NotNull(host.GetComponent<Rigidbody>());

        // The dropped host lies under the rope now, so the far end is held for the pull.
        Run("mouse -117 11", "frames 1", "tap <Mouse>/leftButton", "tp 0 10 10", "frames 1");
        Assert.Same(end.GetComponent<Tether>(), Player.currentCollectable);
        Vector3 pull = (host.position - Player.transform.position).normalized;
        // The pull shows as opposite velocities along the player-to-host direction. The player
        // moves toward the host faster than 1, and the host moves back toward the player.
        Assert.True(Vector3.Dot(Player.playerMovement.Rigidbody.velocity, pull) > 1);
        Assert.True(Vector3.Dot(host.GetComponent<Rigidbody>().velocity, pull) < -1);
    }

    [Fact]
    public void RideRopeGrabMoveLetGoAndJumpOff()
    {
        RideableRope rope = Get<RideableRope>("Rope");
        Rigidbody body = Player.playerMovement.Rigidbody;
        Transform player = body.transform;
        // A grab with e adds one interaction lock request, and pressing e again releases it back
        // to zero.
        Run("mouse -180 -6", "frames 5", "tap <Keyboard>/e");
        Assert.True(rope.attached);
        Assert.Equal(1, Player.InteractionLockRequests);
        Run("tap <Keyboard>/e");
        Assert.False(rope.attached);
        Assert.Equal(0, Player.InteractionLockRequests);

        Run("tp 0 10 0", "tap <Keyboard>/e");
        Assert.True(rope.attached);
        float z = player.position.z;
        // Holding a for 80 frames moves the player more than 1 unit toward negative z. The player
        // stays within rideDistance plus 0.3 of the nearest rope segment.
        Run("press <Keyboard>/a", "frames 80", "release <Keyboard>/a", "frames 1");
        Assert.True(player.position.z < z - 1);
        Assert.True(Get<VertletRope>("Rope").ropeSegments.Min(s => Vector3.Distance(s.posNow, player.localPosition)) < rope.rideDistance + 0.3f);
        float vy = body.velocity.y;
        Run("tap <Keyboard>/space");
        Assert.False(rope.attached);
        Assert.Equal(0, Player.InteractionLockRequests);
        // Jumping detaches the player, clears the lock and adds exactly 5 to the vertical
        // velocity.
        Assert.Equal(vy + 5, body.velocity.y, 2);

        // A new grab holds the player to the segment under the crosshair, and riding toward the start reaches it.
        Run("tp 0 10 0", "mouse 0 -22", "frames 1");
        Player.RaycastFromCamera(out RaycastHit hit);
        // The hit point is shifted by the floating origin so the segment is found in the same
        // local frame as the player's localPosition, which the next assertions use.
        int grabbed = rope.ClosestSegment(hit.point - FloatingWorldOrigin.origin.position);
        VertletRope.RopeSegment[] segments = Get<VertletRope>("Rope").ropeSegments;
        Run("tap <Keyboard>/e", "frames 1");
        Assert.Equal(rope.rideDistance, Vector3.Distance(player.localPosition, segments[grabbed].posNow), 2);
        // Holding d for 300 frames rides the player to segment 0, ending at rideDistance from it.
        Run("press <Keyboard>/d", "frames 300");
        Assert.Equal(rope.rideDistance, Vector3.Distance(player.localPosition, segments[0].posNow), 2);
    }
}
