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

    /// <summary>
    /// Runs once for each scene that holds it; the menu starts closed.
    /// </summary>
    public void OnInitialize()
    {
        m_button.onClick.AddListener(OnSettingsPressed);
        m_menu.OnInitialize();
        m_menu.gameObject.SetActive(false);
    }

    void OnSettingsPressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        m_menu.gameObject.SetActive(!m_menu.gameObject.activeSelf);
    }
}
