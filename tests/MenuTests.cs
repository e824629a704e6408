/*
 * Drives the main menu (scene 0) and the in-game pause menu (scene 1) through typed commands. The
 * checks cover sliding panels, lock counters, cursor state, slider effects, key rebinding and
 * scene changes. Slides get a fixed number of frames, such as 40, to settle before their
 * localPosition is compared to whole units. Where a click has changed the scene or left the player
 * dead, Host.LoadScene restores the needed scene before the next step.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
    /// <summary>
    /// Starts in scene 0 instead of the base default of scene 1.
    /// </summary>
    public MainMenuTests() : base(0) { }

    [Fact]
    public void PagesSlidePlayLoadsTheGameAndQuitQuits()
    {
        Run("click Options", "frames 40");
        // A precision of 0 compares after rounding to whole units, so -1920 means the Options page
        // has fully replaced the first one.
        Assert.Equal(-1920, Get<RectTransform>("Pages").localPosition.x, 0);
        Run("click Back", "frames 40");
        Assert.Equal(0, Get<RectTransform>("Pages").localPosition.x, 0);

        Run("click Play", "frames 1");
        Assert.Contains("Loaded scene 1", log);
        Assert.NotNull(FloatingWorldOrigin.playerInteracts[0]);

        // Play left scene 1 loaded, so the menu scene is loaded directly to reach its Quit button.
        Host.LoadScene(0);
        Run("click Quit", "frames 1");
        Assert.True(Host.quit);
    }
}

public class PauseMenuTests : GameTest
{
    [Fact]
    public void EscapeOpensLocksStepsBackAndCloses()
    {
        Run("tap <Keyboard>/escape", "frames 40");
        Assert.True(Find("Menu").activeSelf);
        Assert.Equal(1, Player.InteractionLockRequests);
        Assert.Equal(1, Player.playerLook.RotationLockRequests);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal(600, Get<RectTransform>("Menu Move").localPosition.x, 0);
        Assert.Equal(-600, Get<RectTransform>("Title").localPosition.x, 0);

        // Options then Controls Tab go one level deeper. Menu Move slides another 600, to 1200,
        // and the sub-menu column rises by 1080.
        Run("click Options", "click Controls Tab", "frames 40");
        Assert.Equal(1200, Get<RectTransform>("Menu Move").localPosition.x, 0);
        Assert.Equal(1080, Get<RectTransform>("Options Sub Menus").localPosition.y, 0);

        // Escape steps back one level instead of closing, returning Menu Move to 600.
        Run("tap <Keyboard>/escape", "frames 40");
        Assert.Equal(600, Get<RectTransform>("Menu Move").localPosition.x, 0);
        // Escape from the top level frees both locks and relocks the cursor at once. The menu
        // stays active until its closing slide ends within the next 60 frames.
        Run("tap <Keyboard>/escape");
        Assert.Equal(0, Player.InteractionLockRequests);
        Assert.Equal(0, Player.playerLook.RotationLockRequests);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(Find("Menu").activeSelf);
        Run("frames 60");
        Assert.False(Find("Menu").activeSelf);
        Assert.False(Find("Title").activeSelf);
    }

    [Fact]
    public void SensitivitySlidersScaleTurnAndZoom()
    {
        // A slider value of 200 gives a lookSensitivity of 1, so 30 counts turn the player 30
        // degrees. At 20, the next 100 counts turn only 10 more, to 40, a tenfold smaller scale.
        Run("slide Look Sensitivity 200", "mouse 30 0", "frames 1");
        Assert.Equal(1f, Player.playerLook.lookSensitivity);
        Assert.Equal(30, Find("Player").transform.eulerAngles.y, 1);
        Run("slide Look Sensitivity 20", "mouse 100 0", "frames 1");
        Assert.Equal(40, Find("Player").transform.eulerAngles.y, 1);

        Run("slide Zoom Sensitivity 10", "scroll 2", "frames 1");
        Assert.Equal(40, Player.playerLook.camera.fieldOfView, 1);
    }

    [Fact]
    public void RebindShowsTheNewKeyWhichDrivesTheActionAndEscapeCancels()
    {
        // Counts jumps straight from Player.input, so a key press that only completes a rebind can
        // be told apart from one that fires the action.
        int jumps = 0;
        Player.input.JumpPressed += () => jumps++;
        TMPro.TextMeshProUGUI label = Get<TMPro.TextMeshProUGUI>("Rebind Jump Label");
        Run("tap <Keyboard>/escape");
        Assert.Equal("Space", label.text);
        Assert.Equal("<i>0<#A37DE7>1</color>2</i>", Get<TMPro.TextMeshProUGUI>("Rebind PrimaryAction Label").text);
        Assert.Equal("Left Shift", Get<TMPro.TextMeshProUGUI>("Rebind Sprint Label").text);

        // Two clicks before the key must still give a single rebind, and the J that completes it
        // must not count as a jump.
        Run("click Rebind Jump", "click Rebind Jump", "tap <Keyboard>/j");
        Assert.Equal("J", label.text);
        Assert.Single(log, "REBOUND KEY TO /Keyboard/j");
        Assert.Equal(0, jumps);

        // Escape while waiting for a key cancels only the rebind: the label keeps J and the menu
        // stays open with its lock.
        Run("click Rebind Jump", "tap <Keyboard>/escape");
        Assert.Equal("J", label.text);
        Assert.True(Find("Menu").activeSelf);
        Assert.Equal(1, Player.InteractionLockRequests);

        // Once the menu is closed, Space no longer jumps and J jumps once.
        Run("tap <Keyboard>/escape", "tap <Keyboard>/space", "tap <Keyboard>/j");
        Assert.Equal(1, jumps);
        Assert.Equal(0, Player.InteractionLockRequests);
    }

    [Fact]
    public void DieMainMenuAndQuitFromThePauseMenu()
    {
        // Die from the pause menu shows the death screen and moves Menu Move to 0 and Title to
        // -1200. The interaction lock count stays at 1, not 2.
        Run("tap <Keyboard>/escape", "frames 20", "click Die");
        Assert.True(Find("Death Screen").activeSelf);
        Assert.Equal(0, Get<RectTransform>("Menu Move").localPosition.x);
        Assert.Equal(-1200, Get<RectTransform>("Title").localPosition.x);
        Assert.Equal(1, Player.InteractionLockRequests);

        // Reloading scene 1 gives a live player before Main Menu is tried; log[^1] requires scene
        // 0 to be the latest load.
        Host.LoadScene(1);
        Run("tap <Keyboard>/escape", "click Main Menu", "frames 1");
        Assert.Equal("Loaded scene 0", log[^1]);

        Host.LoadScene(1);
        Run("tap <Keyboard>/escape", "click Quit", "frames 1");
        Assert.True(Host.quit);
    }

    [Fact]
    public void WalkingIntoThePortalLoadsItsScene()
    {
        // Two frames at the start must not trigger the portal, so the later load comes only from
        // the teleport to (0, 10, -8).
        Run("frames 2");
        Assert.DoesNotContain("Loaded scene 0", log);
        Run("tp 0 10 -8", "frames 1");
        Assert.Contains("Loaded scene 0", log);
    }
}
