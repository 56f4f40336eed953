using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sound switch and close button. MMSettingsMenu adds home, leaderboard and achievements.
/// </summary>
public class SettingsMenu : MonoBehaviour
{
    public Button m_soundButton;
    public Text m_soundText;
    public Button m_closeButton;

    public virtual void OnInitialize()
    {
        m_soundButton.onClick.AddListener(OnSoundPressed);
        m_closeButton.onClick.AddListener(OnClosePressed);

        ShowSoundState(SoundManager.s_soundManager.IsSoundEnabled());
    }

    /// <summary>
    /// The click sound plays after the switch, so it is heard only when sound was turned on.
    /// </summary>
    void OnSoundPressed()
    {
        bool bEnabled = SoundManager.s_soundManager.SwitchSoundState();
        SoundManager.s_soundManager.PlayButtonSound();
        ShowSoundState(bEnabled);
    }

    void OnClosePressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        gameObject.SetActive(false);
    }

    void ShowSoundState(bool bEnabled)
    {
        m_soundText.text = GameManager.s_gameManager.LocalMGR.GetLocalizedValue(bEnabled ? "soundOn" : "soundOff");
    }
}
