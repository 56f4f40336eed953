using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The window at a level's end: level number, stars, spent against goal, the savings earned, the
/// gems of a timed level; Next (a win only), Replay and Map. After the stars of a win it offers the
/// score video and, on every tenth level until rated, the rate window.
/// </summary>
public class HUDScoreWindow : MonoBehaviour
{
    public HUDScoreRewardVideo m_rewardVideo;
    public HUDStarsPlaque      m_starsPlaque;

    public Text m_levelText;
    public Text m_spentText;
    public Text m_goalText;
    public Text m_savingsEarnedText;
    public Text m_gemsRewardText;

    public Button m_nextButton;
    public Button m_replayButton;
    public Button m_mapButton;

    //##### RATE #####
    public GameObject m_rateWindow;
    public Button     m_rateButton;
    public Button     m_neverButton;
    public Button     m_laterButton;

    private bool m_bWon;

    /// <summary>
    /// Runs on each level load; the offer's own buttons were given their listeners by
    /// AdsManager.OnGameStarted and are left alone.
    /// </summary>
    public void OnInitialize()
    {
        m_nextButton.onClick.AddListener(OnNextPressed);
        m_replayButton.onClick.AddListener(OnReplayPressed);
        m_mapButton.onClick.AddListener(OnMapPressed);
        m_rateButton.onClick.AddListener(OnRatePressed);
        m_neverButton.onClick.AddListener(OnNeverPressed);
        m_laterButton.onClick.AddListener(OnLaterPressed);

        Hide();
    }

    /// <summary>
    /// A fail shows no stars, so the plaque calls OnStarsShown at once.
    /// </summary>
    public void Show(bool bWin)
    {
        GameRules rules = GameManager.s_gameManager.GameRules;
        m_bWon = bWin;

        m_levelText.text = rules.GetDisplayCurrentLevelNo();
        m_spentText.text = rules.GetSpentMoney() + "";
        m_goalText.text = rules.GetGoalBudget() + "";

        // -1 means no savings were earned in this attempt.
        long nSavingsEarned = rules.GetSavingsEarned();
        m_savingsEarnedText.gameObject.SetActive(nSavingsEarned >= 0);
        m_savingsEarnedText.text = nSavingsEarned + "";

        bool bTimed = GameManager.s_gameManager.TimedMGR.IsInTimedLevel();
        m_gemsRewardText.gameObject.SetActive(bTimed);
        m_gemsRewardText.text = rules.GetGemsReward() + "";

        m_nextButton.gameObject.SetActive(bWin);
        // A won timed level is gone from the map; a replay would pay its gems again.
        m_replayButton.gameObject.SetActive(!(bWin && bTimed));
        m_rewardVideo.OnClose();
        ShowRateWindow(false);
        gameObject.SetActive(true);

        if (bTimed && rules.GetGemsReward() > 0)
        {
            SoundManager.s_soundManager.PlayDiamondsSound();
        }

        m_starsPlaque.OnInitialize();
        if (bWin)
        {
            m_starsPlaque.OnWon();
        }
        else
        {
            m_starsPlaque.OnFailed();
        }

        HUDStarsPlaque.s_onStarsAnimFinished = OnStarsShown;
        StartCoroutine(m_starsPlaque.ShowStars(bWin ? rules.GetStarsEarned() : 0));
    }

    /// <summary>
    /// Stops a star animation that still runs, so its finish does not reach a closed window.
    /// </summary>
    public void Hide()
    {
        StopAllCoroutines();
        ShowRateWindow(false);
        m_rewardVideo.OnClose();
        gameObject.SetActive(false);
    }

    void OnStarsShown()
    {
        if (m_bWon)
        {
            GameManager.s_gameManager.AdsMGR.ShowWinRewardVideo();
            if (GameManager.s_gameManager.GameRules.ShouldShowRateWindow())
            {
                ShowRateWindow(true);
            }
        }
    }

    void ShowRateWindow(bool bShow)
    {
        m_rateWindow.SetActive(bShow);
        m_rateButton.gameObject.SetActive(bShow);
        m_neverButton.gameObject.SetActive(bShow);
        m_laterButton.gameObject.SetActive(bShow);
    }

    void OnNextPressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        GameManager.s_gameManager.OnGoToNextLevel();
    }

    void OnReplayPressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        GameManager.s_gameManager.OnReplayLevel();
    }

    void OnMapPressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        GameManager.s_gameManager.ExitToMM();
    }

    void OnRatePressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        GameManager.s_gameManager.GameRules.OnRateGame();
        ShowRateWindow(false);
    }

    void OnNeverPressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        GameManager.s_gameManager.GameRules.OnDontRate(true);
        ShowRateWindow(false);
    }

    void OnLaterPressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        GameManager.s_gameManager.GameRules.OnRateLater();
        ShowRateWindow(false);
    }
}
