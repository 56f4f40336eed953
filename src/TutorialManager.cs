using UnityEngine;

/// <summary>
/// The first-levels tutorial: a fixed list of steps, each shown by the level scene's TutorialHUD and
/// ended by one game event. The index of the current step is saved (SaveData tutorial state); past
/// the last step the tutorial is finished. Savings and gems are enabled once their step has ended,
/// treasure from its step on, and power-ups and the toolbox only while their step is on screen until
/// the tutorial is finished.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public enum eTutorialType : byte
    {
        eRotateDucts = 0,
        eSavings,
        eAxe,
        eGems,
        eTreasure,
        eToolbox
    }

    /// <summary>
    /// Handed over by the GameManager copy of each scene; null or destroyed outside the level scene.
    /// </summary>
    public TutorialHUD m_tutorialHUD;

    /// <summary>
    /// Level numbers are 0-based, as GameRules.GetCurrentLevelNo(). A step appears when a level at or
    /// past its level loads, except the savings step, which appears when the oil animation of a
    /// refinery level finishes (the pour it explains follows). When a step ends during play, the next
    /// one appears at once if its level is reached.
    /// </summary>
    static readonly TutorialStateConfig[] s_tutorialSteps = new TutorialStateConfig[]
    {
        new TutorialStateConfig( new Vector2( 0f, -120f ), "tutorialRotate", eTutorialType.eRotateDucts, 0 ),
        new TutorialStateConfig( new Vector2( -260f, 330f ), "tutorialSavings", eTutorialType.eSavings, 1 ),
        new TutorialStateConfig( new Vector2( 260f, -330f ), "tutorialAxe", eTutorialType.eAxe, 2, false, true ),
        new TutorialStateConfig( new Vector2( 260f, 330f ), "tutorialGems", eTutorialType.eGems, 2, true, true ),
        new TutorialStateConfig( new Vector2( 0f, -260f ), "tutorialTreasure", eTutorialType.eTreasure, 3, false ),
        new TutorialStateConfig( new Vector2( 260f, -330f ), "tutorialToolbox", eTutorialType.eToolbox, 3, false, true ),
    };

    int m_nCurrentStep;
    bool m_bStepShown;
    bool m_bInLevel;
    bool m_bTreasureInLevel;

    public void Initialize()
    {
        m_nCurrentStep = SaveData.SaveDataController.GetTutorialState();
        m_bStepShown = false;
        m_bInLevel = false;
        m_bTreasureInLevel = false;
    }

    /// <summary>
    /// The level scene about to load brings its own HUD, so nothing stays marked as shown.
    /// </summary>
    public void OnStartGameLoad()
    {
        m_bInLevel = false;
        DropShownStep();
    }

    /// <summary>
    /// Runs after the level scene's Starts, so TreasureManager has already decided whether it listens
    /// for digs in this scene: the treasure step is shown only when it does.
    /// </summary>
    public void OnGameLoaded()
    {
        m_bInLevel = true;
        m_bTreasureInLevel = IsTresureEnabled();
        DropShownStep();
        TryShowCurrentStep();
    }

    /// <summary>
    /// Ends the first step. Steps that must be done during play (power-ups, treasure) and are still
    /// on screen are dropped and come back on the next level load; the gems step stays until the
    /// score window.
    /// </summary>
    public void OnRouteCompleted()
    {
        m_bInLevel = false;
        if (IsShowing( eTutorialType.eRotateDucts ))
        {
            EndCurrentStep();
        }
        else if (!IsShowing( eTutorialType.eGems ))
        {
            DropShownStep();
        }
    }

    public void OnOilAnimFinished()
    {
        if (IsFinished() || m_bStepShown)
        {
            return;
        }

        TutorialStateConfig step = s_tutorialSteps[m_nCurrentStep];
        if (step.m_eTutorialType == eTutorialType.eSavings && IsLevelReached( step ) && GameManager.s_gameManager.GameRules.IsRefinaryLevel())
        {
            ShowStep( step );
        }
    }

    public void OnSavingsCollected()
    {
        if (IsShowing( eTutorialType.eSavings ))
        {
            EndCurrentStep();
        }
    }

    public void OnScoreShown()
    {
        if (IsShowing( eTutorialType.eGems ))
        {
            EndCurrentStep();
        }
    }

    /// <summary>
    /// The level restarts in the same scene: a step shown but not finished is shown again at once.
    /// </summary>
    public void OnReplay()
    {
        m_bInLevel = true;
        DropShownStep();
        TryShowCurrentStep();
    }

    /// <summary>
    /// A step shown but not finished is shown again on the next level load.
    /// </summary>
    public void OnExitGame()
    {
        m_bInLevel = false;
        DropShownStep();
    }

    public void OnPowerUpUsed(PowerUpManager.ePUType type)
    {
        if (IsShowing( eTutorialType.eAxe ))
        {
            if (type == PowerUpManager.ePUType.ePUAxe)
            {
                EndCurrentStep();
            }
        }
        else if (IsShowing( eTutorialType.eToolbox ))
        {
            EndCurrentStep();
        }
    }

    public void OnTreasureFound()
    {
        if (IsShowing( eTutorialType.eTreasure ))
        {
            EndCurrentStep();
        }
    }

    public bool AreGemsEnabled()
    {
        return IsStepPassed( eTutorialType.eGems );
    }

    public bool AreSavingsEnabled()
    {
        return IsStepPassed( eTutorialType.eSavings );
    }

    public bool IsFinished()
    {
        return m_nCurrentStep >= s_tutorialSteps.Length;
    }

    /// <summary>
    /// During the axe step only the axe; during the toolbox step any; otherwise none until the end.
    /// </summary>
    public bool CanUsePU(PowerUpManager.ePUType type)
    {
        if (IsFinished() || IsShowing( eTutorialType.eToolbox ))
        {
            return true;
        }

        return IsShowing( eTutorialType.eAxe ) && type == PowerUpManager.ePUType.ePUAxe;
    }

    /// <summary>
    /// Shut until the tutorial ends, except while a power-up step is on screen (the axe is taken
    /// from the toolbox).
    /// </summary>
    public bool CanOpenToolbox()
    {
        return IsFinished() || IsShowing( eTutorialType.eAxe ) || IsShowing( eTutorialType.eToolbox );
    }

    /// <summary>
    /// True from the treasure step on, also before it is shown: TreasureManager asks in Start, before
    /// the level's OnGameLoaded shows the step.
    /// </summary>
    public bool IsTresureEnabled()
    {
        return IsCurrentStep( eTutorialType.eTreasure ) || IsStepPassed( eTutorialType.eTreasure );
    }

    /// <summary>
    /// While the treasure step is on screen the first dig in the underground row surely finds gems.
    /// </summary>
    public bool ShouldShowTresureDiamond()
    {
        return IsShowing( eTutorialType.eTreasure );
    }

    bool IsCurrentStep(eTutorialType type)
    {
        return !IsFinished() && s_tutorialSteps[m_nCurrentStep].m_eTutorialType == type;
    }

    bool IsShowing(eTutorialType type)
    {
        return m_bStepShown && IsCurrentStep( type );
    }

    bool IsStepPassed(eTutorialType type)
    {
        for (int i = 0; i < m_nCurrentStep && i < s_tutorialSteps.Length; ++i)
        {
            if (s_tutorialSteps[i].m_eTutorialType == type)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Timed levels show no step: their win skips the savings and score events that end steps.
    /// </summary>
    bool IsLevelReached(TutorialStateConfig step)
    {
        return !GameManager.s_gameManager.TimedMGR.IsInTimedLevel() && GameManager.s_gameManager.GameRules.GetCurrentLevelNo() >= step.m_nLevel;
    }

    void TryShowCurrentStep()
    {
        if (IsFinished() || m_bStepShown)
        {
            return;
        }

        TutorialStateConfig step = s_tutorialSteps[m_nCurrentStep];
        if (step.m_eTutorialType == eTutorialType.eSavings)
        {
            return;
        }

        if (step.m_eTutorialType == eTutorialType.eTreasure && !m_bTreasureInLevel)
        {
            return;
        }

        if (IsLevelReached( step ))
        {
            ShowStep( step );
        }
    }

    void ShowStep(TutorialStateConfig step)
    {
        m_bStepShown = true;
        if (m_tutorialHUD)
        {
            m_tutorialHUD.Show( step, GameManager.s_gameManager.LocalMGR.GetLocalizedValue( step.m_tutorialText ) );
        }
    }

    void DropShownStep()
    {
        m_bStepShown = false;
        if (m_tutorialHUD)
        {
            m_tutorialHUD.Hide();
        }
    }

    void EndCurrentStep()
    {
        DropShownStep();
        ++m_nCurrentStep;
        SaveData.SaveDataController.SetTutorialState( (byte)m_nCurrentStep );

        if (IsFinished())
        {
            GameManager.s_gameManager.OnTutorialFinished();
        }
        else if (m_bInLevel)
        {
            TryShowCurrentStep();
        }
    }
}
