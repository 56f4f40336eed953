/*
 * Exercises the level map through its save, UI and clock. Each test seeds a player with
 * WritePlayer, opens the map, drives it with taps, clicks and simulated waits, then checks UI
 * text, sprites, sounds and the save read back from disk. The path constants name the gate in
 * Part3, the first timed level in Part1 and the savings counter.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : MenuTest
{
    const string c_gate = "Map/m_ductGrid/Part3/Gate/";
    const string c_timed = "Map/m_ductGrid/Part1/Timed0/";
    const string c_savings = "Map/m_savings/m_savingsText";

    /// <summary>
    /// Returns the sprite name of the Image at path; the gate tests expect m_greenSprite on an open
    /// gate's beacon.
    /// </summary>
    static string SpriteAt(string path)
    {
        return Find(path).GetComponent<Image>().sprite.name;
    }

    /// <summary>
    /// Taps these ducts in this order to solve the timed level, then waits 8 seconds so the score
    /// window is up before its reward text is read.
    /// </summary>
    static void WinTimedLevel()
    {
        Tap("Duct72");
        Tap("Duct90");
        Tap("Duct83");
        Wait(8);
    }

    [Fact]
    public void TheMapShowsItsStopsAndMarksAndOnlyAnUnlockedLevelLoads()
    {
        // Levels 0 and 1 are open and level 0 has two stars, which are the 2 counted against the
        // gate's 65.
        WritePlayer(1, data => data.m_nLevelStars[0].m_nEarnedStars = 2);
        OpenMap();

        // Where(d => d) uses Unity's bool conversion to drop objects without an MMLevelDuct; the
        // last of the 300 stops reads 300, so the labels are one-based.
        MMLevelDuct[] stops = EngineHost.AllObjects().Select(go => go.GetComponent<MMLevelDuct>()).Where(d => d).ToArray();
        Assert.Equal(300, stops.Length);
        Assert.Equal("300", stops.Last().m_LevelNo.text);
        Assert.Equal("2/65", TextAt(c_gate + "m_gatingNo"));
        // Two stars show m_stars1 but not m_stars2; the three-star win in ProgressSurvivesARestart
        // shows m_stars2.
        Assert.True(Shown(StopPath(0) + "/m_starPlaque/m_stars1"));
        Assert.False(Shown(StopPath(0) + "/m_starPlaque/m_stars2"));
        Assert.True(Shown(StopPath(1) + "/m_budget"));
        Assert.True(Shown(StopPath(6) + "/m_starPlaque/m_hardImg"));

        // Stop 2 is past the last unlocked level, so a click only plays the error sound and loads
        // no Grid.
        Click(StopPath(2) + "/m_levelDisplay");
        Wait(1);
        Assert.Contains("m_error", Sounds());
        Assert.Null(EngineHost.Find("Grid"));
        PlayLevel(1);
        Assert.Equal("2", TextAt("HUD/m_levelText"));
    }

    [Fact]
    public void TheMarkerSlidesToTheNewlyUnlockedLevelAfterAWin()
    {
        OpenMap();
        WinLevel0();
        Click(c_score + "m_nextButton");

        RectTransform hat = Find("Map/m_ductGrid/m_playerHat").GetComponent<RectTransform>();
        float x0 = Find(StopPath(0)).GetComponent<RectTransform>().anchoredPosition.x;
        float x1 = Find(StopPath(1)).GetComponent<RectTransform>().anchoredPosition.x;
        // Right after Next the hat is still on stop 0. At 0.7 s it must be strictly between the
        // two stops, with a one-unit margin, and by 1.2 s it must be on stop 1.
        Assert.Equal(x0, hat.anchoredPosition.x);
        Wait(0.7f);
        Assert.InRange(hat.anchoredPosition.x, x0 + 1, x1 - 1);
        Wait(0.5f);
        Assert.Equal(x1, hat.anchoredPosition.x);
    }

    [Fact]
    public void DraggingScrollsTheMapWithInertiaAndMovesTheBackground()
    {
        OpenMap();
        RectTransform grid = Find("Map/m_ductGrid").GetComponent<RectTransform>();
        Transform far = Find("Map/m_environmentMgr/Far1").transform;
        Transform front = Find("Map/m_environmentMgr/Front1").transform;
        float fFar = far.position.x, fFront = front.position.x;

        // Nine moves of 50 pixels, one per 30 fps frame, drag from x 540 to 140, so the grid
        // follows 1:1 to -400 within one decimal.
        EngineHost.MouseDown(new Vector2(540, 960));
        for (int i = 0; i <= 8; i++)
        {
            EngineHost.MouseMove(new Vector2(540 - 50 * i, 960));
            EngineHost.Step(1f / 30f);
        }
        Assert.Equal(-400, grid.anchoredPosition.x, 1);
        EngineHost.MouseUp();
        Wait(1);

        // Once released, the grid must keep sliding past -500, and the front layer must move four
        // times as far as the far layer.
        Assert.True(grid.anchoredPosition.x < -500, "no inertia");
        Assert.True(far.position.x < fFar);
        Assert.Equal(4, (front.position.x - fFront) / (far.position.x - fFar), 2);
    }

    [Fact]
    public void AGateOpensWhenTheStarsUpToItReachItsNumber()
    {
        // Levels 1 to 21 at three stars make 63. A three-star win on level 0 adds 3 for 66, which
        // passes 65, opens gate 0 and unlocks level 25.
        WritePlayer(24, data =>
        {
            for (int i = 1; i <= 21; i++)
                data.m_nLevelStars[i].m_nEarnedStars = 3;
        });
        OpenMap();
        Assert.Equal("63/65", TextAt(c_gate + "m_gatingNo"));
        Assert.False(Shown(c_gate + "m_buyGate"));

        WinLevel0();
        Click(c_score + "m_nextButton");
        Assert.Equal("66/65", TextAt(c_gate + "m_gatingNo"));
        Assert.Equal("m_greenSprite", SpriteAt(c_gate + "m_beacon"));
        Assert.True(ReadSave().m_gateStates[0]);
        Assert.Equal(25, ReadSave().m_nLastLevelUnlocked);
    }

    [Fact]
    public void AReplayInAnOpenBlockOpensNoLevelPastAClosedGate()
    {
        // Gate 0 is open but 49 is the last unlocked level, so replaying level 0 must unlock
        // nothing further.
        WritePlayer(49, data => data.m_gateStates[0] = true);
        OpenMap();
        WinLevel0();
        Assert.Equal(49, ReadSave().m_nLastLevelUnlocked);
        Assert.False(ReadSave().m_nLevelStars[50].m_bIsUnlocked);
    }

    [Fact]
    public void AGateIsBoughtWithSavingsOnceItsLastLevelHasAStar()
    {
        WritePlayer(24, data =>
        {
            data.m_nLevelStars[24].m_nEarnedStars = 1;
            data.m_nSavings = 350;
        });
        OpenMap();
        // Taking the 300 price from 350 savings leaves 50, and the purchase also opens the gate
        // and unlocks level 25.
        Assert.Equal("300", TextAt(c_gate + "m_buyGate/m_buyGateTxt"));
        Click(c_gate + "m_buyGate/m_buyGate");
        Wait(1);

        Assert.Equal("50", TextAt(c_savings));
        Assert.Contains("m_coins", SoundManager.s_soundManager.m_interruptSource.Played);
        Assert.Equal("m_greenSprite", SpriteAt(c_gate + "m_beacon"));
        Assert.Equal("m_eLVLDisplayEnabled", SpriteAt("Map/m_ductGrid/Part0(Clone)/Level0/m_levelDisplay"));
        Assert.Equal(25, ReadSave().m_nLastLevelUnlocked);
    }

    [Fact]
    public void TheDailyRewardIsGrantedOnceADay()
    {
        // A claim time of 0 makes the reward due; the 30 gems are a new player's 10 plus the first
        // day's 20.
        WritePlayer(0, data => data.m_nDRLastTime = 0);
        OpenMap();
        Assert.Equal("Daily Bonus", TextAt("Map/m_dailyWindow/m_dailyTitle"));
        Assert.Equal("Day 1", TextAt("Map/m_dailyWindow/m_dailyRect/Day/m_dayText"));
        Assert.Equal("30", TextAt(c_gems));
        Wait(1);
        Assert.Contains("m_stamp", Sounds());
        Click("Map/m_dailyWindow/m_closeButton");
        Assert.False(Shown("Map/m_dailyWindow"));

        Restart();
        Click("Home/m_playButton");
        Assert.False(Shown("Map/m_dailyWindow"));
        Assert.Equal("30", TextAt(c_gems));
    }

    [Theory]
    [InlineData(1.5, "50", 3)]   // the third day: 20 gems and 50 coins
    [InlineData(2.5, "0", 1)]    // the first day again: 20 gems
    public void TheDailyStreakGoesOnWithinTwoDaysAndRestartsAfter(double fDaysAgo, string savings, int nNextDay)
    {
        WritePlayer(0, data =>
        {
            data.m_nDRCurrentDay = 2;
            // A gap of 1.5 days since the last claim continues the day-2 streak; 2.5 days resets
            // it.
            data.m_nDRLastTime = DateTime.Now.AddDays(-fDaysAgo).ToBinary();
        });
        OpenMap();
        Wait(1);

        Assert.Equal("30", TextAt(c_gems));
        Assert.Equal(savings, TextAt(c_savings));
        Assert.Equal(nNextDay, ReadSave().m_nDRCurrentDay);
    }

    [Fact]
    public void ATimedLevelOpensForTwoHoursWithTheMinimumBudgetAndAWinPaysGems()
    {
        WritePlayer(7);
        OpenMap();
        // With level 7 unlocked the first timed level's two-hour timer is already running and
        // reads 01:59; the timed level in Part3 is not shown.
        Assert.StartsWith("01:59:", TextAt(c_timed + "m_timer"));
        Assert.False(Shown("Map/m_ductGrid/Part3/Timed1/m_timerElement"));

        Click(c_timed + "m_levelEnter");
        Wait(2);
        Assert.Equal("90", TextAt("HUD/m_budgetText"));
        WinTimedLevel();
        // The win's 10 gems on top of the starting 10 give the 20 saved.
        Assert.Equal("10", TextAt(c_score + "m_gemsRewardText"));
        Assert.Equal(20, ReadSave().m_nGemsAvailable);
    }

    [Fact]
    public void AFailedTimedLevelReplayedAndWonPaysItsGemsAndLeavesTheMap()
    {
        WritePlayer(7, data => data.m_nSavings = 5);
        OpenMap();
        Click(c_timed + "m_levelEnter");
        Wait(2);
        // Taps until the savings window opens, at most 30 times, so a window that never shows
        // cannot hang the test.
        for (int i = 0; i < 30 && !Shown("HUD/m_savingsWindow"); i++)
            Tap("Duct72");
        // Declining savings loses the level. The replayed win still pays 10 gems, and the map then
        // no longer shows the timed level.
        Click("HUD/m_savingsNoButton");
        Wait(1.5f);
        Click(c_score + "m_replayButton");
        WinTimedLevel();

        Assert.Equal("10", TextAt(c_score + "m_gemsRewardText"));
        Click(c_score + "m_mapButton");
        Assert.False(Shown(c_timed + "m_timerElement"));
    }

    [Fact]
    public void ATimedLevelIsGoneTwoHoursAfterItAppeared()
    {
        WritePlayer(8, data =>
        {
            data.m_timedLevelsLocked[0].m_bIsActive = true;
            data.m_timedLevelsLocked[0].m_timedLvlTime = DateTime.Now.AddHours(-2.1).ToBinary();
        });
        OpenMap();

        Assert.False(Shown(c_timed + "m_timerElement"));
    }
}
