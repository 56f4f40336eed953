/*
 * Keeps the player's economy and level scoring: savings and gems mirrored into SaveData, the
 * per-level budget changed by pipe rotations, star ratings, the daily-reward cycle and Play Games
 * sign-in. GameManager drives it: Initialize once, then OnGameStarted when a level loads, which
 * subscribes to GameDuct rotation events. OnGameEnded or OnGameEndedWin ends a level and
 * unsubscribes. Changes to budget, savings and gems are pushed to registered delegates, and
 * OnExitGame resets those lists between scenes.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// Amounts granted for one daily-reward day; the constructor takes coins before gems.
/// </summary>
public struct DailyReward {
  public int m_nGems;
  public int m_nCoins;

  public DailyReward(int nCoins, int nGems) {
    m_nCoins = nCoins;
    m_nGems = nGems;
  }
}

public class GameRules : MonoBehaviour {

  /// <summary>
  /// Indexed by the reward day in OnRewardOpened; once day 7 is passed, entries 7 to 9 repeat as a
  /// cycle.
  /// </summary>
  public static readonly DailyReward[] s_dailyRewards = {
    new DailyReward(0,20),
    new DailyReward(0,25),
    new DailyReward(50,20),
    new DailyReward(0,35),
    new DailyReward(100,20),
    new DailyReward(0,45),
    new DailyReward(100,40),
    new DailyReward(0,65),
    new DailyReward(0,65),
    new DailyReward(100,45)
  };

  int m_nGoalBudget;
  /// <summary>
  /// Level budget left. It goes negative when a rotation costs more than remains, which triggers
  /// OnAllMoneySpent.
  /// </summary>
  long m_nAvailableBudget;
  long m_nSavings;
  /// <summary>
  /// Stays -1 until a refinery win sets it to the leftover budget.
  /// </summary>
  long m_nSavingsEarned;
  long m_nGems;
  int m_currentLevelNo;
  long m_nSpentBudget;
  byte m_nEarnedStars;

  int m_nLastPlayedLevel;

  bool m_bPlayerAdvanced;

  bool m_bIsAuthenticated;
  /// <summary>
  /// Savings moved into the budget by OnSpendSavings in this level. It also marks the level as
  /// refinery and is what OnRecuperateSavings gives back.
  /// </summary>
  long m_nSpentSavings;
  int m_nGemsReceived;
  int m_nCurrentDay;

  bool m_bHasDailyReward;
  bool m_bIsDoubleReward;

  public void Initialize() {
    m_bIsDoubleReward = false;
    m_currentLevelNo = SaveData.SaveDataController.GetLastPlayedLevel();
    m_nSavings = SaveData.SaveDataController.GetSavings();
    m_nGems = SaveData.SaveDataController.GetGemsAvailable();
    // Daily rewards are checked only once the tutorial enables gems. Example: a last reward 1.5
    // days ago keeps the day and grants a reward; 2.5 days ago resets the day to 0 first and then
    // grants one; under a day grants nothing.
    if (GameManager.s_gameManager.TutorialMGR.AreGemsEnabled()) {
      m_nCurrentDay = SaveData.SaveDataController.GetDRCurrentDay();
      long timeBinary = SaveData.SaveDataController.GetDRLastTime();
      var currentTime = System.DateTime.Now;
      var timeSpan = currentTime.Subtract(System.DateTime.FromBinary(timeBinary));
      if (timeSpan.TotalDays > 2) {
        m_nCurrentDay = 0;
        SaveData.SaveDataController.OnDRReset();
        m_bHasDailyReward = true;
      } else if (timeSpan.TotalDays >=1)
        m_bHasDailyReward = true;
    }
    
    // Play Games is set up with a default configuration and activated before sign-in. The sign-in
    // result arrives later in a callback, so m_bIsAuthenticated stays false until then.
    PlayGamesClientConfiguration config = new
            PlayGamesClientConfiguration.Builder().Build();
    PlayGamesPlatform.InitializeInstance(config);
    PlayGamesPlatform.Activate();
    SignInToPlayGamesServices();

  }

  /// <summary>
  /// The Register methods add with +=, so listeners build up until OnExitGame resets them.
  /// </summary>
  public void RegisterSavingsModified(OnSavingsModified del) {
    m_onSavingsModifiedDel += del;
  }

  public void RegisterBudgetModified(OnBudgetModified del) {
    m_onBudgetModifiedDel += del;
  }

  public void RegisterGemsModified(OnGemsModified del) {
    m_onGemsModifiedDel += del;
  }

  public void RegisterOnLevelUnlocked(OnLevelUnlocked del) {
    m_onLevelUnlocked += del;
  }

  /// <summary>
  /// Gems are taken only when enough are held; otherwise nothing changes and false is returned.
  /// </summary>
  public bool SpendGems(int nNo) {
    if (m_nGems >= nNo) {
      AddGems(-nNo);
      return true;
    }

    return false;
  }

  public void OnRewardOpened() {
    if (m_bHasDailyReward) {
      m_bHasDailyReward = false;
      // Days past 7 cycle through indices 7, 8 and 9: day 8 gives 8, day 9 gives 9 and day 10
      // gives 7 again.
      int nDay = m_nCurrentDay > 7 ? 7 + ((m_nCurrentDay - 7) % 3) : m_nCurrentDay;
      DailyReward reward = s_dailyRewards[nDay];
      Debug.Log("AddGEMS " + reward.m_nGems + " ADDSavings " + reward.m_nCoins);

      // SetDDReward doubles a single claim, because the flag is cleared after use.
      if (m_bIsDoubleReward) {
        Debug.Log("Reward is double!!!");
        AddGems(reward.m_nGems * 2);
        AddSavings(reward.m_nCoins * 2);
      } else {
        AddGems(reward.m_nGems);
        AddSavings(reward.m_nCoins);
      }

      m_bIsDoubleReward = false;
      SaveData.SaveDataController.OnDRReceived();
    }
  }

  public void SetDDReward() {
    m_bIsDoubleReward = true;
  }

  public bool ShouldShowDailyReward() {
    return m_bHasDailyReward;
  }

  public int GetCurrentDayReward() {
    return m_nCurrentDay;
  }

  public void OnGameStarted() {
    Random.InitState(System.Environment.TickCount);

    m_nSavingsEarned = -1;
    m_bPlayerAdvanced = false;
    m_nLastPlayedLevel = m_currentLevelNo;
    // Added here and removed in OnGameEnded; OnReplay calls OnGameEnded and then this method, so
    // the handlers are not added twice.
    GameDuct.RegisterRotationFinishedDel(OnPipeRotationFinished);
    GameDuct.RegisterInitalRotFinishedDel(OnPipeRotationToInitialFinished);
    m_nGoalBudget = GameConfigurator.s_gameConfig.GetGoalBudget();
    m_nAvailableBudget = GameConfigurator.s_gameConfig.GetAvailableBudget();
    m_nSpentBudget = 0;
    m_nEarnedStars = 0;
    m_nGemsReceived = 0;
  }

  public void AddTimedLevelReward(int nGems) {
    m_nGemsReceived = nGems;
    AddGems(nGems);
  }

  public void OnRecuperateSavings() {
    // Zero passes the check, so the savings delegate fires even when nothing was spent.
    if (m_nSpentSavings >= 0) {
      AddSavings(m_nSpentSavings);
    }
  }

  public void OnReplay() {
    // Spent savings are zeroed first, so OnRecuperateSavings has to run before this.
    m_nSpentSavings = 0;
    OnGameEnded();
    OnGameStarted();
  }

  /// <summary>
  /// Drops every screen's listener; only the achievements' savings listener stays. Screens loaded
  /// afterwards must register again, since the budget paths call their delegates without a null
  /// check.
  /// </summary>
  public void OnExitGame() {
    m_nSpentSavings = 0;

    m_onBudgetModifiedDel = null;
    m_onGemsModifiedDel = null;
    // The achievements follow the savings on every screen, so their listener stays.
    m_onSavingsModifiedDel = GameManager.s_gameManager.AchievementMGR.OnSavingsModified;
    m_onLevelUnlocked = null;
  }

  public void OnGameEnded() {
    GameDuct.UnRegisterRotationFinishedDel(OnPipeRotationFinished);
    GameDuct.UnRegisterInitalRotFinishedDel(OnPipeRotationToInitialFinished);
  }

  public bool OnRouteCompletedTimedLevel() {
    m_nEarnedStars = 0;
    // Timed levels score all or nothing: three stars when the budget is not negative, otherwise
    // zero stars and a failure.
    if (GetRemainingBudget() >= 0) {
      m_nEarnedStars = 3;
    }

    return m_nEarnedStars == 3;
  }

  public void OnGameEndedWin() {

    OnGameEnded();

    // Stars come from spending against the goal. With goal 100, spending 104 gives 1.04 and three
    // stars, 110 gives two, and 120 gives one.
    float fSpent = GetSpentMoney();
    float fRatio = fSpent / GameConfigurator.s_gameConfig.GetGoalBudget();
    if (fRatio <= 1.05f) {
      m_nEarnedStars = 3;
    } else if (fRatio <= 1.15f) {
      m_nEarnedStars = 2;
    } else
      m_nEarnedStars = 1;

    // On refinery levels the leftover budget is banked as savings.
    if (IsRefinaryLevel()) {
      m_nSavingsEarned = m_nAvailableBudget;
      AddSavings(m_nAvailableBudget);
    }

    // The stored stars for this level are read before SetStarsForCurrentLevel writes the new
    // result.
    GameManager.s_gameManager.AchievementMGR.OnGameEnded(m_nEarnedStars,
                                                          SaveData.SaveDataController.GetStarsEarnedForLevel(m_currentLevelNo),
                                                          (int)m_nSavingsEarned);
    SaveData.SaveDataController.SetStarsForCurrentLevel(m_nEarnedStars);
  }

  public void AddSavings(long savings) {
    m_nSavings += savings;
    SaveData.SaveDataController.AddToSavings(savings);
    // Listeners get the new total and the change cast to int.
    m_onSavingsModifiedDel(m_nSavings, (int)savings);
  }

  /// <summary>
  /// A pipe turned back to its initial rotation refunds its cost.
  /// </summary>
  void OnPipeRotationToInitialFinished(int nCost) {
    m_nSpentBudget -= nCost;
    m_nAvailableBudget += nCost;
    m_onBudgetModifiedDel(m_nAvailableBudget);
  }

  public void AddSilverCoins(int nCoins) {
    m_nAvailableBudget += nCoins;
    m_onBudgetModifiedDel(m_nAvailableBudget);
  }

  public void AddGems(int nGems) {
    m_nGems += nGems;
    SaveData.SaveDataController.AddGems(nGems);
    if (m_onGemsModifiedDel != null)
      m_onGemsModifiedDel(m_nGems);
  }

  void OnPipeRotationFinished(GameDuct duct) {
    int nCost = duct.GetCost();
    m_nSpentBudget += nCost;
    m_nAvailableBudget -= nCost;
    // OnAllMoneySpent runs before listeners hear of the new budget.
    if (m_nAvailableBudget < 0) {
      GameManager.s_gameManager.OnAllMoneySpent();
    }

    m_onBudgetModifiedDel(m_nAvailableBudget);
  }

  /// <summary>
  /// All savings move into the budget: with 300 saved and a budget of -20, the budget becomes 280
  /// and savings 0. m_nSavings is zeroed only after the delegates, which use it for their amounts.
  /// </summary>
  public void OnSpendSavings() {
    m_nSpentSavings = m_nSavings;
    m_nAvailableBudget += m_nSavings;
    SaveData.SaveDataController.AddToSavings(-m_nSavings);
    m_onSavingsModifiedDel(0, -(int)m_nSavings);
    m_onBudgetModifiedDel(m_nAvailableBudget);

    m_nSavings = 0;
  }

  public void SpendFromSavings(long nSavings) {
    m_nSavings -= nSavings;
    SaveData.SaveDataController.AddToSavings(-nSavings);
    m_onSavingsModifiedDel(m_nSavings, -(int)nSavings);
  }

  public bool CanRotateForCost(int nCost) {

    return m_nAvailableBudget >= nCost;
  }

  public long GetSpentMoney() { return m_nSpentBudget; }
  public long GetRemainingBudget() { return m_nAvailableBudget; }
  public int GetAvailableBudget() { return GameConfigurator.s_gameConfig.GetAvailableBudget(); }
  public int GetGoalBudget() { return m_nGoalBudget; }
  public int GetStarsEarned() { return m_nEarnedStars; }
  public long GetSavings() { return m_nSavings; }
  public long GetSavingsEarned() { return m_nSavingsEarned; }
  public long GetGemsNo() { return m_nGems; }
  public int GetCurrentLevelNo() { return m_currentLevelNo; }
  public string GetDisplayCurrentLevelNo() {
    if (GameManager.s_gameManager.TimedMGR.IsInTimedLevel())
      return "--";

    // Levels are stored from 0 and shown from 1; timed levels show no number.
    return (m_currentLevelNo + 1) + "";
  }
  public void GoToLevel(int nLevel) {
    m_currentLevelNo = nLevel;
    SaveData.SaveDataController.SetLastPlayedLevel(m_currentLevelNo);
  }

  public void OnGoToNextLevel() {
    // Advances only when the next level is already unlocked; otherwise the same level stays and
    // the map does not move the player.
    m_bPlayerAdvanced = SaveData.SaveDataController.GetLastLevelUnlocked() >= (m_currentLevelNo + 1);
    GoToLevel(m_bPlayerAdvanced ? m_currentLevelNo + 1 : m_currentLevelNo);
  }

  public bool DoesPlayerAdvance() {
    return m_bPlayerAdvanced;
  }

  public void OnDontRate(bool bRate) {
    SaveData.SaveDataController.SetRated(bRate);
  }

  public void OnRateGame() {
    Application.OpenURL("https://play.google.com/store/apps/details?id=com.Telnodex.Plumber3&hl=en");
    SaveData.SaveDataController.SetRated(true);
  }

  public void OnRateLater() {

  }

  public bool ShouldShowRateWindow() {
    bool bRated = SaveData.SaveDataController.IsRated();
    // Offered on displayed levels 10, 20, 30 and so on, until the player has rated.
    return !bRated && (m_currentLevelNo + 1) % 10 == 0;
  }

  public bool IsRefinaryLevel() {
    // Spending savings makes any level count as refinery, so its leftover budget is banked on a
    // win.
    return SaveData.SaveDataController.IsBudgetLevel(m_currentLevelNo) || (m_nSpentSavings > 0);
  }

  public int GetGemsReward() {
    return m_nGemsReceived;
  }

  public bool IsHardLevel() {
    return SaveData.SaveDataController.IsHardLevel(m_currentLevelNo);
  }

  public float GetHardLevelTime() {
    return SaveData.SaveDataController.GetHardLevelTimer(m_currentLevelNo);
  }

  public void BuyGate(int nGateID) {
    // Spends the gate price from savings; CanBuyGate is the method that compares savings with that
    // price.
    int nPrice = SaveData.SaveDataController.GetGatePrice(nGateID);
    SpendFromSavings(nPrice);

    int nLevelUnlocked = SaveData.SaveDataController.BuyGate(nGateID);
    if (m_onLevelUnlocked != null) {
      m_onLevelUnlocked(nLevelUnlocked);
    }
  }

  public bool CanBuyGate(int nGateID) {
    int nPrice = SaveData.SaveDataController.GetGatePrice(nGateID);
    if (m_nSavings >= nPrice) {
        return true;
    }

    return false;
  }

  private void SignInToPlayGamesServices() {
    Social.localUser.Authenticate((bool success) => {
      m_bIsAuthenticated = success;
      Debug.Log("Authenticate result " + success);
    });
  }

  public void ReportLeaderBoardScore(long nScore) {
    // While not signed in, this and the other report calls return without doing anything; the
    // success results of reports are not used.
    if (!m_bIsAuthenticated)
      return;

    Social.ReportScore(nScore, "YOUR_LEADERBOARD_ID", (bool success) => {
    });
  }

  public void IncrementAchievement(string ach, int nProgress) {
    if (!m_bIsAuthenticated)
      return;

    PlayGamesPlatform.Instance.IncrementAchievement(ach, nProgress, (bool success) => {
    });
  }

  public void UnlockAchievement(string ach) {
    if (!m_bIsAuthenticated)
      return;

    Social.ReportProgress(ach, 100.0f, (bool success) => {
    });
  }


  public void ShowLeaderBoardUI() {
    // When not signed in, a sign-in attempt is made instead and nothing is shown; the player has
    // to ask again after it succeeds.
    if (!m_bIsAuthenticated) {
      SignInToPlayGamesServices();
      return;
    }

    Social.ShowLeaderboardUI();
  }

  public void ShowAchievementsUI() {
    if (!m_bIsAuthenticated) {
      SignInToPlayGamesServices();
      return;
    }
    Social.ShowAchievementsUI();
  }

  /// <summary>
  /// The gem and level-unlocked delegates are null-checked before each call; the savings delegate
  /// is not, and OnExitGame always sets it.
  /// </summary>
  OnBudgetModified m_onBudgetModifiedDel;
  OnGemsModified m_onGemsModifiedDel;
  OnSavingsModified m_onSavingsModifiedDel;
  OnLevelUnlocked m_onLevelUnlocked;
  public delegate void OnBudgetModified(long nBudget);
  public delegate void OnSavingsModified(long nSavings, int nAdded);
  public delegate void OnGemsModified(long nGems);
  public delegate void OnLevelUnlocked(int nLevel);
}
