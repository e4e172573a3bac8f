using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void StartBringsUpTheMainMenuUnpaidWithMusicFadingIn()
    {
        StartMainMenu();
        AudioSource music = Find<AudioSource>("MainMenu/MusicSource");
        float before = music.volume;
        Engine.Run(0.5f);

        Assert.NotNull(Find<Settings>("Settings"));
        Assert.True(Find("MainMenu/Canvas/StartMenu").activeSelf);
        foreach (string panel in new[] { "SavegameMenu", "SelectMenu", "VRMenu", "SettingsMenu", "VRGamepad", "Loading" })
        {
            Assert.False(Find("MainMenu/Canvas/" + panel).activeSelf);
        }
        Assert.False(Find("MainMenu/Canvas/StartMenu/UltimateText").activeSelf);
        Assert.True(Find("MainMenu/Canvas/StartMenu/Buttons/Ultimate").activeSelf);
        Assert.True(Find("MainMenu/Canvas/StartMenu/Buttons/DisableAds").activeSelf);
        Assert.True(music.volume > before);
        NoErrors();
    }
}
