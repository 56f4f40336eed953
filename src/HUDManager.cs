using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's HUD: level number, goal, budget, savings and gems, the toolbox with the three
/// power-ups, the pause menu, Replay and Exit, the savings offer and the windows of the level's end.
/// A window's buttons are shown and hidden together with it.
/// </summary>
public class HUDManager : MonoBehaviour
{
    public HUDWatchVideo    m_watchVideo;
    public HUDScoreWindow   m_scoreWindow;
    public ShopWindow       m_shopWindow;
    public HUDSettings      m_pauseMenu;
    public HardLevelManager m_hardLevel;
    public HUDAxeTimer      m_axeTimer;
    public HUDBlueprintPU   m_bluePrint;
    public HUDTesure        m_treasure;

    public Text m_levelText;
    public Text m_goalText;
    public Text m_budgetText;
    public Text m_savingsText;
    public Text m_gemsText;

    public Button m_replayButton;
    public Button m_exitButton;

    //##### TOOLBOX #####
    // Indexed by PowerUpManager.ePUType: axe, blueprint, undo.
    public Button     m_toolboxButton;
    public GameObject m_toolbox;
    public Button[]   m_puButtons = new Button[3];
    public Text[]     m_puTimerTexts = new Text[3];
    public Text[]     m_puCostTexts = new Text[3];

    //##### SAVINGS OFFER #####
    public GameObject m_savingsWindow;
    public Text       m_savingsOfferText;
    public Button     m_savingsYesButton;
    public Button     m_savingsNoButton;

    public delegate void OnSavingsAnswer(bool bSpend);
    private OnSavingsAnswer m_onSavingsAnswer;

    private const float c_fPourTime = 1.0f;

    private PowerUpManager m_puManager;

    private long m_nShownBudget;
    private long m_nShownSavings;
    private long m_nBudgetTarget;
    private long m_nSavingsTarget;
    private Coroutine m_pouring;

