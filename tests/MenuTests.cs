using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
    public MainMenuTests() : base(0) { }

    [Fact]
    public void PagesSlidePlayLoadsTheGameAndQuitQuits()
    {
        Run("click Options", "frames 40");
        Assert.Equal(-1920, Get<RectTransform>("Pages").localPosition.x, 0);
        Run("click Back", "frames 40");
        Assert.Equal(0, Get<RectTransform>("Pages").localPosition.x, 0);

        Run("click Play", "frames 1");
        Assert.Contains("Loaded scene 1", log);
        Assert.NotNull(FloatingWorldOrigin.playerInteracts[0]);

        Host.LoadScene(0);
        Run("click Quit", "frames 1");
        Assert.True(Host.quit);
    }
}
