using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The offer of a rewarded video: the reward and the Watch button. The No button belongs to the
/// wrapper (HUDWatchVideo), which gives it OnWindowClosed.
/// </summary>
public class HUDRewardVideoWindow : MonoBehaviour
{
    public Text   m_rewardText;
    public Button m_watchButton;

    public delegate void OnRewardClosed(bool bWatch);
    public delegate void OnWindowClose();

    private int m_nReward;
    private OnRewardClosed m_onRewardClosed;
    private OnWindowClose m_onWindowClose;

    public void Initialize(int nReward, OnRewardClosed del, OnWindowClose closeDel)
    {
        m_nReward = nReward;
        m_onRewardClosed = del;
        m_onWindowClose = closeDel;

        m_watchButton.onClick.AddListener(OnWatchPressed);
    }

    public void Show()
    {
        m_rewardText.text = "+" + m_nReward;
        gameObject.SetActive(true);
        GameManager.s_gameManager.DisableInput();
    }

    public void OnWindowClosed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        Answer(false);
    }

    void OnWatchPressed()
    {
        SoundManager.s_soundManager.PlayButtonSound();
        Answer(true);
    }

    /// <summary>
    /// The level takes input again, the answer goes out, then the close callback hides the wrapper.
    /// </summary>
    void Answer(bool bWatch)
    {
        GameManager.s_gameManager.EnableInput();
        m_onRewardClosed(bWatch);
        m_onWindowClose();
    }
}
