/*
 * MenuTest gives the menu and map tests shared UI paths and helpers. Restart rebuilds the engine
 * and scenes as a relaunch would, ReadSave deserializes the save file the game last wrote, Output
 * captures console text, and WinLevel0 plays level 0 to its score window. MenuTests uses these to
 * check the home page, shop, sound switch, achievement reports, interstitial ads, progress across
 * restarts and save versions.
 */
using System;
using System.IO;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Helpers of the menu and map tests.</summary>
public abstract class MenuTest : GameTest
{
    protected const string c_menu = "Map/m_settings/m_menu/";
    protected const string c_shop = "Map/m_shopWindow/";
    protected const string c_gems = "Map/m_gems/m_gemsText";

    /// <summary>
    /// Reset drops the running game, and the scenes are registered again before Start opens them;
    /// the save file on disk is what carries state across, as ProgressSurvivesARestart checks.
    /// </summary>
    protected static void Restart()
    {
        EngineHost.Reset();
        Scenes.Register();
        Scenes.Start();
    }

    protected PlayerData ReadSave()
    {
#pragma warning disable SYSLIB0011
        using (FileStream file = File.OpenRead(Path.Combine(m_dataPath, "plumber3.para")))
            return (PlayerData)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(file);
#pragma warning restore SYSLIB0011
    }

    /// <summary>
    /// Console.Out is restored in finally, so a failing act does not leave later output going to
    /// this writer.
    /// </summary>
    protected static string Output(Action act)
    {
        TextWriter old = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { act(); } finally { Console.SetOut(old); }
        return output.ToString();
    }

    /// <summary>Level 0 at three stars, until the score window shows.</summary>
    protected static void WinLevel0()
    {
        PlayLevel(0);
        SolveLevel0();
        Wait(8);
    }
}

public class MenuTests : MenuTest
{
    [Fact]
    public void PlayOpensTheMap()
    {
        OpenMap();

        Assert.True(Shown(StopPath(0) + "/m_levelDisplay"));
        Assert.Equal("10", TextAt(c_gems));
        Assert.False(Shown("Map/m_dailyWindow"));
    }

    [Fact]
    public void NoAdsUnpaidChangesNothingAndRestoreSaysThePlatformHasNone()
    {
        Scenes.Start();
        Click("Home/m_noAdsButton");
        // With no paid purchase, the no-ads click plays the error sound and changes nothing,
        // interstitials stay loaded, and restore only prints that the platform is unsupported.
        string restore = Output(() => Click("Home/m_restoreButton"));

        Assert.Contains("m_error", Sounds());
        Assert.Contains("Not supported on this platform", restore);
        Assert.True(Shown("Home/m_noAdsButton"));
        Assert.False(ReadSave().m_bAdsDisabled);
        Assert.True(Appodeal.isLoaded(Appodeal.INTERSTITIAL));
    }

    [Fact]
    public void TheShopShowsThePacksAnUnpaidPackAddsNothingAndAPaidOneItsGems()
    {
        OpenMap();
        Click("Map/m_gems/m_button");
        Assert.Equal("600", TextAt(c_shop + "m_gemsTexts2"));
        Assert.Equal("19.99$", TextAt(c_shop + "m_priceTexts3"));
        Assert.True(Shown(c_shop + "m_bestOffers2"));

        // Unpaid, pack 1 plays the error sound and adds nothing. PayNextPurchase lets the next buy
        // through, so pack 2 adds its 600 to the 10 for 610, both shown and saved.
        Click(c_shop + "m_buyButtons1");
        Assert.Contains("m_error", Sounds());
        Assert.Equal("10", TextAt(c_gems));

        StandInStore.PayNextPurchase();
        Click(c_shop + "m_buyButtons2");
        Assert.Equal("610", TextAt(c_gems));
        Assert.Equal(610, ReadSave().m_nGemsAvailable);
    }

    [Fact]
    public void TheSoundSwitchIsSavedAndSilencesTheGame()
    {
        OpenMap();
        Click("Map/m_settings/m_button");
        Click(c_menu + "m_soundButton");
        Assert.Equal("Sound: Off", TextAt(c_menu + "m_soundText"));
        Assert.False(SoundManager.s_soundManager.m_musicSource.isPlaying);
        // Counting the played sounds before and after a click on a stop checks that effects are
        // silenced too, not only music.
        int nPlayed = Sounds().Length;
        Click(StopPath(1) + "/m_levelDisplay");
        Assert.Equal(nPlayed, Sounds().Length);

        Click(c_menu + "m_homeButton");
        // After the restart the music never played and the menu still reads Off, so the setting
        // came from the save.
        Restart();
        Assert.Empty(SoundManager.s_soundManager.m_musicSource.Played);
        Click("Home/m_playButton");
        Assert.Equal("Sound: Off", TextAt(c_menu + "m_soundText"));
    }

