/*
 * Shows a gate's price on a button and tints the label and lock icon when the gate cannot be
 * bought.
 */
using UnityEngine;
using UnityEngine.UI;

public class MMBuyGateButton : MonoBehaviour
{
    public Button m_buyGate;
    public Text m_buyGateTxt;
    public Image m_lock;

    private static Color s_disabledColor = new Color(0.44f, 0.58f, 0.7f, 1); 
    private bool m_bIsEnabled = false;

    public void SetVisible(bool bVisible)
    {
        gameObject.SetActive(bVisible);
    }

    public void Initialize(int nPrice)
    {
        m_buyGateTxt.text = nPrice + "";
    }

    /// <summary>
    /// Shows the button and registers call for clicks even when disabled. Each call adds another
    /// listener, and enabling does not restore colors that were tinted earlier.
    /// </summary>
    public void SetEnabled(bool bEnabled, UnityEngine.Events.UnityAction call)
    {
        SetVisible(true);
        // Add Click
        m_buyGate.onClick.AddListener(call);

        m_bIsEnabled = bEnabled;
        if (!bEnabled)
        {
            m_buyGateTxt.color = s_disabledColor;
            m_lock.color = s_disabledColor;
        }
    }

    public void Disable()
    {
        m_buyGateTxt.color  = s_disabledColor;
        m_lock.color        = s_disabledColor;
        m_bIsEnabled        = false;
    }

    public bool IsDeactivated() { return !m_bIsEnabled; }
}
