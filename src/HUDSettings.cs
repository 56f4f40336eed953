using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings button: opens and closes its menu (MMSettingsMenu on the map, the plain SettingsMenu
/// as the level's pause menu).
/// </summary>
public class HUDSettings : MonoBehaviour
{
    public Button m_button;
    public SettingsMenu m_menu;

    private bool m_bIsMenuInitialized = false;

    /// <summary>
    /// May run more than once (each level load); the menu adds listeners on each of its own
    /// OnInitialize calls, so it is initialized only the first time. The menu starts closed.
    /// </summary>
    public void OnInitialize()
    {
        m_button.onClick.RemoveAllListeners();
        m_button.onClick.AddListener(OnSettingsPressed);

        if (!m_bIsMenuInitialized)
        {
            m_menu.OnInitialize();
            m_bIsMenuInitialized = true;
        }

        m_menu.gameObject.SetActive(false);
    }

    void OnSettingsPressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        m_menu.gameObject.SetActive(!m_menu.gameObject.activeSelf);
    }
}
