/*
 * Runs a timed axe power-up: activation starts a countdown, doubled when golden, which Update
 * lowers each frame until it reaches zero and deactivates the axe.
 */
using UnityEngine;

public class AxePowerUp: PowerUp
{
    public const float s_fAxeActiveTime = 5f; //5 seconds for perma axe
    float m_fAxeTimer;
    bool m_bAxeActive;

    public AxePowerUp(float coolDownTime, int nMaxCost, byte puType) : base(coolDownTime, nMaxCost, puType)
    {
        m_fCoolDownTimer = 0f;
        m_bIsInCooldown = false;
    }

    public void OnDeactivate()
    {
        m_bAxeActive = false;
        // The cooldown starts only while gems are enabled.
        if (GameManager.s_gameManager.TutorialMGR.AreGemsEnabled())
        {
            this.StartCoolDown();
        }
    }

    public float GetAxeTimer()
    {
        return m_fAxeTimer;
    }

    public void OnAxeActivated(bool bIsGolden)
    {
        m_bAxeActive = true;
        m_fAxeTimer = s_fAxeActiveTime;
        if (bIsGolden)
        {
            // A golden axe lasts 10 seconds (5 × 2).
            m_fAxeTimer *= 2;
        }
    }

    public bool IsAxeActive()
    {
        return m_bAxeActive;
    }

    public override void Update(float fDt)
    {
        base.Update(fDt);
        if (m_bAxeActive)
        {
            m_fAxeTimer -= fDt;
            // Clearing the active flag in OnDeactivate stops further countdown after the first
            // frame at or below zero.
            if(m_fAxeTimer <= 0f)
            {
                OnDeactivate();
            }
        }
    }
}
