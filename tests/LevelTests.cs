/*
 * Drives one level per test through the shared GameTest helpers. Play writes a save with the
 * chosen level open, a tutorial state and savings, then opens the map and loads the level. Taps
 * and clicks advance simulated time, and the assertions read HUD texts, shown objects, recorded
 * sounds and the SaveData controller. Expected budgets are plain arithmetic on the costs in the
 * class summary, so changing a duct cost or a level file shifts many expected strings at once. A
 * few tests call the level editor, LevelData and the localization loader directly, and delete the
 * files they write in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// In-level jobs and their rules. Level 0: budget 140, goal 100; a first turn costs 25 in row 4
/// (Duct32-39), 50 underground (Duct40-47), a later one 5; an untouched Duct33 keeps the route
/// shut. Past the tutorial, digs stay above ground, clear of the treasure's chance coins.
/// </summary>
public class LevelTests : GameTest
{
    /// <summary>
    /// Countdown text of a hard level. Tests parse it as a number or compare it as a string to see
    /// whether the countdown moved.
    /// </summary>
    const string c_timer = "HUD/m_hardLevel/m_timer/m_timeText";

    static SaveData Saved { get { return SaveData.SaveDataController; } }
    static string Budget { get { return TextAt("HUD/m_budgetText"); } }

    /// <summary>
    /// nLevel is also the last unlocked level, so its stop is open on the map. Tutorial state 6 is
    /// past the tutorial, and nSavings seeds the savings that a budget shortfall can offer.
    /// </summary>
    void Play(int nLevel, int nTutorialState = 6, long nSavings = 0)
    {
        WritePlayer(nLevel, data =>
        {
            data.m_TutorialState = (byte)nTutorialState;
            data.m_nSavings = nSavings;
        });
        OpenMap();
        PlayLevel(nLevel);
    }

    static void TapAll(params string[] ducts)
    {
        foreach (string duct in ducts)
            Tap(duct);
    }

    /// <summary>Each tap before the previous turn has finished, as the example's tap does.</summary>
    static void TapTogether(params string[] ducts)
    {
        foreach (string duct in ducts)
        {
            // Waiting 0.1 s instead of Tap's 0.4 s means the next tap arrives while the previous
            // turn is still running.
            EngineHost.Tap(Find("Grid/" + duct));
            Wait(0.1f);
        }
    }

    static int Stars()
    {
        // Counts the active star objects m_star0 to m_star2, giving 0 to 3.
        return Enumerable.Range(0, 3).Count(i => Shown(c_score + "m_starsPlaque/m_star" + i));
    }

    static void AssertFailed()
    {
        // A failed level shows the score window without its next button.
        Assert.True(Shown("HUD/m_scoreWindow"));
        Assert.False(Shown(c_score + "m_nextButton"));
    }

    [Fact]
    public void SolvingLevel0ShowsThreeStarsAndNextMovesTheMarkerOn()
    {
        Play(0, 0);
        Assert.Equal("1", TextAt("HUD/m_levelText"));
        Assert.Equal("100", TextAt("HUD/m_goalText"));
        Tap("Duct33");
        // A first turn in row 4 costs 25, so 140 - 25 = 115, and the cost effect shows the 25
        // sprite.
        Assert.Equal("115", Budget);
        Assert.Equal("m_25Sprite", EngineHost.AllObjects().Select(go => go.GetComponent<DrillCostFX>())
            .First(fx => fx != null && fx.m_costImage.sprite != null).m_costImage.sprite.name);
        // Duct41 (underground, 50) and Duct36 (row 4, 25) close the route, leaving 140 - 25 - 50 -
        // 25 = 40. The budget still reads 40 after Duct37, so that last tap is not charged.
        TapAll("Duct41", "Duct36", "Duct37");
        Assert.Equal("40", Budget);
        // The oil enters the bend Duct41 from above and leaves right: its foam starts upright.
        FoamFX foam = null;
        // Polls every 1/30 s for up to 240 frames (8 s) until a foam effect owned by Duct41 is
        // active. If none appears, foam stays null and the angle check fails the test.
        for (int i = 0; i < 240 && foam == null; i++)
        {
            Wait(1f / 30);
            foam = EngineHost.AllObjects().Select(go => go.GetComponent<FoamFX>())
                .FirstOrDefault(fx => fx != null && fx.gameObject.activeSelf && fx.m_owner != null && fx.m_owner.name == "Duct41");
        }
        Assert.Equal(270, foam.transform.eulerAngles.z, 1);
        Wait(8);
        Assert.Contains("m_oil", Sounds());
        // Spent is 140 - 40 = 100, exactly the goal, which earns three stars.
        Assert.Equal("100", TextAt(c_score + "m_spentText"));
        Assert.Equal(3, Stars());
        Assert.Equal(3, Saved.GetStarsEarnedForLevel(0));
        Transform duct = Find("Grid/Duct37").transform;
        float fTurn = duct.eulerAngles.z;
        // Once the level is solved, a tap no longer turns a duct.
        Tap("Duct37");
        Assert.Equal(fTurn, duct.eulerAngles.z);
        Assert.True(Saved.IsLevelUnlocked(1));

        Click(c_score + "m_nextButton");
        Wait(0.5f);
        // The hat is sampled before and after a 2 s wait, so the check only needs it to have
        // moved.
        RectTransform hat = Find("Map/m_ductGrid/m_playerHat").GetComponent<RectTransform>();
        Vector2 from = hat.anchoredPosition;
        Wait(2);
        Assert.NotEqual(from, hat.anchoredPosition);
        Assert.Equal(1, Game.GameRules.GetCurrentLevelNo());
    }

    [Fact]
    public void WastefulTurnsGiveTwoThenOneStarAndReplayKeepsTheBest()
    {
        Play(0, 0);
        // Three turns of Duct36 cost 25 + 5 + 5, then Duct33 costs 25 and Duct41 costs 50. That is
        // 110 spent, 10 over the goal, for two stars.
        Tap("Duct36", 3);
        TapAll("Duct33", "Duct41");
        Wait(8);
        Assert.Equal("110", TextAt(c_score + "m_spentText"));
        Assert.Equal(2, Stars());

        Click(c_score + "m_replayButton");
        Assert.False(Shown("HUD/m_scoreWindow"));
        Assert.Equal("140", Budget);
        // Five turns of Duct36 cost 25 + 4 × 5 = 45, so 120 is spent for one star. The save keeps
        // the earlier best of two.
        Tap("Duct36", 5);
        TapAll("Duct33", "Duct41");
        Wait(8);
        Assert.Equal(1, Stars());
        Assert.Equal(2, Saved.GetStarsEarnedForLevel(0));
    }

    [Fact]
    public void WithoutBudgetTheFailVideoPays150OnceAGameThenTheLevelFails()
    {
        Play(0);
        // Five row-4 turns spend 125, leaving 15. The sixth turn needs 25, so it is refused with
        // the error sound and the video offer.
        TapAll("Duct34", "Duct35", "Duct36", "Duct37", "Duct38", "Duct39");
        Assert.Contains("m_error", Sounds());
        Assert.Equal("+150", TextAt("HUD/m_watchVideo/m_rewardVideoWin/m_rewardText"));
        // A tap made while the offer is up leaves the budget at 15.
        Tap("Duct34");
        Assert.Equal("15", Budget);
        Click("HUD/m_watchVideo/m_rewardVideoWin/m_watchButton");
        Assert.False(Shown("HUD/m_watchVideo"));
        // The video adds its 150: 15 + 150 = 165.
        Assert.Equal("165", Budget);

        // At 5 per later turn, 33 taps spend all 165 and the 34th is refused. No second video is
        // offered, so the level fails.
        Tap("Duct34", 34);
        Wait(1.5f);
        Assert.False(Shown("HUD/m_watchVideo"));
        AssertFailed();
        Assert.Contains("m_musicFail", SoundManager.s_soundManager.m_musicSource.Played);
    }

    void RunOutWithSavings()
    {
        // Duct45 and Duct46 cost 50 each, leaving 40. Duct41's 50 is then refused, and the 30
        // savings are offered.
        Play(0, 0, 30);
        TapAll("Duct45", "Duct46", "Duct41");
        Assert.Equal("30", TextAt("HUD/m_savingsOfferText"));
    }

    [Fact]
    public void SavingsYesFillsTheBudgetAndOnceSpentTheLevelFails()
    {
        RunOutWithSavings();
        Click("HUD/m_savingsYesButton");
        Assert.False(Shown("HUD/m_savingsOfferText"));
        Wait(1.5f);
        // The budget becomes 40 + 30 = 70. The refused turn was not applied, because Duct41 is
        // charged its 50 afterwards, leaving 20.
        Assert.Equal("70", Budget);
        Assert.Equal("0", TextAt("HUD/m_savingsText"));
        Assert.Equal(0, Saved.GetSavings());
        Tap("Duct41");
        Assert.Equal("20", Budget);
        // Duct42 is another underground dig at 50 against a budget of 20, with no savings left, so
        // the level fails.
        Tap("Duct42");
        Wait(1.5f);
        AssertFailed();
    }

    [Fact]
    public void SavingsNoFailsTheLevelAndKeepsTheSavings()
    {
        RunOutWithSavings();
        Click("HUD/m_savingsNoButton");
        Wait(1.5f);
        AssertFailed();
        // Refusing the offer leaves the 30 savings untouched.
        Assert.Equal(30, Saved.GetSavings());
    }

    [Fact]
    public void AFixedDuctNeverTurnsAndExitLeavesTheLevel()
    {
        Play(0, 0);
        Transform duct = Find("Grid/Duct32").transform;
        float fAngle = duct.eulerAngles.z;
        // Duct32 is fixed: a tap neither turns it nor costs anything.
        Tap("Duct32");
        Assert.Equal(fAngle, duct.eulerAngles.z);
        Assert.Equal("140", Budget);
        Click("HUD/m_exitButton");
        Wait(1);
        // Exit goes back to the map, where level 0's stop is shown.
        Assert.True(Shown(StopPath(0)));
    }

    [Fact]
    public void ABranchIntoSoilKeepsTheRouteOpen()
    {
        Play(0, 0);
        // Costs are 25, then 25 + 5 + 5, then 25 + 5, so 90 is spent and 50 is left. No oil rig
        // sound plays and no score window appears, yet the level stays playable, and Duct37 then
        // costs its first-turn 25.
        Tap("Duct36");
        Tap("Duct33", 3);
        Tap("Duct35", 2);
        Wait(8);
        Assert.DoesNotContain("m_oilRig", Sounds());
        Assert.False(Shown("HUD/m_scoreWindow"));
        Assert.Equal("50", Budget);
        Tap("Duct37");
        Assert.Equal("25", Budget);
    }

    [Fact]
    public void UndoTurnsBackEveryTurnAndRefundsIt()
    {
        Play(0);
        float fAngle = Find("Grid/Duct33").transform.eulerAngles.z;
        // Spends 25 + 5 + 25 + 25 = 80, leaving 60. Undo must refund all of it and turn Duct33
        // back to its starting angle.
        Tap("Duct33", 2);
        TapAll("Duct34", "Duct36");
        Assert.Equal("60", Budget);
        Click("HUD/m_toolboxButton");
        // m_puButtons2 is the undo power-up. The 3 s wait lets it finish before the budget and
        // angle are read.
        Click("HUD/m_puButtons2");
        Wait(3);
        Assert.Equal("140", Budget);
        Assert.Equal(fAngle, Find("Grid/Duct33").transform.eulerAngles.z, 2);
        Assert.Contains("m_puUndo", Sounds());
    }

    [Fact]
    public void TheAxeDigsForFreeForFiveSeconds()
    {
        Play(0);
        Click("HUD/m_toolboxButton");
        // m_puButtons0 starts the axe with a 5 s timer. Both digs during it leave the budget at
        // 140, and once the timer hides, Duct35 costs its usual 25.
        Click("HUD/m_puButtons0");
        Assert.Equal("5", TextAt("HUD/m_axeTimer/m_timeText"));
        TapAll("Duct33", "Duct34");
        Assert.Equal("140", Budget);
        Wait(5);
        Assert.False(Shown("HUD/m_axeTimer"));
        Tap("Duct35");
        Assert.Equal("115", Budget);
    }

    [Fact]
    public void TheBlueprintShowsTheSolutionThenCostsGemsInCooldownOrOpensTheShop()
    {
        Play(0);
        Click("HUD/m_toolboxButton");
        Click("HUD/m_puButtons1");
        // The first blueprint is free, and its solution text contains the entry "5,1: 180°".
        Assert.Contains("5,1: 180°", TextAt("HUD/m_bluePrint/m_solutionText"));
        Assert.Contains("m_puBluePrint", Sounds());
        Click("HUD/m_bluePrint/m_closeButton");

        Click("HUD/m_toolboxButton");
        // The second use shows a cost of 10 and leaves 0 gems, so the save started with 10. The
        // third use, with no gems, opens the shop instead of the blueprint.
        Assert.Equal("10", TextAt("HUD/m_puCostTexts1"));
        Click("HUD/m_puButtons1");
        Assert.True(Shown("HUD/m_bluePrint"));
        Assert.Equal("0", TextAt("HUD/m_gemsText"));
        Click("HUD/m_bluePrint/m_closeButton");

        Click("HUD/m_toolboxButton");
        Click("HUD/m_puButtons1");
        Assert.False(Shown("HUD/m_bluePrint"));
        Assert.True(Shown("HUD/m_shopWindow"));
    }

    [Fact]
    public void ARefineryLevelPoursTheUnspentBudgetIntoSavings()
    {
        // Level 1 is a refinery level. Any budget left when it is solved moves to savings, so the
        // budget reads 0 and savings read 55, both on the HUD and in the save.
        Play(1, 1);
        TapAll("Duct88", "Duct83", "Duct75", "Duct77");
        Wait(12);
        Assert.Equal("55", TextAt(c_score + "m_savingsEarnedText"));
        Assert.Equal("55", TextAt("HUD/m_savingsText"));
        Assert.Equal("0", Budget);
        Assert.Equal(55, Saved.GetSavings());
        Assert.Contains("m_refinery", Sounds());
        Assert.Contains("m_coins", SoundManager.s_soundManager.m_interruptSource.Played);
    }

    [Fact]
    public void AfterTwoWinsTheScoreVideoPays200Savings()
    {
        Play(0);
        // The first win offers no score video. The second offers 200 savings, which the watch
        // button pays at once.
        SolveLevel0();
        Wait(8);
        Assert.False(Shown(c_score + "m_rewardVideo"));
        Click(c_score + "m_replayButton");
        SolveLevel0();
        Wait(8);
        Assert.Equal("+200", TextAt(c_score + "m_rewardVideo/m_rewardVideoWin/m_rewardText"));
        Click(c_score + "m_rewardVideo/m_rewardVideoWin/m_watchButton");
        Assert.False(Shown(c_score + "m_rewardVideo"));
        Assert.Equal("200", TextAt("HUD/m_savingsText"));
        Assert.Equal(200, Saved.GetSavings());
    }

    [Fact]
    public void TheTutorialsTreasureStepFindsGemsAtTheFirstUndergroundDig()
    {
        // At tutorial state 4, the first underground dig in level 3 (Duct90) finds 3 to 5 gems.
        // These are added to the save's 10 gems, and the tutorial moves on to state 5.
        Play(3, 4);
        Tap("Duct90");
        string found = TextAt("HUD/m_treasure/m_amountText");
        Assert.Contains(found, new[] { "+3", "+4", "+5" });
        Assert.Equal("m_gemsSprite", Find("HUD/m_treasure/m_icon").GetComponent<Image>().sprite.name);
        Assert.Contains("m_treasure", Sounds());
        Wait(2);
        Assert.False(Shown("HUD/m_treasure"));
        Assert.Equal(10 + int.Parse(found), Saved.GetGemsAvailable());
        Assert.Equal(5, Saved.GetTutorialState());
    }

    [Fact]
    public void AHardLevelFailsWhenItsCountdownEnds()
    {
        // Level 6 is hard. Its countdown starts between 8 and 10, so 12 s is enough for it to
        // reach 0 and fail the level.
        Play(6);
        Assert.InRange(int.Parse(TextAt(c_timer)), 8, 10);
        Wait(12);
        Assert.Equal("0", TextAt(c_timer));
        AssertFailed();
        Assert.Contains("m_clock", Sounds());
        Assert.Contains("m_alarm", SoundManager.s_soundManager.m_interruptSource.Played);
    }

    [Fact]
    public void TheCountdownHoldsWhileSavingsAreOfferedAndGivesThemBackAtZero()
    {
        Play(6, 6, 40);
        // These six turns run the budget out while 40 savings can be offered. With the offer open,
        // 20 s pass without the countdown moving or the level ending.
        TapAll("Duct83", "Duct84", "Duct85", "Duct86", "Duct87", "Duct81");
        Assert.True(Shown("HUD/m_savingsWindow"));
        string left = TextAt(c_timer);
        Wait(20);
        Assert.Equal(left, TextAt(c_timer));
        Assert.False(Shown("HUD/m_scoreWindow"));
        Click("HUD/m_savingsYesButton");
        // Yes takes the savings out of the save. When the countdown reaches 0 and the level fails,
        // they are given back, so the save and the HUD show 40 again.
        Assert.Equal(0, Saved.GetSavings());
        Wait(10);
        AssertFailed();
        Assert.Equal(40, Saved.GetSavings());
        Assert.Equal("40", TextAt("HUD/m_savingsText"));
    }

    [Fact]
    public void TurnsTappedTogetherPastTheBudgetGiveOneOfferAndTheCountdownGoesOnAfterYes()
    {
        Play(6, 6, 40);
        // Three first turns, then five more of Duct85, use up much of the budget. The three
        // overlapping taps that follow overrun it, and they must raise a single savings window.
        TapAll("Duct85", "Duct86", "Duct87");
        Tap("Duct85", 5);
        TapTogether("Duct81", "Duct83", "Duct84");
        Wait(0.5f);
        Assert.True(Shown("HUD/m_savingsWindow"));
        string left = TextAt(c_timer);
        Click("HUD/m_savingsYesButton");
        Wait(1.5f);
        // After yes the countdown runs again, so its text has changed 1.5 s later.
        Assert.NotEqual(left, TextAt(c_timer));

        // The next overrun, with the savings already spent, brings the watch-video offer instead
        // of failing the level.
        TapTogether("Duct83", "Duct84", "Duct86");
        Wait(1.5f);
        Assert.True(Shown("HUD/m_watchVideo"));
        Assert.False(Shown("HUD/m_scoreWindow"));
    }

    [Theory]
    [InlineData("m_laterButton", true)]
    [InlineData("m_neverButton", false)]
    [InlineData("m_rateButton", false)]
    public void TheRateWindowAfterTheTenthLevel(string answer, bool bAsksAgain)
    {
        // Level 9 is the tenth level, and its win raises the rate window.
        Play(9);
        TapAll("Duct81", "Duct91", "Duct85", "Duct77");
        Wait(10);
        Assert.True(Shown(c_score + "m_rateWindow"));
        // Console output is captured around the click because the stub's OpenURL only prints
        // "[open url]" and the address. The old writer is restored even if the click fails.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Click(c_score + answer);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.False(Shown(c_score + "m_rateWindow"));
        // Later leaves the game unrated, so the window returns on the next win. Never and rate
        // both mark it rated, and only rate opens the address.
        Assert.Equal(!bAsksAgain, Saved.IsRated());
        Assert.Equal(answer == "m_rateButton", output.ToString().Contains("[open url]"));

        Click(c_score + "m_replayButton");
        TapAll("Duct81", "Duct91", "Duct85", "Duct77");
        Wait(10);
        Assert.Equal(bAsksAgain, Shown(c_score + "m_rateWindow"));
    }

    [Fact]
    public void TheThirdLevelOfASuitShiftsAllItsSceneryByOnePan()
    {
        // Level 4 is the third level of its suit. The shown sun and every front and back mountain
        // sit 8 units left of the file's positions, within three decimals.
        Play(4);
        LevelData shown = GameConfigurator.s_gameConfig.GetCurrentLevelData();
        LevelData file = LevelData.Load("Levels/level4");
        Assert.Equal(8, file.SunPos.x - shown.SunPos.x, 3);
        for (int i = 0; i < file.FrontMountains.Length; i++)
        {
            Assert.Equal(8, file.FrontMountains[i].x - shown.FrontMountains[i].x, 3);
            Assert.Equal(8, file.BackMountains[i].x - shown.BackMountains[i].x, 3);
        }
    }

    static int DuctsIn(int nSlot)
    {
        // A duct's ID divided by 48 gives its grid slot. Objects without a GameDuct give null,
        // which never equals the slot.
        return EngineHost.AllObjects().Count(go => go.activeInHierarchy && go.GetComponent<GameDuct>()?.GetID() / 48 == nSlot);
    }

    [Fact]
    public void TheEditorLoadsConsecutiveLevelsIntoTheGridSlots()
    {
        // Setting the level number and type before LoadLevelEditor loads that level and the
        // following ones into slots 0 to 2. m_minimumBudget is filled in order, with 0 for unused
        // entries.
        Play(0, 0);
        GameConfigurator config = GameConfigurator.s_gameConfig;
        config.m_nLevelNo = 5;
        config.m_eLevelType = GameConfigurator.eLevelType.eLevelTriple;
        config.LoadLevelEditor();
        Assert.Equal(new[] { 150, 100, 90, 0 }, config.m_minimumBudget);
        for (int i = 0; i < 3; i++)
            Assert.Equal(LevelData.Load("Levels/level" + (5 + i)).DuctElements.Length, DuctsIn(i));

        // A double from level 0 fills two budgets. Slot 1 holds level 1's ducts and slot 2 stays
        // empty.
        config.m_nLevelNo = 0;
        config.m_eLevelType = GameConfigurator.eLevelType.eLevelDouble;
        config.LoadLevelEditor();
        Assert.Equal(new[] { 100, 105, 0, 0 }, config.m_minimumBudget);
        Assert.Equal(LevelData.Load("Levels/level1").DuctElements.Length, DuctsIn(1));
        Assert.Equal(0, DuctsIn(2));
    }

    [Fact]
    public void LevelDataSaveWritesALevelThatLoadReadsBack()
    {
        LevelData level = LevelData.Load("Levels/level3");
        level.MinimumBudget = 77;
        string name = "saved" + Guid.NewGuid().ToString("N");
        // The file is written under the program's Resources/Levels folder, where the
        // Resources.Load stub looks. The GUID keeps the name clear of shipped levels, and the
        // finally block removes the file.
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Levels", name + ".xml");
        level.Save(path);
        try
        {
            // Resources.Load reads backslashes as '/', so this loads the file just written.
            LevelData read = LevelData.Load("Levels\\" + name);
            Assert.Equal(77, read.MinimumBudget);
            Assert.Equal(level.EndingDuctRow, read.EndingDuctRow);
            // Ducts are compared in order, as tuples of their fields.
            Assert.Equal(level.DuctElements.Select(d => (d.Row, d.Column, d.DuctType, d.Rotation, d.RotationFinal, d.FixedDuct)),
                         read.DuctElements.Select(d => (d.Row, d.Column, d.DuctType, d.Rotation, d.RotationFinal, d.FixedDuct)));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void SaveLocalizedTextWritesTheHeldStringsThatTheLoaderReadsBack()
    {
        Scenes.Start();
        LocalizationData shipped = LocalizationData.Load("plumberStrings");
        string name = "editorStrings" + Guid.NewGuid().ToString("N");
        // The manager's held strings are expected to match the shipped plumberStrings: saved under
        // a new name and loaded back, their count and each value must match.
        Game.LocalMGR.SaveLocalizedText(name);
        try
        {
            Game.LocalMGR.LoadLocalizedText(name);
            Assert.Equal(shipped.items.Length, LocalizationData.Load(name).items.Length);
            foreach (LocalizationItem item in shipped.items)
                Assert.Equal(item.value, Game.LocalMGR.GetLocalizedValue(item.key));
        }
        finally
        {
            // The file is deleted from Application.dataPath's Resources folder. This is the folder
            // Resources.Load reads only while DATA_PATH is unset.
            File.Delete(Path.Combine(Application.dataPath, "Resources", name + ".xml"));
        }
    }
}
