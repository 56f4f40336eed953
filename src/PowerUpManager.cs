/*
 * Tracks the axe, blueprint and undo power-ups, their cooldowns and which of them is running right
 * now. Each PowerUp counts seconds up from zero after use and records that use through SaveData,
 * so a cooldown survives a restart. During a cooldown a power-up can still be forced by paying
 * gems, and the price falls as the cooldown runs down. StartPU is the entry point: it checks the
 * active bitmask, tutorial gating and cooldown, then starts the effect and sets the type's bit.
 * That bit is cleared later by the axe timer ending, the blueprint closing or the undo rotation
 * callback, while Update ticks the cooldowns and drives the axe timer HUD.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerUp
{
    public float m_fCoolDownTimer;
    public readonly float c_fCoolDownTime;
    public readonly int m_nMaxCost;
    public bool m_bIsInCooldown;
    public byte m_puType;

    /// <summary>
    /// coolDownTime is given in minutes and stored in seconds, so 3.0f becomes 180.
    /// </summary>
    public PowerUp( float coolDownTime, int nMaxCost, byte puType )
    {
        c_fCoolDownTime = coolDownTime * 60.0f;
        m_nMaxCost = nMaxCost;
        m_puType = puType;
    }

    /// <summary>
    /// Resumes a cooldown after a restart by reading the saved value divided by 1000 as seconds
    /// since last use. With a 180 s cooldown, a saved 60000 resumes the timer at 60 s, and 180000
    /// or more leaves the power-up ready. Without a SaveData controller nothing is set, so the
    /// power-up is not in cooldown.
    /// </summary>
    public void OnInitialize()
    {
        if(SaveData.SaveDataController != null)
        {
            double dTimeFromLastUse = SaveData.SaveDataController.GetCooldownForPU( m_puType ) / 1000.0;
            if(dTimeFromLastUse >= c_fCoolDownTime)
            {
                m_bIsInCooldown = false;
            }
            else
            {
                m_bIsInCooldown = true;
                m_fCoolDownTimer = (float)dTimeFromLastUse;
            }
        }
    }

    public bool CanBeUsed()
    {
        return !m_bIsInCooldown;
    }

    /// <summary>
    /// Elapsed time restarts at zero, and the use is recorded so OnInitialize can resume it after a
    /// restart.
    /// </summary>
    public void StartCoolDown()
    {
        m_bIsInCooldown = true;
        m_fCoolDownTimer = 0;
        SaveData.SaveDataController.SetCooldownForPU( m_puType );
    }

    /// <summary>
    /// Setting the timer to the full time makes GetCost return ceil(max * 0) = 0 until the next
    /// use.
    /// </summary>
    public void StopCoolDown()
    {
        m_bIsInCooldown = false;
        m_fCoolDownTimer = c_fCoolDownTime;
        SaveData.SaveDataController.ResetCooldownForPU( m_puType );
    }

    /// <summary>
    /// Price follows the remaining share of the cooldown, rounded up: with max 10 and 180 s, 90 s
    /// elapsed gives ceil(5.0) = 5, 179 s gives ceil(0.06) = 1, and 0 s gives the full 10.
    /// </summary>
    public int GetCost()
    {
        return Mathf.CeilToInt( m_nMaxCost * (1.0f - (m_fCoolDownTimer / c_fCoolDownTime) ) );
    }

    /// <summary>
    /// Advances by the frame's Time.deltaTime and ends the cooldown once elapsed time reaches the
    /// full cooldown.
    /// </summary>
    virtual public void Update( float fDt )
    {
        if (m_bIsInCooldown)
        {
            m_fCoolDownTimer += Time.deltaTime;
            if( m_fCoolDownTimer >= c_fCoolDownTime )
            {
                StopCoolDown();
            }
        }
    }
}

public class PowerUpManager : MonoBehaviour
{
    /// <summary>
    /// Values double as indices into m_powerups and as bit positions in m_activePU, so their order
    /// must match that array.
    /// </summary>
    public enum ePUType : byte
    {
        ePUAxe = 0,
        ePUBluePrint,
        ePUUndo
    }

    public GameGrid m_gameGrid;
    /// <summary>
    /// Bitmask of running power-ups, where type t uses bit 2 &lt;&lt; t: axe 2, blueprint 4, undo
    /// 8.
    /// </summary>
    private int m_activePU;
    public HUDAxeTimer m_axeTimer;
    public HUDBlueprintPU m_bluePrint;
    private bool m_bUpdateAxeTimer;
    /// <summary>
    /// Index 0 must stay an AxePowerUp because the manager casts it to that type.
    /// </summary>
    private readonly PowerUp[] m_powerups = new PowerUp[]
    {
        new AxePowerUp(3.0f,10, (byte)ePUType.ePUAxe),
        new PowerUp(3.0f,10, (byte)ePUType.ePUBluePrint),
        new PowerUp(3.0f,5, (byte)ePUType.ePUUndo),
    };

    /// <summary>
    /// The blueprint HUD callbacks clear the blueprint bit on close and start its cooldown on use.
    /// </summary>
    void Start()
    {
        m_activePU = 0;
        m_bluePrint.RegisterOnCloseDel( OnBluePrintClosed );
        m_bluePrint.RegisterOnUsedDel( OnBluePrintUsed );
        foreach(PowerUp pu in m_powerups)
        {
            pu.OnInitialize();
        }
    }

    /// <summary>
    /// Hides a still-running axe timer and clears every active bit, so the next game starts with no
    /// power-up running.
    /// </summary>
    public void OnGameEnded()
    {
        if (m_bUpdateAxeTimer)
        {
            ((AxePowerUp)m_powerups[(int)ePUType.ePUAxe]).OnDeactivate();
            m_axeTimer.HideAxeTimer();
        }
        m_activePU = 0;
    }

    /// <summary>
    /// Input stays disabled for the whole undo. Each step waits one duct rotation time, registers
    /// the finish callback and turns the duct at nCounter back, counting down to index 0.
    /// </summary>
    IEnumerator RotateToInitial()
    {
        GameManager.s_gameManager.DisableInput();
        {
            int nCounter = m_gameGrid.GetNoOfLastRotatedFinished() - 1;
            while (nCounter >= 0)
            {
                yield return new WaitForSeconds( GameConfigurator.s_gameConfig.m_fDuctRotationTime );                
                GameDuct.RegisterInitalRotFinishedDel( RotationToInitialFinished );
                m_gameGrid.RotateToInitialDuct( nCounter );
                --nCounter;
            }
        }
        GameManager.s_gameManager.EnableInput();
    }

    void Update()
    {
        float fDt = Time.deltaTime;
        foreach (PowerUp pu in m_powerups)
        {
            if (pu.m_bIsInCooldown)
            {
                pu.Update( fDt );
            }
        }

        // Only AxeActiveTimer sets this flag. Once the axe reports it is inactive, the timer is
        // hidden and the axe bit is cleared.
        if (m_bUpdateAxeTimer)
        {
            AxePowerUp axePU = (AxePowerUp)m_powerups[(int)ePUType.ePUAxe];
            if (axePU.IsAxeActive())
            {
                axePU.Update( Time.deltaTime );
                m_axeTimer.UpdateTimer( axePU.GetAxeTimer() );
            }
            else
            {
                DeactivateAxeTimer();
            }
        }
    }

    private void DeactivateAxeTimer()
    {
        m_bUpdateAxeTimer = false;
        AxePowerUp axePU = (AxePowerUp)m_powerups[(int)ePUType.ePUAxe];
        m_axeTimer.UpdateTimer( axePU.GetAxeTimer() );
        m_axeTimer.HideAxeTimer();

        m_activePU &= ~(2 << (int)ePUType.ePUAxe);
        GameManager.s_gameManager.AchievementMGR.OnPowerUpEndUse( ePUType.ePUAxe );
    }

    /// <summary>
    /// The golden state is read before DeactivateGoldenPickAxe clears the saved flag, so one
    /// activation uses up a stored golden pick axe.
    /// </summary>
    void AxeActiveTimer()
    {
        SoundManager.s_soundManager.PlayPUAxeSound();
        AxePowerUp axePU = (AxePowerUp)m_powerups[(int)ePUType.ePUAxe];
        bool bGoldenAxe = IsGoldenAxePU();

        SaveData.SaveDataController.DeactivateGoldenPickAxe();
        axePU.OnAxeActivated( bGoldenAxe );

        m_axeTimer.ShowAxeTimer( axePU.GetAxeTimer(), bGoldenAxe );
        m_bUpdateAxeTimer = true;
    }

    void OnBluePrintClosed()
    {
        m_activePU &= ~(2 << (int)ePUType.ePUBluePrint);
        GameManager.s_gameManager.PauseTimer( false );
    }

    /// <summary>
    /// The blueprint cooldown starts on use, not on show, so closing the blueprint without using it
    /// costs no cooldown.
    /// </summary>
    void OnBluePrintUsed()
    {
        m_powerups[(int)ePUType.ePUBluePrint].StartCoolDown();
    }

    /// <summary>
    /// Unregisters itself so that later rotations do not clear the undo bit again.
    /// </summary>
    private void RotationToInitialFinished( int nCost )
    {
        GameDuct.UnRegisterInitalRotFinishedDel( RotationToInitialFinished );
        m_activePU &= ~(2 << (int)ePUType.ePUUndo);
    }

    /// <summary>
    /// Rejects the call if the type is already running or the tutorial blocks it. In cooldown it
    /// pays GetCoolDownCost in gems, opening the shop if the player is short, and ends the
    /// cooldown. It then starts the effect, sets the bit and notifies GameManager. An undo with no
    /// rotated ducts returns false before any gems are spent.
    /// </summary>
    public bool StartPU( ePUType type )
    {
        if (!CanActivatePU( type ) )
        {
            return false;
        }

        if( !GameManager.s_gameManager.TutorialMGR.CanUsePU( type ) )
        {
            return false;
        }

        if (IsPUInCooldown( type ))
        {
            //No ducts rotated in game, undo wont work
            if (type == ePUType.ePUUndo && m_gameGrid.m_lastRotatedDucts.Count == 0)
            {
                return false;
            }

            if( !GameManager.s_gameManager.GameRules.SpendGems( GetCoolDownCost(type) ) )
            {
                GameManager.s_gameManager.HudManger.OnOpenShop();
                return false;
            }
            m_powerups[(int)type].StopCoolDown();
        }

        switch (type)
        {
            case ePUType.ePUAxe:
                AxeActiveTimer();
                break;
            // Undo starts its cooldown as soon as the rotation back begins; its bit is cleared
            // later by RotationToInitialFinished.
            case ePUType.ePUUndo:
            {
                if (m_gameGrid.m_lastRotatedDucts.Count == 0)
                {
                    return false;
                }

                StartCoroutine( RotateToInitial() );
                m_powerups[(int)ePUType.ePUUndo].StartCoolDown();
                break;
            }
            // Any other type, which here means the blueprint, opens the blueprint HUD.
            default:
                m_bluePrint.OnShow();
                break;
        }
        m_activePU |= (2 << (int)type);
        GameManager.s_gameManager.OnPowerUpUsed( type );
        return true;
    }

    public bool IsPUInCooldown( ePUType type )
    {
        return m_powerups[(int)type].m_bIsInCooldown;
    }

    public float GetCoolDownTimer( ePUType type )
    {
        return m_powerups[(int)type].m_fCoolDownTimer;
    }

    public float GetCoolDownTime( ePUType type )
    {
        return m_powerups[(int)type].c_fCoolDownTime;
    }

    public int GetCoolDownCost( ePUType type )
    {
        return m_powerups[(int)type].GetCost();
    }

    public bool CanActivatePU( ePUType type )
    {
        return ((m_activePU & (2 << (int)type)) == 0);
    }

    public bool IsAxePUActive()
    {
        return ((m_activePU & (2 << (int)ePUType.ePUAxe)) > 0);
    }

    public bool CanOpenToolbox()
    {
        return GameManager.s_gameManager.TutorialMGR.CanOpenToolbox() && !IsAxePUActive();
    }

    /// <summary>
    /// The axe is golden when the tutorial has gems disabled or when SaveData holds a golden pick
    /// axe.
    /// </summary>
    public bool IsGoldenAxePU()
    {
        return (!GameManager.s_gameManager.TutorialMGR.AreGemsEnabled() || SaveData.SaveDataController.IsGoldenPickAxe() );
    }
}
