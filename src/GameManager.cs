/*
 * Runs the game's top-level flow as one persistent instance. It starts the other managers once,
 * tracks an eGameState value, loads scenes by index and reacts to each finished load according to
 * the state set before the load. A level ends through OnRouteCompleted or one of the failure
 * paths, which hand off to coroutines that show the score window after delays. Running out of
 * budget goes through OnAllMoneySpent, which offers savings or a reward video before failing.
 * Purchase results from the IAP manager go to a single stored delegate, and the loading screen is
 * shown while a buy is pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {
  /// <summary>
  /// The instance kept across scene loads; the first GameManager to run Awake sets it.
  /// </summary>
  public static GameManager s_gameManager;

  public LocalizationManager LocalMGR;
  public GameRules GameRules;
  public HUDManager HudManger;
  public HomePageManager HomePageManager;
  public MainMenuManager MMManger;
  public PowerUpManager PUManager;
  public AchievementsManager AchievementMGR;
  public IAPManager IAPManager;
  public TutorialManager TutorialMGR;
  public AdsManager AdsMGR;
  public TimedLevelsManager TimedMGR;
  public NotificationManager NotificationMGR;
  public GameObject LoadingScreen;
  /// <summary>
  /// Cleared during level loading and end-of-level sequences. Set again when play starts, on replay
  /// and once the win window is up; a failed level leaves it off.
  /// </summary>
  public static bool g_bIsInputEnabled;

  public Button DebugLevel;

  /// <summary>
  /// Holds only the latest purchase callback; each buy or restore replaces it, and nothing clears
  /// it.
  /// </summary>
  OnPurchaseFinsihed m_onPurchaseFinished;
  OnProductsInitialized m_onProductsInitialized;
  eGameState m_eGameState;


  void Awake() {
    // A later GameManager, brought in by a reloaded scene, hands its scene-bound references (HUD,
    // menus, tutorial HUD, loading screen) to the persistent instance and then destroys itself, so
    // manager state carries over while UI links point into the new scene.
    if (s_gameManager) {
      s_gameManager.HudManger = HudManger;
      s_gameManager.MMManger = MMManger;
      s_gameManager.PUManager = PUManager;
      s_gameManager.HomePageManager = HomePageManager;
      s_gameManager.TutorialMGR.m_tutorialHUD = TutorialMGR.m_tutorialHUD;
      s_gameManager.LoadingScreen = LoadingScreen;
      if (DebugLevel != null) { s_gameManager.DebugLevel = DebugLevel; }

      Destroy(transform.gameObject);
    } else {
      DontDestroyOnLoad(transform.gameObject);
      s_gameManager = this;

      m_eGameState = eGameState.eNotInit;
    }
  }

  // Use this for initialization
  void Start() {
    Debug.Log("GAME MANAGER INITIALIZE MANAGERS!!!!");

    LocalMGR.LoadLocalizedText("plumberStrings");

    // TutorialMGR must start before GameRules, whose Initialize asks the tutorial whether gems are
    // enabled.
    TutorialMGR.Initialize();
    Debug.Log("GAME MANAGER INITIALIZE TutorialMGR!!!!");

    GameRules.Initialize();
    Debug.Log("GAME MANAGER INITIALIZE GameRules!!!!");

    SoundManager.s_soundManager.Initialize();
    Debug.Log("GAME MANAGER INITIALIZE SoundManager!!!!");

    NotificationMGR.Initialize();
    Debug.Log("GAME MANAGER INITIALIZE NotificationMGR!!!!");

    AchievementMGR.Initialize();
    Debug.Log("GAME MANAGER INITIALIZE AchievementMGR!!!!");

    // The two callbacks receive the outcome of the fail-reward video and the score-reward video.
    AdsMGR.Initialize(OnFailRewardVideoEnded, OnScoreRewardVideoEnded);
    Debug.Log("GAME MANAGER INITIALIZE AdsMGR!!!!");

    TimedMGR.Initialize();
    Debug.Log("GAME MANAGER INITIALIZE TimedMGR!!!!");

    HomePageManager.Initialize();
    Debug.Log("GAME MANAGER INITIALIZE HomePageManager!!!!");

    SoundManager.s_soundManager.StartMusic();

    m_eGameState = eGameState.eHomePage;
    // Subscribed once the state is eHomePage, so later loads of the home scene reinitialize
    // HomePageManager through OnLevelFinishedLoading.
    SceneManager.sceneLoaded += OnLevelFinishedLoading;
  }

  public void OnGoToHomePage() {
    m_eGameState = eGameState.eHomePage;
    SceneManager.LoadSceneAsync(0);
  }

  /// <summary>
  /// Each finished load is dispatched by the state set just before the load was requested; any
  /// state not handled here ignores the event.
  /// </summary>
  void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode) {
    Debug.Log(mode);
    switch (m_eGameState) {
      case eGameState.eLoadingLevel: {
          StartCoroutine(WaitToLoadLevel());
        }
        break;
      case eGameState.eLoadingMM: {
          // Reads the flag set by GameRules.OnGoToNextLevel; when true the map moves the player
          // indicator, then OnPlayerFinishedMovement sets eIdle.
          if (GameRules.DoesPlayerAdvance()) {
            m_eGameState = eGameState.eMMPlayerMoving;
          } else
            m_eGameState = eGameState.eIdle;
        }
        break;
      case eGameState.eHomePage: {
          HomePageManager.Initialize();
        }
        break;
    }
  }

  public void StartInGameState() {
    m_eGameState = eGameState.eInLevel;
    EnableInput();
  }

  /// <summary>
  /// Runs after the level scene loads: input is held off, one end of frame is awaited, then the
  /// level is built. If LoadLevel returns true the state stays ePanningToLevel with input off until
  /// StartInGameState is called; otherwise play starts at once.
  /// </summary>
  IEnumerator WaitToLoadLevel() {
    DisableInput();

    yield return new WaitForEndOfFrame();

    if (GameConfigurator.s_gameConfig.LoadLevel()) {
      m_eGameState = eGameState.ePanningToLevel;
    } else {
      StartInGameState();
    }

    GameRules.OnGameStarted();
    AdsMGR.OnGameStarted();
    // Registered after LoadLevel, on the grid of the level just loaded.
    GameConfigurator.s_gameConfig.m_ductGrid.RegisterRouteCompletedDelegate(OnRouteCompleted);
    HudManger.OnInitialize();
    TutorialMGR.OnGameLoaded();
  }

  public bool ShouldMovePlayerIndicator() {
    return m_eGameState == eGameState.eMMPlayerMoving;
  }

  public void OnPlayerFinishedMovement() {

    switch (m_eGameState) {
      case eGameState.eMMPlayerMoving:
        m_eGameState = eGameState.eIdle;
        break;
    }

  }

  public void LoadTimedLevel() {
    // Like LoadLevel, acts only from eIdle or eMMPlayerMoving; a call in any other state, such as
    // during a load, is ignored.
    switch (m_eGameState) {
      case eGameState.eMMPlayerMoving:
      case eGameState.eIdle: {
          m_eGameState = eGameState.eLoadingLevel;
          GameRules.OnExitGame();
          SceneManager.LoadSceneAsync(2);
        }
        break;
    }
  }

  public void LoadLevel(int nLevelNo) {

    switch (m_eGameState) {
      case eGameState.eMMPlayerMoving:
      case eGameState.eIdle: {
          m_eGameState = eGameState.eLoadingLevel;
          GameRules.OnExitGame();
          GameRules.GoToLevel(nLevelNo);
          // Achievements get a one-based number, so level index 0 is reported as 1.
          AchievementMGR.OnEnterLevel(nLevelNo + 1);
          TutorialMGR.OnStartGameLoad();
          SceneManager.LoadSceneAsync(2);
        }
        break;
    }
  }

  /// <summary>
  /// Polls once a second until OnOilAnimationFinished sets eInLevelCompleted. Timed levels grant
  /// the gem reward. Refinery levels pour savings: with savings tutorial-enabled the wait is 1.5 s
  /// after the pour; otherwise 1.5 s before plus 3.75 s after, 5.25 s in all. Only then is the win
  /// window shown and input restored.
  /// </summary>
  IEnumerator ShowWinScore() {
    while (m_eGameState != eGameState.eInLevelCompleted) {
      yield return new WaitForSeconds(1f);
    }

    if (TimedMGR.IsInTimedLevel()) {
      GameRules.AddTimedLevelReward(TimedMGR.GetRewardForCurrentLevel());
      yield return new WaitForSeconds(1.5f);
      TimedMGR.OnGameEnded();
    } else if (GameRules.IsRefinaryLevel()) {
      if (!TutorialMGR.AreSavingsEnabled()) {
        yield return new WaitForSeconds(1.5f);
      }

      HudManger.StartSavingsPouringAnim();

      if (TutorialMGR.AreSavingsEnabled()) {
        yield return new WaitForSeconds(1.5f);
      } else {
        yield return new WaitForSeconds(3.75f);
      }

      TutorialMGR.OnSavingsCollected();
    }

    AdsMGR.OnGameEndedWin();
    TutorialMGR.OnScoreShown();
    HudManger.OnShowScoreWindow(true);
    SoundManager.s_soundManager.OnEndGame(true);
    EnableInput();
  }

  /// <summary>
  /// Input stays disabled, and the fail window appears after one second.
  /// </summary>
  IEnumerator ShowFailScore() {
    DisableInput();
    yield return new WaitForSeconds(1f);
    HudManger.OnShowScoreWindow(false);
    SoundManager.s_soundManager.OnEndGame(false);
  }

  public void OnRouteCompleted() {
    DisableInput();

    // Outside timed levels a completed route is always a win. In a timed level it wins only when
    // GameRules finds the budget is not negative; otherwise it ends as a failure.
    if (!TimedMGR.IsInTimedLevel()) {
      HudManger.OnRouteCompleted();
      TutorialMGR.OnRouteCompleted();
      GameRules.OnGameEndedWin();
      PUManager.OnGameEnded();
      StartCoroutine(ShowWinScore());
    } else {
      if (GameRules.OnRouteCompletedTimedLevel()) {
        StartCoroutine(ShowWinScore());
        TimedMGR.OnRouteCompleted();
        PUManager.OnGameEnded();
      } else {
        Debug.Log("GAME RULES FAILED TIMED LEVEL");
        OnGameEnded();
      }
    }
  }

  public void OnGameEndedNoTimeLeft() {
    // Savings spent in this level are given back only while play is still in eInLevel.
    switch (m_eGameState) {
      case eGameState.eInLevel: {
          GameRules.OnRecuperateSavings();
          HudManger.ForceSavingsPour();
        }
        break;
    }

    OnGameEnded();
  }

  public void OnGameEnded() {
    // GameRules.OnGameEnded removes the pipe-rotation handlers, so later rotations no longer reach
    // GameRules.
    m_eGameState = eGameState.eInLevelFailed;
    GameRules.OnGameEnded();
    PUManager.OnGameEnded();
    if (TimedMGR.IsInTimedLevel()) {
      TimedMGR.OnGameEnded();
    }

    StartCoroutine(ShowFailScore());
  }

  /// <summary>
  /// A watched video adds nReward to the level budget and resumes the timer paused in
  /// OnAllMoneySpent; otherwise the level fails.
  /// </summary>
  void OnFailRewardVideoEnded(bool bReceiveReward, int nReward) {
    if (!bReceiveReward) {
      OnGameEnded();
    } else {
      GameRules.AddSilverCoins(nReward);
      PauseTimer(false);
    }
  }

  void OnScoreRewardVideoEnded(bool bReceiveReward, int nReward) {
    GameRules.AddSavings(nReward);
    HudManger.ForceSavingsPour();
  }

  /// <summary>
  /// Answer to the savings offer: spending moves all savings into the level budget and resumes the
  /// timer, and declining fails the level.
  /// </summary>
  void OnSpendSavings(bool bSpend) {
    if (bSpend) {
      GameRules.OnSpendSavings();
      HudManger.StartSavingsPouring();
      PauseTimer(false);
    } else {
      OnGameEnded();
    }
  }

  /// <summary>
  /// Called by GameRules when a rotation leaves the budget below zero. Savings above zero are
  /// offered first. With none, a fail-reward video is tried, and if it cannot be shown the level
  /// fails at once. While either offer is open the timer stays paused until the answer arrives.
  /// </summary>
  public void OnAllMoneySpent() {
    if (GameRules.GetSavings() > 0) {
      HudManger.ShowSavings(OnSpendSavings);
      PauseTimer(true);
    } else if (!AdsMGR.ShowFailRewardVideo()) {
      OnGameEnded();
    } else {
      PauseTimer(true);
    }
  }

  public void OnReplayLevel() {
    // Savings must be given back here, before GameRules.OnReplay zeroes the spent-savings total; a
    // replay from a failed or completed state does not give them back.
    switch (m_eGameState) {
      case eGameState.eInLevel: {
          GameRules.OnRecuperateSavings();
          HudManger.ForceSavingsPour();
        }
        break;
    }

    m_eGameState = eGameState.eInLevel;
    GameConfigurator.s_gameConfig.ReplayLevel();
    GameRules.OnReplay();
    HudManger.OnReplay();
    TutorialMGR.OnReplay();
    AdsMGR.OnReplay();
    PUManager.OnGameEnded();
    EnableInput();
  }

  /// <summary>
  /// Returns to the map without advancing; after a level the advance flag was cleared at level
  /// start, so the map goes straight to eIdle.
  /// </summary>
  public void ExitToMM() {
    m_eGameState = eGameState.eLoadingMM;
    SceneManager.LoadSceneAsync(1);
    GameRules.OnExitGame();
    TimedMGR.OnExitGame();
    TutorialMGR.OnExitGame();
  }

  public void OnGoToNextLevel() {
    // The level is advanced before the load starts, so the advance flag is set when the map's load
    // event reads it.
    GameRules.OnGoToNextLevel();
    m_eGameState = eGameState.eLoadingMM;
    SceneManager.LoadSceneAsync(1);
    GameRules.OnExitGame();
    TimedMGR.OnExitGame();
    TutorialMGR.OnExitGame();
  }

  public void OnTutorialFinished() {
    NotificationMGR.Initialize();
  }

  /// <summary>
  /// Unlike ExitToMM, this leaves the GameRules and tutorial listeners in place.
  /// </summary>
  public void OnGoToMapMenu() {
    m_eGameState = eGameState.eLoadingMM;
    SceneManager.LoadSceneAsync(1);
    TimedMGR.OnExitGame();
  }

  public void DisableInput() {
    g_bIsInputEnabled = false;
  }

  public void EnableInput() {
    g_bIsInputEnabled = true;
  }

  public bool IsInitialized() {
    // True once Start has run; Awake alone leaves eNotInit.
    return m_eGameState != eGameState.eNotInit;
  }

  public void OnOilAnimationFinished() {
    m_eGameState = eGameState.eInLevelCompleted;
    TutorialMGR.OnOilAnimFinished();
  }

  public void OnPowerUpUsed(PowerUpManager.ePUType type) {
    TutorialMGR.OnPowerUpUsed(type);
    AchievementMGR.OnPowerUpUsed(type);
  }

  public void OnTreasureFound() {
    AchievementMGR.OnTreasureFound();
    TutorialMGR.OnTreasureFound();
  }

  public void BuyGate(int nGateID) {
    GameRules.BuyGate(nGateID);
    MMManger.OnGateBought();
  }

  public void PauseTimer(bool bPause) {
    HudManger.m_hardLevel.PauseTimer(bPause);
  }

  public void RegisterDelOnProductInitialized(OnProductsInitialized del) {
    m_onProductsInitialized = del;
  }

  /// <summary>
  /// The products callback is one-shot and is cleared after its first report.
  /// </summary>
  public void OnIAPInitialized(bool bSuccess) {
    if (m_onProductsInitialized != null)
      m_onProductsInitialized(bSuccess);

    m_onProductsInitialized = null;
  }

  /// <summary>
  /// On success, quantity is added as gems; the stored callback gets the product id, and the
  /// loading screen opened by OnBuyProduct is hidden.
  /// </summary>
  public void OnProductBought(int id, int quantity, bool bSuccess) {
    Debug.Log("PRODUCT BOUGHT " + id);
    if (bSuccess) {
      GameRules.AddGems(quantity);
    }

    if (m_onPurchaseFinished != null)
      m_onPurchaseFinished(id, bSuccess);

    HideLoadingScreen();
  }

  /// <summary>
  /// With a stored callback the result goes to it with id -1. Without one, the home page is told,
  /// and if there is no ads manager the no-ads flag is written straight to save data.
  /// </summary>
  public void OnNoAdsBought(bool bSuccess) {
    Debug.Log("NO ADS BOUGHT " + bSuccess);
    if (m_onPurchaseFinished != null) {
      m_onPurchaseFinished(-1, bSuccess);
      if (bSuccess) {
        AdsMGR.DisableAds();
      }

      HideLoadingScreen();
    } else {
      if (HomePageManager != null)
        HomePageManager.OnNoAdsBought(-1, bSuccess);

      if (bSuccess) {
        if (AdsMGR != null) {
          AdsMGR.DisableAds();
        } else {
          SaveData.SaveDataController.SetAdsDisabled();
        }
      }
    }
  }

  public void OnBuyNoAds(OnPurchaseFinsihed del) {
    ShowLoadingScreen();
    m_onPurchaseFinished = del;
    IAPManager.BuyNoAds();
  }

  public void OnBuyProduct(int id, OnPurchaseFinsihed del) {
    ShowLoadingScreen();
    m_onPurchaseFinished = del;
    IAPManager.BuyGems(id);
  }

  /// <summary>
  /// Unlike the buy paths, a restore shows no loading screen.
  /// </summary>
  public void OnRestoreNoAds(OnPurchaseFinsihed del) {
    m_onPurchaseFinished = del;
    IAPManager.RestorePurchases();
  }

  public void ShowLoadingScreen() {
    LoadingScreen.SetActive(true);
  }

  public void HideLoadingScreen() {
    LoadingScreen.SetActive(false);
  }

  /// <summary>
  /// Stored as a byte; the order of values carries no meaning.
  /// </summary>
  public enum eGameState : byte {
    eNotInit,
    eIdle,
    eHomePage,
    eLoadingLevel,
    ePanningToLevel,
    eInLevel,
    eInLevelCompleted,
    eLoadingMM,
    eMMPlayerMoving,
    eInLevelFailed
  }

  public delegate void OnProductsInitialized(bool bSuccesful);
  public delegate void OnPurchaseFinsihed(int id, bool bSuccesful);
}
