/*
 * A duct for a time-limited level. Once switched on, it counts a remaining time down each frame,
 * shows it as hh:mm:ss and turns itself off at zero. The component's enabled flag gates the
 * countdown in Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class MMDuctTimedLevel : MMDuct 
{
	public Image m_timerElement;
	public Text m_timer;
	public Image m_levelDuct;
	public Button m_levelEnter;

	int m_nLvlNo;
	/// <summary>
	/// Remaining seconds, fetched in EnableTimedLVL.
	/// </summary>
	double m_fTimer;

	public override void OnInitialize (int nLevelNo, bool bEnabled, int nStars, bool bIsBudgetLVL, bool bIsHardLVL)
	{
		base.OnInitialize (nLevelNo, bEnabled, nStars, bIsBudgetLVL, bIsHardLVL);

		// Here the number is the timed index from MMDuctGridPart, not the level index.
		m_nLvlNo = nLevelNo;
		if (!bEnabled) 
		{
			m_levelDuct.sprite = s_grid.m_eLevelDuctDisabled;
			m_timerElement.gameObject.SetActive (false);
			// Disabling the component stops Update, so a locked duct never counts down.
			enabled = false;
		}
	}

	public void EnableTimedLVL()
	{
		m_levelDuct.sprite = s_grid.m_eLevelDuctEnabled;
		m_timerElement.gameObject.SetActive (true);

		m_fTimer = GameManager.s_gameManager.TimedMGR.GetAvailableTimer (m_nLvlNo);
		DisplayTimer (m_fTimer);

		enabled = true;
		m_levelEnter.onClick.AddListener (OnClickToEnter);
	}

	void OnClickToEnter()
	{
		GameManager.s_gameManager.TimedMGR.OnEnterTimedLevel (m_nLvlNo);
	}

	void DisplayTimer(double timer)
	{
		// Hours below 10 get a leading 0, so 2 hours shows as "02" and 12 hours as "12".
		int h = (int)(timer / 3600);
		// For 3725.4 s, h = 1 leaves 125.4 and m = 2 leaves 5.4, shown as 01:02:05; a slightly
		// negative final value truncates to 00:00:00.
		timer -= h * 3600;
		int m = (int)(timer / 60);
		timer -= m * 60;
		m_timer.text = (h < 10 ? "0" : string.Empty) + h + ":" + (m < 10 ? "0" : string.Empty) + m + ":" + ((int)timer < 10 ? "0" : string.Empty) + (int)timer;
	}

	void DisableTimedLevel()
	{
		m_levelDuct.sprite = s_grid.m_eLevelDuctDisabled;
		m_timerElement.gameObject.SetActive (false);
		m_levelEnter.onClick.RemoveAllListeners ();
		enabled = false;
	}

	/// <summary>
	/// Until EnableTimedLVL loads a value the timer is 0, so an enabled duct's first Update takes
	/// it below zero and switches it off.
	/// </summary>
	void Update()
	{
		m_fTimer -= Time.deltaTime;
		DisplayTimer (m_fTimer);
		if (m_fTimer <= 0)
		{
			DisableTimedLevel ();
		}
	}
}