    [Fact]
    public void AnAchievementReachedInALevelIsSavedReportedAndListedFromTheMap()
    {
        // Progress 24 on achievement 20 becomes 25 with the win, and the report shows it at 100%;
        // the leaderboard line reads 3 after the three-star win.
        WritePlayer(0, data => data.m_achievementProgress[20] = 24);
        OpenMap();
        WinLevel0();
        Click(c_score + "m_nextButton");
        Click("Map/m_settings/m_button");
        string shown = Output(() =>
        {
            Click(c_menu + "m_ldrBButton");
            Click(c_menu + "m_achvButton");
        });

        Assert.Equal(25, ReadSave().m_achievementProgress[20]);
        Assert.Contains("[leaderboard] YOUR_LEADERBOARD_ID: 3", shown);
        Assert.Contains("[achievements] YOUR_ACHIEVEMENT_ID_20: 100%", shown);
    }

    [Fact]
    public void SavingsEarnedInLevelsCountForTheSavingsAchievementsAsSaved()
    {
        WritePlayer(1);
        OpenMap();
        PlayLevel(1);
        // Level 1 is won twice, the second time by replaying from the score window; both savings
        // achievements reach 110 in the save and are reported as 110 steps.
        for (int i = 0; i < 2; i++)
        {
            if (i > 0)
                Click(c_score + "m_replayButton");
            Tap("Duct88");
            Tap("Duct83");
            Tap("Duct75");
            Tap("Duct77");
            Wait(9);
        }

        PlayerData save = ReadSave();
        Assert.Equal(110, save.m_achievementProgress[4]);
        Assert.Equal(110, save.m_achievementProgress[9]);
        string reported = Output(Social.ShowAchievementsUI);
        Assert.Contains("YOUR_ACHIEVEMENT_ID_04: 110 steps", reported);
        Assert.Contains("YOUR_ACHIEVEMENT_ID_09: 110 steps", reported);
    }

    [Fact]
    public void AnInterstitialShowsOnEveryFourthCountedWinAndTheCountsGoOnAcrossARestart()
    {
        // The counter starts at 3. The first win shows no interstitial; the second, after a
        // restart, shows one along with the reward video button, so the count was kept across the
        // restart.
        WritePlayer(7, data => data.m_playIntestitalCounter = 3);
        OpenMap();
        WinLevel0();
        Assert.Equal(0, Appodeal.InterstitialsShown);
        Assert.False(Shown(c_score + "m_rewardVideo"));

        Click(c_score + "m_nextButton");
        Restart();
        Click("Home/m_playButton");
        WinLevel0();
        Assert.Equal(1, Appodeal.InterstitialsShown);
        Assert.True(Shown(c_score + "m_rewardVideo"));
    }

    [Theory]
    [InlineData(6, false)]
    [InlineData(7, true)]
    public void NoInterstitialBeforeLevel7IsUnlockedOrOnceNoAdsIsBought(int nLastUnlocked, bool bBuyNoAds)
    {
        // With level 6 as the last unlocked, no ad shows without no-ads. With level 7 and no-ads
        // bought, none shows either, and only that case saves the flag.
        WritePlayer(nLastUnlocked);
        Scenes.Start();
        if (bBuyNoAds)
        {
            StandInStore.PayNextPurchase();
            Click("Home/m_noAdsButton");
            Assert.False(Shown("Home/m_noAdsButton"));
        }
        Click("Home/m_playButton");
        WinLevel0();

        Assert.Equal(0, Appodeal.InterstitialsShown);
        Assert.Equal(bBuyNoAds, ReadSave().m_bAdsDisabled);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        OpenMap();
        WinLevel0();
        Click(c_score + "m_nextButton");
        Restart();
        Click("Home/m_playButton");

        Assert.True(Shown(StopPath(0) + "/m_starPlaque/m_stars2"));
        PlayLevel(1);
        Assert.Equal("2", TextAt("HUD/m_levelText"));
    }

    [Theory]
    [InlineData(7, "99", true)]
    [InlineData(9, "10", false)]
    public void OnlySavesOfVersion7Or8KeepTheirProgressAndGates(int nVersion, string gems, bool bGateOpen)
    {
        // A version-7 save keeps its 99 gems and its open gate. A version-9 save is replaced by a
        // new player's save, with 10 gems and a closed gate.
        WriteSave(data =>
        {
            data.m_nVersion = nVersion;
            data.m_nGemsAvailable = 99;
            data.m_gateStates[0] = true;
        });
        OpenMap();

        Assert.Equal(gems, TextAt(c_gems));
        Assert.Equal(bGateOpen, ReadSave().m_gateStates[0]);
    }

    [Fact]
    public void AnUnreadableSaveStartsFresh()
    {
        // A file that does not deserialize is replaced by a new player's save written as version
        // 8.
        File.WriteAllText(Path.Combine(m_dataPath, "plumber3.para"), "not a save");
        OpenMap();

        Assert.Equal("10", TextAt(c_gems));
        Assert.Equal(8, ReadSave().m_nVersion);
    }
}
