/*
 * Drives Appodeal ads: interstitials after won games and two rewarded videos. The fail video gives
 * coins and the score video gives savings. Initialize must run before the rest, and OnGameStarted
 * binds the two HUD offer windows. Both offers share the SDK's rewarded-video callbacks, so
 * m_bRewardFail records which offer started the current video, and the finish or close callback
 * routes to the matching delegate. The interstitial and score counters are saved through
 * SaveDataController, while the fail counter lives only for the current attempt.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine.Purchasing;

public class AdsManager : MonoBehaviour, IRewardedVideoAdListener {

    const string c_appodealString = "YOUR_APPODEAL_APP_KEY";

    HUDWatchVideo m_hudWatch;
    HUDScoreRewardVideo m_scoreWatch;

    int m_interstitalCounter;
    int m_failRewardCounter;
    int m_winRewardCounter;

    const int c_scoreRewardSavings = 200;
    const int c_failRewardCoins = 150;
    bool m_bRewardFail;

    public delegate void OnFailRewardClosed(bool bGiveReward, int nReward);
    OnFailRewardClosed m_onFailRewardClosed;

    public delegate void OnScoreRewardClosed(bool bGiveReward, int nReward);
    OnScoreRewardClosed m_onScoreRewardClosed;

    bool m_bAdsEnabled;
    bool m_bCanShowAds;

    public void Initialize(OnFailRewardClosed del, OnScoreRewardClosed del2)
    {
        Appodeal.disableLocationPermissionCheck();
        Appodeal.disableWriteExternalStoragePermissionCheck();

        m_bAdsEnabled = !SaveData.SaveDataController.AreAdsDisabled();
        UnityEngine.Debug.Log("Ads Manager ads enabled " + m_bAdsEnabled);
        // Interstitials are requested only while ads are enabled; rewarded videos are always
        // requested.
        Appodeal.initialize(c_appodealString, m_bAdsEnabled == true ? Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO : Appodeal.REWARDED_VIDEO);
        Appodeal.setRewardedVideoCallbacks(this);

        m_interstitalCounter = SaveData.SaveDataController.GetPlayIntetstitalCounter();
        m_failRewardCounter = 0;
        m_winRewardCounter = SaveData.SaveDataController.GetScoreRewardCounter();

        m_onFailRewardClosed = del;
        m_onScoreRewardClosed = del2;
    }

    /// <summary>
    /// This only clears the flag and saves it. After this call, OnGameEndedWin stops showing
    /// interstitials.
    /// </summary>
    public void DisableAds()
    {
        m_bAdsEnabled = false;
        SaveData.SaveDataController.SetAdsDisabled();
    }
    public void OnReplay()
    {
        m_failRewardCounter = 0;
    }

    public void OnGameStarted()
    {
        m_hudWatch = GameManager.s_gameManager.HudManger.m_watchVideo;
        // The HUD window reports the player's choice back to OnWatchVideoClosed.
        m_hudWatch.Initialize(c_failRewardCoins, OnWatchVideoClosed);

        m_scoreWatch = GameManager.s_gameManager.HudManger.m_scoreWindow.m_rewardVideo;
        m_scoreWatch.Initialize(c_scoreRewardSavings, OnWatchVideoScore);
        m_failRewardCounter = 0;

        // No interstitials are shown until the saved last unlocked level is at least 7.
        m_bCanShowAds = SaveData.SaveDataController.GetLastLevelUnlocked() >= 7;
    }
    public void OnGameEndedWin()
    {
        if (!GameManager.s_gameManager.TutorialMGR.IsFinished())
            return;

        if (m_bAdsEnabled && m_bCanShowAds)
        {
            UnityEngine.Debug.Log("Interstial " + m_interstitalCounter);
            // The counter advances on every eligible win whether or not an ad was loaded. With
            // counts 0 and 4 an ad is shown, and with 1 to 3 it is skipped, so a slot missed
            // because nothing had loaded is lost rather than deferred.
            if (Appodeal.isLoaded(Appodeal.INTERSTITIAL) && m_interstitalCounter % 4 == 0)
            {
                Appodeal.show(Appodeal.INTERSTITIAL);
            }

            m_interstitalCounter++;
            SaveData.SaveDataController.SetInterstitalCounter(m_interstitalCounter);
        }
        // This counter grows on every win after the tutorial, even when ads are disabled or the
        // level gate is not met.
        m_winRewardCounter++;
        SaveData.SaveDataController.SetScoreRewardCounter(m_winRewardCounter);

    }

    public bool CanShowFailRewardVideo()
    {
        if (!GameManager.s_gameManager.TutorialMGR.IsFinished())
            return false;

        // The fail offer is allowed once per attempt: ShowFailRewardVideo sets the counter to 1,
        // and only OnReplay or OnGameStarted clear it.
        return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO) && m_failRewardCounter == 0;
    }

    public bool CanShowWinRewardVideo()
    {
        // The score offer becomes available after at least two wins since the counter was last
        // cleared.
        return m_winRewardCounter >= 2 && Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }

    /// <summary>
    /// If the offer cannot be shown, the score window's close path runs instead, so the flow after
    /// the score window still continues.
    /// </summary>
    public void ShowWinRewardVideo()
    {
        if (CanShowWinRewardVideo())
        {
            m_scoreWatch.Show();
            // Clearing here means that even a declined offer uses up the two-win wait.
            m_winRewardCounter = 0;
            SaveData.SaveDataController.SetScoreRewardCounter(m_winRewardCounter);
        }
        else
            m_scoreWatch.OnClose();
    }

    /// <summary>
    /// Returns whether the fail offer window was opened, so the caller can go on without it when
    /// false.
    /// </summary>
    public bool ShowFailRewardVideo()
    {
        if (CanShowFailRewardVideo())
        {
            m_hudWatch.Show();
            m_failRewardCounter = 1;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Called by the score window with the player's answer. Declining, or having no loaded video,
    /// reports no reward at once.
    /// </summary>
    public void OnWatchVideoScore(bool bShowAd)
    {
        if (bShowAd)
        {
            // This must be set before the show call so that the SDK callbacks route to the score
            // delegate.
            m_bRewardFail = false;

            if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
            {
                Appodeal.show(Appodeal.REWARDED_VIDEO);
                m_winRewardCounter = 0;
                SaveData.SaveDataController.SetScoreRewardCounter(m_winRewardCounter);
            }
            else
                m_onScoreRewardClosed(false, 0);
        }
        else
            m_onScoreRewardClosed(false, 0);

    }
    public void OnWatchVideoClosed(bool bShowAd)
    {
        if (bShowAd)
        {
            // This marks the running video as the fail offer for onRewardedVideoClosed and
            // onRewardedVideoFinished.
            m_bRewardFail = true;

            if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
                Appodeal.show(Appodeal.REWARDED_VIDEO);
            else
                m_onFailRewardClosed(false, 0);
        }
        else
            m_onFailRewardClosed(false, 0);

    }

    /// <summary>
    /// A video closed before finishing gives no reward. A finished video is paid in
    /// onRewardedVideoFinished instead.
    /// </summary>
    public void onRewardedVideoClosed(bool finished)
    {
        if (!finished)
        {
            if(m_bRewardFail)
                m_onFailRewardClosed(false, 0);
            else
                m_onScoreRewardClosed(false, 0);
        }
        UnityEngine.Debug.Log("onRewardedVideoClosed " + finished);
    }

    public void onRewardedVideoFailedToLoad()
    {
    }

    /// <summary>
    /// The SDK's amount and name are ignored; the reward is one of the two fixed constants chosen
    /// by m_bRewardFail.
    /// </summary>
    public void onRewardedVideoFinished(int amount, string name)
    {
        if (m_bRewardFail)
        {
            m_onFailRewardClosed(true, c_failRewardCoins);
        }
        else
        {
            m_onScoreRewardClosed(true, c_scoreRewardSavings);
        }
        UnityEngine.Debug.Log("onRewardedVideoFinished");
    }

    public void onRewardedVideoLoaded()
    {
        UnityEngine.Debug.Log("REWARD LOADED");       
    }

    public void onRewardedVideoShown()
    {
        UnityEngine.Debug.Log("onRewardedVideoShown");
    }
}
