using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Home page of scene 0: Play opens the map, No Ads and Restore go to the store through the
/// GameManager. The No Ads button stays hidden once ads are disabled.
/// </summary>
public class HomePageManager : MonoBehaviour
{
    public Button m_playButton;
    public Button m_noAdsButton;
    public Button m_restoreButton;

    /// <summary>
    /// Called once for each load of scene 0: at start, and by GameManager on every later load.
    /// </summary>
    public void Initialize()
    {
        m_playButton.onClick.AddListener(OnPlayPressed);
        m_noAdsButton.onClick.AddListener(OnNoAdsPressed);
        m_restoreButton.onClick.AddListener(OnRestorePressed);

        m_noAdsButton.gameObject.SetActive(!SaveData.SaveDataController.AreAdsDisabled());
    }

    /// <summary>
    /// Store answer for No Ads and Restore.
    /// </summary>
    public void OnNoAdsBought(int id, bool bSuccess)
    {
        if (bSuccess)
        {
            m_noAdsButton.gameObject.SetActive(false);
        }
        else
        {
            SoundManager.s_soundManager.PlayErrorSound();
        }
    }

    void OnPlayPressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        GameManager.s_gameManager.OnGoToMapMenu();
    }

    void OnNoAdsPressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        GameManager.s_gameManager.OnBuyNoAds(OnNoAdsBought);
    }

    void OnRestorePressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        GameManager.s_gameManager.OnRestoreNoAds(OnNoAdsBought);
    }
}
