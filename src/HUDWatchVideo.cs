/*
 * Wraps a reward-video window. Initialize hands it the reward number, the caller's delegate and
 * this object's OnClose, and routes the close button to the window's own close handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDWatchVideo : MonoBehaviour 
{
	public HUDRewardVideoWindow m_rewardVideoWin;
	public Button               m_closeButton;
	
	public void Initialize(int nRewardNo, HUDRewardVideoWindow.OnRewardClosed del)
	{
		m_rewardVideoWin.Initialize(nRewardNo, del, OnClose);
		m_closeButton.onClick.AddListener(m_rewardVideoWin.OnWindowClosed);
	}

	public void Show()
	{
		m_rewardVideoWin.Show();
		// The window is shown before this holder is activated.
		gameObject.SetActive(true);
	}

	private void OnClose()
	{
		gameObject.SetActive(false);    
	}
}
