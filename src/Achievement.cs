/*
 * Tracks one achievement's progress toward a fixed target. Subclasses override the empty
 * game-event hooks, change m_nCurrentValue and then call OnProgressUpdated. That method saves the
 * new value through SaveDataController and, while the achievement is still locked, reports the
 * gain to GameRules and fires s_unlockDelegate once the target is reached. Load restores the saved
 * value first.
 */
using static SaveData;
using UnityEngine;

public class Achievement
{
    protected readonly int m_nTarget;
    protected int m_nCurrentValue;
    protected bool m_bIsUnlocked;
    protected int m_nId;
    protected string m_strID;
    static public OnAchievementUnlocked s_unlockDelegate;

    public Achievement(int id ,int nTarget, string name)
    {
        m_nId = id;
        m_nTarget = nTarget;
        m_strID = name;
    }

    public void Load(int nCurrentValue)
    {
        m_nCurrentValue = nCurrentValue;
        // An achievement loaded at or past its target starts unlocked, so its unlock delegate is
        // never fired again.
        m_bIsUnlocked = m_nTarget <= m_nCurrentValue;
    }

    public bool IsUnlocked()
    {
        return m_bIsUnlocked;
    }

    protected void OnProgressUpdated()
    {
        // The gain is the new value minus the saved one. For example, saved 3 and current 5 gives
        // 2 steps. It must be read before the next line overwrites the saved value.
        int nSteps = m_nCurrentValue - SaveDataController.GetProgressForAchivement(m_nId);
        SaveDataController.UpdateAchivementProgress(m_nId, m_nCurrentValue);

        // Progress is still saved after unlocking, but it is no longer reported.
        if (!m_bIsUnlocked)
        {
            GameManager.s_gameManager.GameRules.IncrementAchievement(m_strID, nSteps);
            m_bIsUnlocked = (m_nTarget <= m_nCurrentValue);
            if (m_bIsUnlocked)
            {
                // The delegate is invoked without a check, so it must be assigned before any
                // achievement can unlock.
                s_unlockDelegate(m_strID);
            }
        }
    }


    virtual public void OnPowerUpUsed(PowerUpManager.ePUType type)
    {
    }

    virtual public void OnPowerUpEndUse(PowerUpManager.ePUType type)
    {

    }

    virtual public void OnTreasureFound()
    {
    }

    virtual public void OnGameEnded(int nStarsEarned, int nLevel, int nSavings)
    {
    }

    virtual public void OnEnterLevel(int nLevelNo)
    {

    }
    virtual public void OnSavingsModified(int nAdded)
    {

    }

    public delegate void OnAchievementUnlocked(string name);
}
