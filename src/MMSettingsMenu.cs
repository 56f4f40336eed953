/*
 * Main-menu settings panel that adds home, leaderboard and achievements buttons to the base
 * settings menu; each handler plays the shared button sound, then hands off to the game manager or
 * its game rules.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine;

public class MMSettingsMenu : SettingsMenu
{

    public Button m_homeButton;
    public Button m_ldrBButton;
    public Button m_achvButton;

    public override void OnInitialize()
    {
        // Base setup runs first, then the three listeners are attached; calling OnInitialize again
        // would attach each listener a second time.
        base.OnInitialize();
        m_homeButton.onClick.AddListener(OnHomePressed);
        m_ldrBButton.onClick.AddListener(OnLdrbPressed);
        m_achvButton.onClick.AddListener(OnAchivementPressed);
    }

    void OnHomePressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        GameManager.s_gameManager.OnGoToHomePage();
    }

    void OnLdrbPressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        GameManager.s_gameManager.GameRules.ShowLeaderBoardUI();
    }

    void OnAchivementPressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        GameManager.s_gameManager.GameRules.ShowAchievementsUI();
    }

}
