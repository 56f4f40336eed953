using UnityEngine;

public class HardLevelManager : MonoBehaviour
{
    /// <summary>
    /// Timer display set in the Inspector, since it is public and not assigned here.
    /// </summary>
    public HUDTimer m_timer;

    private bool m_bIsActive;
    private int m_nPauseCount;
    private float m_fTimer;

    private const int c_nClockSeconds = 5;
    private const int c_nAlarmSeconds = 3;

    private int m_nShownSecond;

    /// <summary>
    /// Starts the count from the level's time; a replay starts it afresh, with no pause held.
    /// </summary>
    public void StartTimer()
    {
        SoundManager.s_soundManager.StopAlarmSound();
        m_fTimer = GameManager.s_gameManager.GameRules.GetHardLevelTime();
        m_nPauseCount = 0;
        m_bIsActive = true;
        m_nShownSecond = Mathf.CeilToInt(m_fTimer);
        m_timer.ShowSeconds(m_nShownSecond);
    }

    public void StopTimer()
    {
        if (m_bIsActive)
        {
            m_bIsActive = false;
            SoundManager.s_soundManager.StopAlarmSound();
        }
    }

    /// <summary>
    /// Pauses nest: each PauseTimer(true) needs its PauseTimer(false) before the count goes on. The
    /// alarm holds with the count.
    /// </summary>
    public void PauseTimer(bool bPause)
    {
        if (bPause)
        {
            m_nPauseCount++;
            if (m_nPauseCount == 1 && IsAlarmOn())
            {
                SoundManager.s_soundManager.PauseAlarmSound(true);
            }
        }
        else if (m_nPauseCount > 0)
        {
            m_nPauseCount--;
            if (m_nPauseCount == 0 && IsAlarmOn())
            {
                SoundManager.s_soundManager.PauseAlarmSound(false);
            }
        }
    }

    bool IsAlarmOn()
    {
        return m_bIsActive && m_nShownSecond <= c_nAlarmSeconds;
    }

    /// <summary>
    /// Counts only while the level is played: not paused and with input on (not during the pan to
    /// the level, an undo, or after the level has ended). Each new whole second of the last five
    /// ticks the clock; the alarm starts with three seconds left.
    /// </summary>
    void Update()
    {
        if (!m_bIsActive || m_nPauseCount > 0 || !GameManager.g_bIsInputEnabled)
        {
            return;
        }

        m_fTimer -= Time.deltaTime;
        if (m_fTimer <= 0.0f)
        {
            m_fTimer = 0.0f;
            m_timer.ShowSeconds(0);
            SoundManager.s_soundManager.StopAlarmSound();
            m_bIsActive = false;
            GameManager.s_gameManager.OnGameEndedNoTimeLeft();
            return;
        }

        int nSecond = Mathf.CeilToInt(m_fTimer);
        if (nSecond != m_nShownSecond)
        {
            m_nShownSecond = nSecond;
            m_timer.ShowSeconds(nSecond);

            if (nSecond <= c_nClockSeconds)
            {
                SoundManager.s_soundManager.PlayClockSound();
            }

            if (nSecond == c_nAlarmSeconds)
            {
                SoundManager.s_soundManager.PlayAlarmSound();
            }
        }
    }
}
