/*
 * Walks the tutorial steps and the features they hold back. PlayAtStep seeds a save at a given
 * step with levels open and enters a level. AssertStep checks that the tutorial HUD shows the
 * localized text for a key. SavedStep reads the step back from the save controller, so the checks
 * cover both the screen and the save. Finishing the last step schedules a reminder for the next
 * daily reward.
 */
using System;
using Notifications;
using Xunit;
using PU = PowerUpManager.ePUType;

public class TutorialTests : GameTest
{
    const string c_hud = "HUD/m_tutorialHUD";

    static TutorialManager Tutorial { get { return Game.TutorialMGR; } }

    static int SavedStep { get { return SaveData.SaveDataController.GetTutorialState(); } }

    static void AssertStep(string key)
    {
        Assert.True(Shown(c_hud));
        Assert.Equal(Game.LocalMGR.GetLocalizedValue(key), TextAt(c_hud + "/m_text"));
    }

    /// <summary>
    /// A player at tutorial step nStep with the levels up to nLevel open, on that level.
    /// </summary>
    void PlayAtStep(int nStep, int nLevel, long nLastClaim = 0)
    {
        WritePlayer(nLevel, d =>
        {
            d.m_TutorialState = (byte)nStep;
            d.m_nDRLastTime = nLastClaim;
        });
        OpenMap();
        PlayLevel(nLevel);
    }

    static void SolveLevel2()
    {
        Tap("Duct32"); Tap("Duct42"); Tap("Duct28"); Tap("Duct38");
    }

    [Fact]
    public void NewPlayerMeetsTheRotateStepOnLevel0AndItEndsWithTheRoute()
    {
        OpenMap();
        PlayLevel(0);
        AssertStep("tutorialRotate");

        // Solving level 0 ends the rotate step: the HUD hides and step 1 is saved.
        SolveLevel0();

        Assert.False(Shown(c_hud));
        Assert.Equal(1, SavedStep);
    }

    [Fact]
    public void FinishingTheLastStepSchedulesTheReminderForTheNextDailyReward()
    {
        DateTime lastClaim = DateTime.Now.AddHours(-3);
        PlayAtStep(5, 3, lastClaim.ToBinary());
        AssertStep("tutorialToolbox");
        // No reminder is pending while the tutorial runs; finishing it schedules exactly one, a
        // day after the last claim, with the localized text.
        Assert.Empty(LocalNotifications.Pending);

        Click("HUD/m_toolboxButton");
        Click("HUD/m_puButtons1");

        Assert.True(Tutorial.IsFinished());
        ScheduledNotification reminder = Assert.Single(LocalNotifications.Pending);
        Assert.Equal(lastClaim.AddDays(1), reminder.Time);
        Assert.Equal(Game.LocalMGR.GetLocalizedValue("notificationText"), reminder.Text);
    }

    [Fact]
    public void AReminderDueAlreadyIsSetADayFromNow()
    {
        // A claim 30 hours ago is already past the one-day mark, so the reminder is set about a
        // day from startup instead.
        WritePlayer(0, d => d.m_nDRLastTime = DateTime.Now.AddHours(-30).ToBinary());
        Scenes.Start();

        ScheduledNotification reminder = Assert.Single(LocalNotifications.Pending);
        Assert.InRange(reminder.Time, DateTime.Now.AddHours(23), DateTime.Now.AddDays(1));
    }

    // ----- features stay off until their step -----

    [Fact]
    public void GemsAndTheDailyRewardComeOnlyWhenTheGemsStepEndsAtTheScore()
    {
        // At step 3 both the daily reward and gems are off; the win that reaches the score window
        // turns gems on and saves step 4.
        PlayAtStep(3, 2);
        Assert.False(Game.GameRules.ShouldShowDailyReward());
        Assert.False(Tutorial.AreGemsEnabled());
        AssertStep("tutorialGems");

        SolveLevel2();
        Wait(8f);

        Assert.True(Shown("HUD/m_scoreWindow/m_nextButton"));
        Assert.True(Tutorial.AreGemsEnabled());
        Assert.Equal(4, SavedStep);
    }

    [Fact]
    public void SavingsStepAppearsWhenTheRefineryOilStopsAndItsPourEnablesSavings()
    {
        PlayAtStep(1, 1);
        Assert.False(Shown(c_hud));

        Tap("Duct88"); Tap("Duct83"); Tap("Duct75"); Tap("Duct77");
        // Six seconds in, the savings step shows while savings are still off. Five seconds later
        // they are on, the HUD is gone and step 2 is saved.
        Wait(6f);
        AssertStep("tutorialSavings");
        Assert.False(Tutorial.AreSavingsEnabled());

        Wait(5f);
        Assert.True(Tutorial.AreSavingsEnabled());
        Assert.False(Shown(c_hud));
        Assert.Equal(2, SavedStep);
    }

    [Fact]
    public void TreasureStaysBuriedBeforeItsStep()
    {
        PlayAtStep(3, 3);
        long nGems = Game.GameRules.GetGemsNo();

        // At step 3 a tap on this duct neither shows the treasure nor changes the gem count.
        Tap("Duct90");
        Wait(2f);

        Assert.False(Shown("HUD/m_treasure"));
        Assert.Equal(nGems, Game.GameRules.GetGemsNo());
    }

    [Fact]
    public void PowerUpsAndTheToolboxStayShutBeforeTheirStep()
    {
        PlayAtStep(1, 1);

        // At step 1 the toolbox shows no power-up button, and starting the axe directly is
        // refused.
        Click("HUD/m_toolboxButton");

        Assert.False(Shown("HUD/m_puButtons0"));
        Assert.False(Game.PUManager.StartPU(PU.ePUAxe));
    }

    [Fact]
    public void TheAxeStepTakesOnlyTheAxeAndThenShowsTheGemsStep()
    {
        PlayAtStep(2, 2);
        AssertStep("tutorialAxe");

        Click("HUD/m_toolboxButton");
        // During the axe step, another power-up is ignored and its button stays. Only the axe
        // starts, and that moves the tutorial on to the gems step.
        Click("HUD/m_puButtons1");
        Assert.True(Shown("HUD/m_puButtons1"));
        Click("HUD/m_puButtons0");

        Assert.True(Game.PUManager.IsAxePUActive());
        AssertStep("tutorialGems");
    }

    // ----- replay and exit -----

    [Fact]
    public void ReplayShowsAStepThatWasNotDoneAgain()
    {
        PlayAtStep(2, 2);
        // Winning without using the axe leaves step 2 saved, so a replay shows the axe step again.
        SolveLevel2();
        Wait(8f);
        Assert.False(Shown(c_hud));

        Click("HUD/m_scoreWindow/m_replayButton");

        AssertStep("tutorialAxe");
        Assert.Equal(2, SavedStep);
    }

    [Fact]
    public void ExitDropsTheStepUntilTheLevelLoadsAgain()
    {
        PlayAtStep(2, 2);
        // Leaving the level withdraws the axe permission until the level is loaded again.
        Click("HUD/m_exitButton");
        Wait(1f);
        Assert.False(Tutorial.CanUsePU(PU.ePUAxe));

        PlayLevel(2);

        AssertStep("tutorialAxe");
    }
}
