using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup of a treasure found at a duct: the coins or gems icon and the amount, for c_fShowTime.
/// </summary>
public class HUDTesure : MonoBehaviour
{
    public Image  m_icon;
    public Text   m_amountText;
    public Sprite m_coinsSprite;
    public Sprite m_gemsSprite;

    private const float c_fShowTime = 2.0f;

    /// <summary>
    /// The object is activated before the hiding coroutine starts, since an inactive object runs
    /// none. A second find restarts the time.
    /// </summary>
    public void Show(bool bCoins, int nNo, Vector3 position)
    {
        m_icon.sprite = bCoins ? m_coinsSprite : m_gemsSprite;
        m_amountText.text = "+" + nNo;
        transform.position = position;

        gameObject.SetActive(true);
        SoundManager.s_soundManager.PlayTreasureSound();

        StopAllCoroutines();
        StartCoroutine(HideLater());
    }

    IEnumerator HideLater()
    {
        yield return new WaitForSeconds(c_fShowTime);
        gameObject.SetActive(false);
    }
}
