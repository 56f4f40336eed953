using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the axe power-up while it digs for free: the axe (golden or plain) and the whole seconds
/// left.
/// </summary>
public class HUDAxeTimer : MonoBehaviour
{
    public Image  m_axeImage;
    public Text   m_timeText;
    public Sprite m_axeSprite;
    public Sprite m_goldenAxeSprite;

    public void ShowAxeTimer(float fSeconds, bool bGolden)
    {
        m_axeImage.sprite = bGolden ? m_goldenAxeSprite : m_axeSprite;
        UpdateTimer(fSeconds);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The axe timer may end slightly below zero; it shows as 0.
    /// </summary>
    public void UpdateTimer(float fSeconds)
    {
        m_timeText.text = Mathf.Max(0, Mathf.CeilToInt(fSeconds)) + "";
    }

    public void HideAxeTimer()
    {
        gameObject.SetActive(false);
    }
}
