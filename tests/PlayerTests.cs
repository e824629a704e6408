/*
 * Checks the player's death and respawn paths, tethers, respawn stations, the free-moving
 * crosshair, the look-at outline and info panel, and the floating world origin. All tests run in
 * scene 1 through typed commands. Me is the Player object's transform, read for positions and yaw.
 * Deaths come from teleporting to y -60 with tp, and the respawn tests then check that the locks
 * taken on death are released. Setup the typed commands cannot reach is done directly on scene
 * objects first.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    static Transform Me => Find("Player").transform;

    [Fact]
    public void FallingKillsLocksDropsFreesAndRespawnAtStartSpawnsAPart()
    {
        Run("tap <Mouse>/leftButton");
        AirshipPart part = Get<AirshipPart>("Airship Part");
        Assert.Same(part, Player.currentCollectable);
        // A tether hooked on the player: the typed commands cannot attach one.
        Find("Tether End").transform.SetParent(Me);

        // Falling to y -60 puts the death screen at ScreenBottom and keeps the station button
        // hidden while no station is set. Each of the three locks is taken once, the body goes
        // kinematic, and whatever is held or hooked on is dropped to the world.
        Run("tp 0 -60 0", "frames 1");
        Assert.True(Find("Death Screen").activeSelf);
        Assert.Equal(Player.ScreenBottom, Get<RectTransform>("Death Screen").anchoredPosition.y);
        Assert.False(Find("Respawn At Station").activeSelf);
        Assert.Equal(1, Player.InteractionLockRequests);
        Assert.Equal(1, Player.playerLook.RotationLockRequests);
        Assert.Equal(1, Player.playerLook.ZoomLockRequests);
        Assert.True(Get<Rigidbody>("Player").isKinematic);
        Assert.Null(Player.currentCollectable);
        Assert.False(part.heldByPlayer);
        Assert.Equal(FloatingWorldOrigin.origin, Find("Tether End").transform.parent);
        Assert.NotNull(Get<Rigidbody>("Tether End"));
        Assert.True(Find("Cursor Canvas").activeSelf);
        // The cursor starts at the screen centre, 960, 540, on the cursor canvas.
        Assert.Equal(new Vector3(960, 540, 0), Find("Cursor").transform.position);

        // 200 counts left move the cursor to the button that respawns at the start. The click puts
        // the player at Scenes.start, releases every lock and spawns a Part Spawner five units
        // above the start, under the world origin.
        Run("mouse -200 0", "frames 1", "tap <Mouse>/leftButton");
        Assert.Equal(Scenes.start, Me.localPosition);
        Assert.False(Find("Death Screen").activeSelf);
        Assert.False(Find("Cursor Canvas").activeSelf);
        Assert.Equal(0, Player.InteractionLockRequests);
        Assert.Equal(0, Player.playerLook.RotationLockRequests);
        Assert.Equal(0, Player.playerLook.ZoomLockRequests);
        Assert.False(Get<Rigidbody>("Player").isKinematic);
        Transform spawner = Find("Part Spawner(Clone)").transform;
        Assert.Equal(FloatingWorldOrigin.origin, spawner.parent);
        Assert.Equal(Scenes.start + Vector3.up * 5, spawner.localPosition);
    }

    [Fact]
    public void DyingWithATetherEndLetsItFallFree()
    {
        Tether host = Get<Tether>("Tether Host");
        // 127 counts left face the Tether Host. Dying while holding it must release it with its
        // Line hidden, its Rigidbody property on its own body and its collider on.
        Run("mouse -127 0", "frames 1", "tap <Mouse>/leftButton");
        Assert.Same(host, Player.currentCollectable);
        Run("tp 0 -60 0", "frames 1");
        Assert.Null(Player.currentCollectable);
        Assert.False(host.heldByPlayer);
        Assert.False(Find("Line").activeSelf);
        Assert.Same(Get<Rigidbody>("Tether Host"), host.Rigidbody);
        Assert.True(Get<Collider>("Tether Host").enabled);
    }

    [Fact]
    public void EOnAStationSetsItAloneAndRespawnAtStationGoesThere()
    {
        RespawnStation station = Get<RespawnStation>("Respawn Station");
        // A second, active station elsewhere: the scene has one.
        RespawnStation other = Object.Instantiate(station, new Vector3(0, 10.8f, -20), Quaternion.identity, FloatingWorldOrigin.origin);
        other.isActive = true;

        // 180 counts face the scene's station. E makes it the player's station, sets it active and
        // switches the copy off.
        Run("mouse 180 0", "frames 1", "tap <Keyboard>/e");
        Assert.Same(station, Player.respawnStation);
        Assert.True(station.isActive);
        Assert.False(other.isActive);

        // With a station set, death now shows Respawn At Station, which 200 counts to the right
        // reach.
        Run("tp 0 -60 0", "frames 1");
        Assert.True(Find("Respawn At Station").activeSelf);
        Run("mouse 200 0", "frames 1", "tap <Mouse>/leftButton");
        // Two fixed steps at the respawn velocity (down) after the click.
        Assert.InRange(Vector3.Distance(new Vector3(5, 11.76f, 0), Me.localPosition), 0, 1e-4f);
        Assert.False(Find("Death Screen").activeSelf);
        Assert.Equal(0, Player.InteractionLockRequests);
    }

    [Fact]
    public void RightButtonMovesTheCrosshairInTheViewRaysFollowItAndItEasesBack()
    {
        RectTransform crosshair = Get<RectTransform>("Crosshair");
        // Holding the right button moves the crosshair instead of the view. The 10, 4 counts shift
        // it from the centre 960, 540 by 125, 50, that is 12.5 pixels per count.
        Run("press <Mouse>/rightButton", "mouse 10 4", "frames 1");
        Assert.Equal(new Vector2(1085, 590), crosshair.anchoredPosition);
        // 65 more counts take x to 1897.5, and -4 bring y back to 540. The pick-up ray follows the
        // crosshair, so the Spyglass is taken though the player never turned.
        Run("mouse 65 -4", "frames 1", "tap <Mouse>/leftButton");
        Assert.Same(Get<Spyglass>("Spyglass"), Player.currentCollectable);
        // A huge move clamps the crosshair to the corner 1920, 0 and still leaves the player's yaw
        // at 0.
        Run("mouse 1000 -1000", "frames 1");
        Assert.Equal(new Vector2(1920, 0), crosshair.anchoredPosition);
        Assert.Equal(0, Me.eulerAngles.y, 3);

        // On release it eases back: after one frame it lies between centre and edge, and after 60
        // frames it is at the centre.
        Run("release <Mouse>/rightButton", "frames 1");
        float x = crosshair.anchoredPosition.x;
        Assert.InRange(x, 961, 1890);
        Run("frames 60");
        Assert.Equal(new Vector2(960, 540), crosshair.anchoredPosition);
    }

    [Fact]
    public void LookingAtAPartOutlinesItAndShowsItsInfoLookingAwayHidesIt()
    {
        Renderer renderer = Get<Renderer>("Airship Part");
        RectTransform title = Get<RectTransform>("Info Title");
        // With the part in view from the start, 30 frames add an outline as a third material and
        // fill the info panel, whose title grows to 300 wide.
        Run("frames 30");
        Assert.Equal(3, renderer.materials.Length);
        Assert.StartsWith("Outline Fill", renderer.materials[2].name);
        Assert.True(title.gameObject.activeSelf);
        Assert.True(Find("Info Detail").activeSelf);
        Assert.Equal("Airship Part", Get<TMPro.TextMeshProUGUI>("Info Title Text").text);
        Assert.Equal("Pick Up", Get<TMPro.TextMeshProUGUI>("Info Text Left").text);
        Assert.Equal(" <i>0<#A37DE7>1</color>2</i>", Get<TMPro.TextMeshProUGUI>("Info Text Right").text);
        Assert.Equal(300, title.sizeDelta.x, 0);

        // Looking 170 counts up drops the outline within 2 frames and shrinks the title below 300.
        // Both panels are hidden 60 frames later.
        Run("mouse 0 170", "frames 2");
        Assert.Single(renderer.materials);
        Assert.InRange(title.sizeDelta.x, 0, 299);
        Run("frames 60");
        Assert.False(title.gameObject.activeSelf);
        Assert.False(Find("Info Detail").activeSelf);
    }

    [Fact]
    public void FarPlayerShiftsTheWorldBackAndDeathHeightHoldsAfter()
    {
        // Teleporting 1500 out shifts the world origin so that origin plus the player's local
        // position is zero, while the local position keeps 1500, 10, 0.
        Run("tp 1500 10 0", "frames 1");
        Assert.Equal(new Vector3(-1500, -10, 0), FloatingWorldOrigin.origin.position);
        Assert.Equal(new Vector3(1500, 10, 0), Me.localPosition);
        // After the shift, local y -45 must not kill and -55 must, so the death height still holds
        // with the moved origin.
        Run("tp 1500 -45 0", "frames 1");
        Assert.False(Find("Death Screen").activeSelf);
        Run("tp 1500 -55 0", "frames 1");
        Assert.True(Find("Death Screen").activeSelf);
    }
}
