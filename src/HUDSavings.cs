using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Savings counter. The shown figure always counts towards GameRules.GetSavings() over
/// c_fPourTime; StartPouringAnim adds the coins sound to that count.
/// </summary>
public class HUDSavings : MonoBehaviour
{
    public Text m_savingsText;

    private const float c_fPourTime = 1.0f;

    private long m_nShownSavings;
    private Coroutine m_counting;
    private bool m_bCoinsSound = false;

    public void OnInitialize()
    {
        ShowFigure(GameManager.s_gameManager.GameRules.GetSavings());
        GameManager.s_gameManager.GameRules.RegisterSavingsModified(OnSavingsModified);
    }

    /// <summary>
    /// Called after a gate is bought. GameRules has already told OnSavingsModified, which started a
    /// silent count in the same frame; this gives it the coins sound, or starts it if none runs.
    /// </summary>
    public void StartPouringAnim()
    {
        m_bCoinsSound = true;
        SoundManager.s_soundManager.PlayCoinsSound();
        StartCount();
    }

    /// <summary>
    /// GameRules keeps the listeners of earlier map loads, so a destroyed counter ignores the call.
    /// </summary>
    void OnSavingsModified(long nSavings, int nAdded)
    {
        if (this == null)
        {
            return;
        }

        StartCount();
    }

    /// <summary>
    /// A count that runs already reads the savings each frame, so it ends on the newest figure.
    /// </summary>
    void StartCount()
    {
        if (!isActiveAndEnabled)
        {
            ShowFigure(GameManager.s_gameManager.GameRules.GetSavings());
            StopCoinsSound();
            return;
        }

        if (m_counting == null)
        {
            m_counting = StartCoroutine(CountToSavings());
        }
    }

    IEnumerator CountToSavings()
    {
        long nFrom = m_nShownSavings;
        float fTime = 0.0f;
        while (fTime < c_fPourTime)
        {
            yield return null;
            fTime += Time.deltaTime;

            long nTarget = GameManager.s_gameManager.GameRules.GetSavings();
            float fRatio = Mathf.Clamp01(fTime / c_fPourTime);
            ShowFigure(nFrom + (long)((nTarget - nFrom) * fRatio));
        }

        m_counting = null;
        StopCoinsSound();
    }

    void StopCoinsSound()
    {
        if (m_bCoinsSound)
        {
            m_bCoinsSound = false;
            SoundManager.s_soundManager.StopCoinsSound();
        }
    }

    void ShowFigure(long nSavings)
    {
        m_nShownSavings = nSavings;
        m_savingsText.text = nSavings + "";
    }
}
