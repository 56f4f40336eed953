using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hard level's countdown display: whole seconds left.
/// </summary>
public class HUDTimer : MonoBehaviour
{
    public Text m_timeText;

    public void ShowSeconds(int nSeconds)
    {
        gameObject.SetActive(true);
        m_timeText.text = nSeconds + "";
    }
}
