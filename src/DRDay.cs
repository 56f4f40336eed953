/*
 * Builds one card of the daily-reward strip as a past, current or future day. Its sprites and
 * colours come from the window registered through the static SetDailyWindow, so that call must
 * come before Initialize. The current day also runs a delayed stamp animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DRDay : MonoBehaviour 
{
	public Image        m_dayBkg;
	public Text         m_dayText;
	public Image        m_giro;
	public Image        m_background;
	public Image        m_endImage;
	public GameObject   m_collected;
	public GameObject   m_inactiveOverlay;
	public DRReward     m_gems;
	public DRReward     m_coins;

	/// <summary>
	/// Shared by every card; DailyRewardWindow.ShowReward sets it before any card is initialized.
	/// </summary>
	private static DailyRewardWindow s_dailyWindow;
	//#################################
	public static void SetDailyWindow(DailyRewardWindow window)
	{
		s_dailyWindow = window;
	}

	public void Initialize(bool bIsCurrentDay, bool bIsPreviousDay, int nDayNo, int nGems, int nCoins)
	{
		m_dayText.text = GameManager.s_gameManager.LocalMGR.GetLocalizedValue("day") + nDayNo;
		m_inactiveOverlay.SetActive(false);
		m_collected.SetActive(false);
		// The current-day test wins over the previous-day one, so a card flagged as both is drawn
		// as current.
		if(bIsCurrentDay)
		{
			m_dayText.color = s_dailyWindow.m_activeDayColor;
			m_background.color = s_dailyWindow.m_prevDayColor;
			m_dayBkg.sprite = s_dailyWindow.m_currentDaySprite;
			m_giro.sprite = s_dailyWindow.m_curGiroSprite;
			StartCoroutine(CurrentDayAnimation());
		}else if(bIsPreviousDay)
		{
			m_dayText.color = s_dailyWindow.m_prevDayColor;
			m_background.color = s_dailyWindow.m_activeDayColor;
			m_dayBkg.sprite = s_dailyWindow.m_DaySprite;
			m_giro.sprite = s_dailyWindow.m_prevGiroSprite;
			m_collected.SetActive(true);  
		}else
		{
			m_dayText.color = s_dailyWindow.m_inactiveDayColor;
			m_gems.SetTextColor(s_dailyWindow.m_inactiveDayColor);
			m_coins.SetTextColor(s_dailyWindow.m_inactiveDayColor);
			m_background.color = Color.black;
			m_dayBkg.sprite = s_dailyWindow.m_DaySprite;
			m_giro.sprite = s_dailyWindow.m_futureGiroSprite;
			m_endImage.sprite = s_dailyWindow.m_endDisabled;
			m_inactiveOverlay.SetActive(true);
		}
		// A coin count of zero hides the coin reward, while gems are always shown. Above 50 coins
		// or 30 gems the multiple-item art is used.
		if(nCoins > 0)
		{
			m_coins.Initialize(nCoins > 50, nCoins);
		}else
		{
			m_coins.Hide();
		}
		m_gems.Initialize(nGems > 30, nGems);
	}

	private IEnumerator CurrentDayAnimation()
	{
		// The stamp appears a second after the card is set up, followed by the sound and the
		// animator flag.
		yield return new WaitForSeconds(1.0F);
		m_collected.SetActive(true);
		SoundManager.s_soundManager.PlayStampSound();
		GetComponent<Animator>().SetBool("bCollected", true);
	}
}