    /// <summary>
    /// Runs on each level load, after GameRules.OnGameStarted and AdsManager.OnGameStarted. GameRules
    /// dropped its listeners when the previous screen was left, so they are registered here.
    /// </summary>
    public void OnInitialize()
    {
        GameRules rules = GameManager.s_gameManager.GameRules;
        m_puManager = GameManager.s_gameManager.PUManager;

        rules.RegisterBudgetModified(OnBudgetModified);
        rules.RegisterSavingsModified(OnSavingsModified);
        rules.RegisterGemsModified(OnGemsModified);

        m_levelText.text = rules.GetDisplayCurrentLevelNo();
        m_gemsText.text = rules.GetGemsNo() + "";
        ShowLevelFigures();

        for (int i = 0; i < m_puButtons.Length; i++)
        {
            PowerUpManager.ePUType type = (PowerUpManager.ePUType)i;
            m_puButtons[i].onClick.AddListener(() => OnPUPressed(type));
        }

        m_toolboxButton.onClick.AddListener(OnToolboxPressed);
        m_replayButton.onClick.AddListener(OnReplayPressed);
        m_exitButton.onClick.AddListener(OnExitPressed);
        m_savingsYesButton.onClick.AddListener(OnSavingsYesPressed);
        m_savingsNoButton.onClick.AddListener(OnSavingsNoPressed);

        m_pauseMenu.OnInitialize();
        m_shopWindow.OnInitialize();
        m_scoreWindow.OnInitialize();

        m_watchVideo.gameObject.SetActive(false);
        m_bluePrint.gameObject.SetActive(false);
        m_treasure.gameObject.SetActive(false);
        m_axeTimer.HideAxeTimer();
        ShowSavingsWindow(false);
        ShowToolbox(false);

        if (IsHardLevel())
        {
            m_hardLevel.StartTimer();
        }
        else
        {
            m_hardLevel.m_timer.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Nothing to show before OnInitialize has run.
        if (m_puManager == null)
        {
            return;
        }

        UpdateCooldowns();
    }

    public void OnRouteCompleted()
    {
        m_hardLevel.StopTimer();
        ShowToolbox(false);
    }

    public void OnShowScoreWindow(bool bWin)
    {
        m_hardLevel.StopTimer();
        ShowToolbox(false);
        ShowSavingsWindow(false);
        m_toolboxButton.gameObject.SetActive(false);
        m_scoreWindow.Show(bWin);
    }

    /// <summary>
    /// GameRules has started the level again: the windows close and the reset figures show.
    /// </summary>
    public void OnReplay()
    {
        m_scoreWindow.Hide();
        m_watchVideo.gameObject.SetActive(false);
        ShowSavingsWindow(false);
        ShowToolbox(false);
        m_toolboxButton.gameObject.SetActive(true);
        StopPouring();
        ShowLevelFigures();

        if (IsHardLevel())
        {
            m_hardLevel.StartTimer();
        }
    }

    public void OnOpenShop()
    {
        m_shopWindow.Show(null);
    }

    public void ShowSavings(OnSavingsAnswer del)
    {
        m_onSavingsAnswer = del;
        m_savingsOfferText.text = GameManager.s_gameManager.GameRules.GetSavings() + "";
        ShowSavingsWindow(true);
        GameManager.s_gameManager.DisableInput();
    }

    /// <summary>
    /// A refinery level's unspent budget pours into the savings: the shown savings count up to
    /// GameRules.GetSavings() while the shown budget counts down by the same amount.
    /// </summary>
    public void StartSavingsPouringAnim()
    {
        GameRules rules = GameManager.s_gameManager.GameRules;
        long nPoured = rules.GetSavings() - m_nShownSavings;
        m_nSavingsTarget = rules.GetSavings();
        m_nBudgetTarget = m_nShownBudget - nPoured;
        StartPouring(m_nShownBudget, m_nShownSavings);
    }

    /// <summary>
    /// After GameRules.OnSpendSavings: the savings that were shown pour into the budget, which
    /// GameRules has already raised by them.
    /// </summary>
    public void StartSavingsPouring()
    {
        GameRules rules = GameManager.s_gameManager.GameRules;
        long nPoured = m_nShownSavings - rules.GetSavings();
        m_nSavingsTarget = rules.GetSavings();
        m_nBudgetTarget = rules.GetRemainingBudget();
        StartPouring(m_nBudgetTarget - nPoured, m_nShownSavings);
    }

    /// <summary>
    /// Ends any pouring at its end figures and shows the savings GameRules holds now.
    /// </summary>
    public void ForceSavingsPour()
    {
        StopPouring();
        m_nSavingsTarget = GameManager.s_gameManager.GameRules.GetSavings();
        SetBudgetText(m_nBudgetTarget);
        SetSavingsText(m_nSavingsTarget);
    }

    bool IsHardLevel()
    {
        return GameManager.s_gameManager.GameRules.IsHardLevel() && !GameManager.s_gameManager.TimedMGR.IsInTimedLevel();
    }

    void ShowLevelFigures()
    {
        GameRules rules = GameManager.s_gameManager.GameRules;
        m_goalText.text = rules.GetGoalBudget() + "";
        m_nBudgetTarget = rules.GetRemainingBudget();
        m_nSavingsTarget = rules.GetSavings();
        SetBudgetText(m_nBudgetTarget);
        SetSavingsText(m_nSavingsTarget);
    }

    /// <summary>
    /// While a pour runs it counts towards the newest budget; otherwise the budget shows at once.
    /// </summary>
    void OnBudgetModified(long nBudget)
    {
        m_nBudgetTarget = nBudget;
        if (m_pouring == null)
        {
            SetBudgetText(nBudget);
        }
    }

    /// <summary>
    /// In a level every change of the savings is followed by one of the pour calls, which move the
    /// shown figure; here only the figure to reach is kept.
    /// </summary>
    void OnSavingsModified(long nSavings, int nAdded)
    {
        m_nSavingsTarget = nSavings;
    }

    void OnGemsModified(long nGems)
    {
        m_gemsText.text = nGems + "";
    }

    void StartPouring(long nBudgetFrom, long nSavingsFrom)
    {
        StopPouring();
        SetBudgetText(nBudgetFrom);
        SetSavingsText(nSavingsFrom);
        SoundManager.s_soundManager.PlayCoinsSound();
        m_pouring = StartCoroutine(PourFigures(nBudgetFrom, nSavingsFrom));
    }

    void StopPouring()
    {
        if (m_pouring != null)
        {
            StopCoroutine(m_pouring);
            m_pouring = null;
            SoundManager.s_soundManager.StopCoinsSound();
        }
    }

    /// <summary>
    /// Counts both figures from where they start to their targets over c_fPourTime.
    /// </summary>
    IEnumerator PourFigures(long nBudgetFrom, long nSavingsFrom)
    {
        float fTime = 0.0f;
        while (fTime < c_fPourTime)
        {
            yield return null;
            fTime += Time.deltaTime;

            float fRatio = Mathf.Clamp01(fTime / c_fPourTime);
            SetBudgetText(nBudgetFrom + (long)((m_nBudgetTarget - nBudgetFrom) * fRatio));
            SetSavingsText(nSavingsFrom + (long)((m_nSavingsTarget - nSavingsFrom) * fRatio));
        }

        m_pouring = null;
        SoundManager.s_soundManager.StopCoinsSound();
    }

    void SetBudgetText(long nBudget)
    {
        m_nShownBudget = nBudget;
        m_budgetText.text = nBudget + "";
    }

    void SetSavingsText(long nSavings)
    {
        m_nShownSavings = nSavings;
        m_savingsText.text = nSavings + "";
    }

    /// <summary>
    /// A power-up cooling down shows the time left (m:ss) and the gems that skip it.
    /// </summary>
    void UpdateCooldowns()
    {
        for (int i = 0; i < m_puButtons.Length; i++)
        {
            PowerUpManager.ePUType type = (PowerUpManager.ePUType)i;
            bool bCooling = m_toolbox.activeSelf && m_puManager.IsPUInCooldown(type);
            m_puTimerTexts[i].gameObject.SetActive(bCooling);
            m_puCostTexts[i].gameObject.SetActive(bCooling);

            if (bCooling)
            {
                float fLeft = m_puManager.GetCoolDownTime(type) - m_puManager.GetCoolDownTimer(type);
                int nSeconds = Mathf.Max(0, Mathf.CeilToInt(fLeft));
                m_puTimerTexts[i].text = (nSeconds / 60) + ":" + (nSeconds % 60).ToString("00");
                m_puCostTexts[i].text = m_puManager.GetCoolDownCost(type) + "";
            }
        }
    }

    void ShowToolbox(bool bShow)
    {
        m_toolbox.SetActive(bShow);
        foreach (Button button in m_puButtons)
        {
            button.gameObject.SetActive(bShow);
        }

        if (m_puManager != null)
        {
            UpdateCooldowns();
        }
    }

    void ShowSavingsWindow(bool bShow)
    {
        m_savingsWindow.SetActive(bShow);
        m_savingsOfferText.gameObject.SetActive(bShow);
        m_savingsYesButton.gameObject.SetActive(bShow);
        m_savingsNoButton.gameObject.SetActive(bShow);
    }

    void OnToolboxPressed()
    {
        if (!GameManager.g_bIsInputEnabled)
        {
            return;
        }

        if (m_toolbox.activeSelf)
        {
            SoundManager.s_soundManager.PlayButtonSound();
            ShowToolbox(false);
        }
        else if (m_puManager.CanOpenToolbox())
        {
            SoundManager.s_soundManager.PlayButtonSound();
            ShowToolbox(true);
        }
        else
        {
            SoundManager.s_soundManager.PlayErrorSound();
        }
    }

    /// <summary>
    /// The toolbox closes once a power-up has started; a refused one leaves it open.
    /// </summary>
    void OnPUPressed(PowerUpManager.ePUType type)
    {
        SoundManager.s_soundManager.PlayButtonSound();
        if (m_puManager.StartPU(type))
        {
            ShowToolbox(false);
        }
    }

    void OnReplayPressed()
    {
        if (!GameManager.g_bIsInputEnabled)
        {
            return;
        }

        SoundManager.s_soundManager.PlayButtonSound();
        GameManager.s_gameManager.OnReplayLevel();
    }

    /// <summary>
    /// The countdown and any pour stop first so that no alarm or coins keep sounding on the map.
    /// </summary>
    void OnExitPressed()
    {
        if (!GameManager.g_bIsInputEnabled)
        {
            return;
        }

        SoundManager.s_soundManager.PlayButtonSound();
        m_hardLevel.StopTimer();
        StopPouring();
        GameManager.s_gameManager.ExitToMM();
    }

    void OnSavingsYesPressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        ShowSavingsWindow(false);
        GameManager.s_gameManager.EnableInput();
        m_onSavingsAnswer(true);
    }

    void OnSavingsNoPressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        ShowSavingsWindow(false);
        GameManager.s_gameManager.EnableInput();
        m_onSavingsAnswer(false);
    }
}
