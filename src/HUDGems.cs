using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gems counter; its button hands the click to the owner (the map opens the shop).
/// </summary>
public class HUDGems : MonoBehaviour
{
    public delegate void OnGemsClicked();

    public Text m_gemsText;
    public Button m_button;

    private OnGemsClicked m_onGemsClicked;

    public void OnInitialize(OnGemsClicked del)
    {
        m_onGemsClicked = del;
        m_button.onClick.AddListener(OnButtonPressed);

        ShowGems(GameManager.s_gameManager.GameRules.GetGemsNo());
        GameManager.s_gameManager.GameRules.RegisterGemsModified(OnGemsModified);
    }

    void OnButtonPressed()
    {
        if (m_onGemsClicked != null)
        {
            m_onGemsClicked();
        }
    }

    void OnGemsModified(long nGems)
    {
        ShowGems(nGems);
    }

    void ShowGems(long nGems)
    {
        m_gemsText.text = nGems + "";
    }
}
