/*
 * Starts the game on an empty data folder and checks that the save is created, localized strings
 * load with a missing key returned as itself, the home page shows and the music plays.
 */
using System.IO;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartCreatesTheSaveLoadsStringsAndShowsTheHomePage()
    {
        Scenes.Start();

        Assert.True(File.Exists(Path.Combine(m_dataPath, "plumber3.para")));
        Assert.Equal("Day ", Game.LocalMGR.GetLocalizedValue("day"));
        Assert.Equal("noSuchKey", Game.LocalMGR.GetLocalizedValue("noSuchKey"));
        Assert.True(Shown("Home/m_playButton"));
        Assert.True(Game.IsInitialized());
        Assert.Contains("m_music", SoundManager.s_soundManager.m_musicSource.Played);
    }
}
