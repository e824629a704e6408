/*
 * Exercises the airship parts, the Cannon and the Spyglass in scene 1 through typed mouse and
 * keyboard commands. Each test reads back transforms, component states and post-processing values.
 * Near compares vectors by distance, with a default tolerance of 0.02. Several steps turn the
 * player by a set number of mouse counts to face another object before clicking. Frame counts such
 * as 20 or 60 give eased movements and fades time to finish.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Xunit;

public class PartTests : GameTest
{
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.02f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");
    }

    [Fact]
    public void PickUpTurnPlaceJoinAndDrop()
    {
        AirshipPart part = Get<AirshipPart>("Airship Part");
        // Picking up swaps the part's materials for ones named Preview, turns its collider off and
        // holds it at (0, 10.8, 10).
        Run("tap <Mouse>/leftButton");
        Assert.Same(part, Player.currentCollectable);
        Assert.All(Get<Renderer>("Airship Part").sharedMaterials, m => Assert.StartsWith("Preview", m.name));
        Assert.False(Get<Collider>("Airship Part").enabled);
        Near(new Vector3(0, 10.8f, 10), part.transform.position);

        // While R is held the mouse turns the part instead of the player: 40 counts turn the part
        // 20 degrees and the player stays at 0.
        Run("press <Keyboard>/r", "mouse 40 0", "frames 1");
        Assert.True(Find("Rotation Arrows").activeSelf);
        Assert.True(Player.rotationArrows.localScale.x > 0);
        Assert.Equal(20, part.transform.eulerAngles.y, 0.1f);
        Assert.Equal(0, Find("Player").transform.eulerAngles.y, 0.1f);
        // A quarter turn keeps the faces upright for the Cannon placed against one below.
        Run("mouse 140 0", "frames 1", "release <Keyboard>/r", "mouse 0 -10", "frames 20");
        // The 140 further counts bring the turn to 90, matching 20 degrees per 40 counts. Looking
        // down 10 then lets the preview settle on the deck at z 5.715.
        Assert.Equal(90, part.transform.eulerAngles.y, 0.1f);
        Vector3 onDeck = new Vector3(0, 10.8f, 5.715f);
        Near(onDeck, part.transform.position);
        // A red channel of 0.3 in the preview colour marks a spot the part can take. It rises to 1
        // once the Cannon blocks the spot.
        Assert.Equal(0.3f, Player.previewMaterialColor.r, 0.02f);

        // The typed commands cannot move a part into the spot: the Cannon is put beside it, clear of the ray.
        Transform cannon = Find("Cannon").transform;
        // The home position is kept so the Cannon can be put back before the real placement.
        Vector3 cannonHome = cannon.position;
        cannon.position = onDeck + new Vector3(0.6f, 0, 0);
        // With the spot blocked, a click leaves the part held, and its shared material takes the
        // blocked preview colour.
        Run("frames 20", "tap <Mouse>/leftButton");
        Assert.Equal(1f, Player.previewMaterialColor.r, 0.02f);
        Assert.Equal(Player.previewMaterialColor, Get<Renderer>("Airship Part").sharedMaterials[0].color);
        Assert.Same(part, Player.currentCollectable);
        Assert.True(part.heldByPlayer);

        // Back at home, the Cannon clears the spot, so the next click places the part under Deck
        // with its collider on again.
        cannon.position = cannonHome;
        Run("frames 20", "tap <Mouse>/leftButton", "frames 20");
        Assert.Null(Player.currentCollectable);
        Assert.Same(Find("Deck").transform, part.transform.parent);
        Near(onDeck, part.transform.position);
        Assert.True(Get<Collider>("Airship Part").enabled);

        // Looks back up, turns 90 left to the Cannon, picks it up, turns back and places it on the
        // part. The Cannon then becomes a child of the part and joins its AirshipGroup.
        Run("mouse 0 10", "frames 1", "mouse -90 0", "frames 1", "tap <Mouse>/leftButton", "mouse 90 0", "frames 5", "tap <Mouse>/leftButton", "frames 20");
        AirshipPart cannonPart = cannon.GetComponent<AirshipPart>();
        Assert.Same(part.transform, cannon.parent);
        Assert.Same(part.AirshipGroup, cannonPart.AirshipGroup);
        Assert.Contains(cannonPart, part.AirshipGroup.parts);

        // Another 90 counts face the Spyglass. Q drops it under the world origin as a dynamic
        // body, and 15 frames later it must still be within 0.1 of where it was held.
        Run("mouse 90 0", "frames 1", "tap <Mouse>/leftButton");
        Transform spyglass = Find("Spyglass").transform;
        Vector3 held = spyglass.position;
        Run("tap <Keyboard>/q", "frames 15");
        Assert.Null(Player.currentCollectable);
        Assert.Same(FloatingWorldOrigin.origin, spyglass.parent);
        Assert.False(spyglass.GetComponent<Rigidbody>().isKinematic);
        Near(held, spyglass.position, 0.1f);
    }

    [Fact]
    public void MountTheCannonAimItWithinItsLimitsAndDismount()
    {
        RotatingInspectable cannon = Get<RotatingInspectable>("Cannon");
        Transform camera = Player.playerLook.transform;
        // -90 counts turn the player to yaw 315, that is -45, facing the Cannon. E mounts it,
        // hides the crosshair and moves the camera to cameraFocus.
        Run("mouse -90 0", "frames 1", "tap <Keyboard>/e");
        Assert.Same(cannon, Player.currentInspectable);
        Assert.False(Find("Crosshair").activeSelf);
        Assert.Equal(1, Player.InteractionLockRequests);
        Near(cannon.cameraFocus.position, camera.position);

        // Large mouse moves drive the Cannon to its limits: 100 degrees across and 295, that is
        // -65, on the vertical rotator. The player stays at 315, and a left click picks nothing
        // up.
        Run("mouse 1000 1000", "frames 60", "tap <Mouse>/leftButton");
        Assert.Null(Player.currentCollectable);
        Assert.Equal(100, cannon.horizontalRotator.localEulerAngles.y, 0.5f);
        Assert.Equal(295, cannon.verticalRotator.localEulerAngles.x, 0.5f);
        Near(cannon.cameraFocus.position, camera.position);
        Assert.Equal(315, Find("Player").transform.eulerAngles.y, 0.1f);
        // Moving the other way stops at 260, that is -100, and at 50. The horizontal range is
        // therefore ±100 and the vertical one -65 to 50, and the camera keeps the vertical
        // rotator's rotation within a degree.
        Run("mouse -700 -1000", "frames 60");
        Assert.Equal(260, cannon.horizontalRotator.localEulerAngles.y, 0.5f);
        Assert.Equal(50, cannon.verticalRotator.localEulerAngles.x, 0.5f);
        Assert.InRange(Quaternion.Angle(cannon.verticalRotator.rotation, camera.rotation), 0, 1);

        // Dismounting restores the crosshair and the lock count, and returns the camera to local
        // (0, 0.8, 0) with no local rotation.
        Run("tap <Keyboard>/e");
        Assert.Null(Player.currentInspectable);
        Assert.True(Find("Crosshair").activeSelf);
        Assert.Equal(0, Player.InteractionLockRequests);
        Near(new Vector3(0, 0.8f, 0), camera.localPosition, 0.001f);
        Assert.Equal(Quaternion.identity, camera.localRotation);
    }

    [Fact]
    public void SpyglassNarrowsTheViewFadesEffectsInAndOutAndResetsWhenPickedUp()
    {
        Spyglass spyglass = Get<Spyglass>("Spyglass");
        VolumeProfile profile = Get<Volume>("Post Processing").profile;
        profile.TryGet(out Vignette vignette);
        profile.TryGet(out LensDistortion lens);
        Camera camera = Player.playerLook.camera;
        // Using the Spyglass starts a fade: after 10 frames the field of view lies between its
        // ends, and lens distortion is already active.
        Run("mouse 90 0", "frames 1", "tap <Keyboard>/e", "frames 10");
        Assert.InRange(camera.fieldOfView, 5, 55);
        Assert.True(lens.active);
        // 60 more frames finish the fade at spyglassFOV, vignette 0.6 and lens -0.5. The 200
        // counts push the horizontal rotator to its 100-degree limit.
        Run("mouse 200 0", "frames 60");
        Assert.Equal(spyglass.spyglassFOV, camera.fieldOfView);
        Assert.Equal(0.6f, vignette.intensity.value);
        Assert.Equal(-0.5f, lens.intensity.value);
        Assert.True(lens.active);
        Assert.Equal(100, spyglass.horizontalRotator.localEulerAngles.y, 0.5f);

        // Leaving fades back. A quick re-entry and exit still end, 30 frames on, at field of view
        // 60, vignette 0.2, lens 0 and lens distortion turned off.
        Run("tap <Keyboard>/e", "frames 10");
        Assert.InRange(camera.fieldOfView, 10, 59);
        Run("tap <Keyboard>/e", "frames 5", "tap <Keyboard>/e", "frames 30");
        Assert.Equal(60, camera.fieldOfView);
        Assert.Equal(0.2f, vignette.intensity.value);
        Assert.Equal(0, lens.intensity.value);
        Assert.False(lens.active);

        // Picking the Spyglass up must return its horizontal rotator to identity.
        Run("tap <Mouse>/leftButton", "frames 30");
        Assert.Same(spyglass, Player.currentCollectable);
        Assert.Equal(0, Quaternion.Angle(Quaternion.identity, spyglass.horizontalRotator.localRotation), 0.5f);
    }
}
