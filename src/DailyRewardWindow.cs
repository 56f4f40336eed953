/*
 * Opens the daily-bonus window and clones a day-card template into a horizontal strip that reaches
 * at least two days past the current one. Each card is filled with its reward, and the strip is
 * shifted so the current day is visible. Update lets the player drag the strip sideways, keeps it
 * between zero and a negative limit, and keeps it sliding with decaying velocity after release.
 * Closing hides the window and calls the delegate given to ShowReward.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DailyRewardWindow : MonoBehaviour 
{
	public Text         m_dailyTitle;
	public Sprite       m_DaySprite; 
	public Sprite       m_currentDaySprite;
	public Sprite       m_prevGiroSprite;
	public Sprite       m_curGiroSprite; 
	public Sprite       m_futureGiroSprite; 
	public Sprite       m_endDisabled;
	public Sprite       m_endEnabled;
	public Color        m_prevDayColor; 
	public Color        m_activeDayColor;
	public Color        m_inactiveDayColor;
	public Button       m_closeButton;
	public RectTransform m_dailyRect;

	public List<DRDay>     m_days;

	private Vector2 m_startScrollPos = new Vector2();
	private Vector2 m_previousScrollPos = new Vector2();
	/// <summary>
	/// The most negative x the strip may reach: the rect width minus the right edge of the last
	/// card. It is negative when the cards overflow the rect.
	/// </summary>
	private float m_fScrollUpLimit = 0;
	private float m_fVelocity;
	private float m_fTapTimer = 0.0F;

	/// <summary>
	/// Velocity is multiplied by 0.135 raised to the frame time, so about 13.5% of it remains after
	/// one second whatever the frame rate.
	/// </summary>
	private readonly float m_fDecelerationRate = 0.135f;	
	// Set when the window is shown: the engine gives no screen size while a component is built.
	private Vector2 TAP_ERROR;
	private readonly float  c_fTapTime = 0.3F;

	//######################

	public delegate void OnRewardWindowClose();
	private OnRewardWindowClose m_onRewardClose;

	public void ShowReward(int nCurrentDay, OnRewardWindowClose del)
	{
		// On a 1920x1080 screen this gives a tap tolerance of 38.4 by 10.8 pixels.
		TAP_ERROR = new Vector2(Screen.width * 0.02F, Screen.height * 0.01F);
		m_dailyTitle.text = GameManager.s_gameManager.LocalMGR.GetLocalizedValue("dailyBonus");		
		m_onRewardClose = del;
		DRDay.SetDailyWindow(this);

		gameObject.SetActive(true);
		m_closeButton.onClick.AddListener(OnCloseWindow);

		GameManager.s_gameManager.GameRules.OnRewardOpened();		
		//######################
		//Generate Days
		int nDaysRequired = Mathf.Max(7, nCurrentDay + 2);
		DRDay dayTemplate = m_days[0];
		RectTransform dayRect = m_days[0].GetComponent<RectTransform>();
		float rectWidth = dayRect.rect.width;
		float xPos = dayRect.anchoredPosition.x + (rectWidth * 1.1F); 
		// m_days[i] is the clone just added only while the list starts out holding the template
		// alone.
		for(int i = 1; i <= nDaysRequired; i++)
		{
			m_days.Add(Instantiate(dayTemplate, dayTemplate.transform.parent));

			int index = i;
			// Days past the end of the reward table cycle through entries 7, 8 and 9. With a
			// ten-entry table, i = 10 uses 7, 12 uses 9 and 13 uses 7 again.
			if(i >= GameRules.s_dailyRewards.Length)
			{
				index = 7 + ((i - 7) % 3);
			}

			DailyReward dailyReward = GameRules.s_dailyRewards[index];
			RectTransform currdayRect = m_days[i].GetComponent<RectTransform>();
			Vector2 pos = currdayRect.anchoredPosition;
			pos.x = xPos;
			currdayRect.anchoredPosition = pos;
			xPos += (rectWidth * 1.1F);
			m_days[i].Initialize(               (i == nCurrentDay) ,
												(i < nCurrentDay ) ,
												(i + 1)            ,
												dailyReward.m_nGems ,
												dailyReward.m_nCoins);
		}
	    
		// The template becomes day 1 and is set up after the loop, so the clones are copied from
		// it before it is initialized.
		m_days[0].Initialize(0 == nCurrentDay, 0 < nCurrentDay, 1, GameRules.s_dailyRewards[0].m_nGems, GameRules.s_dailyRewards[0].m_nCoins);

		//######################
		//Set up the sliding system and make sure that the current day is inside the rect
		RectTransform curRect = m_days[nCurrentDay].GetComponent<RectTransform>();
		float currDayPos = curRect.anchoredPosition.x + curRect.rect.size.x * 0.5F;
		//Max Scroll position needed 

		m_fScrollUpLimit = m_days[m_days.Count - 1].GetComponent<RectTransform>().anchoredPosition.x + curRect.rect.size.x;
		m_fScrollUpLimit = m_dailyRect.rect.size.x - m_fScrollUpLimit;

		float rightCorner = m_dailyRect.anchoredPosition.x + m_dailyRect.rect.size.x * 0.5F;
		// If the current card's centre lies right of the rect's horizontal midpoint, the strip
		// moves left by the excess, clamped so it never passes the scroll limit.
		if(currDayPos > rightCorner)
		{
			Vector2 pos = m_dailyRect.anchoredPosition;
			pos.x += rightCorner - currDayPos;
			
			if(pos.x < m_fScrollUpLimit)
			{
				pos.x = m_fScrollUpLimit;   
			}
			m_dailyRect.anchoredPosition = pos;
		}	
	}

	private void OnCloseWindow()
	{
		SoundManager.s_soundManager.PlayButtonSound();
		gameObject.SetActive(false);
		m_onRewardClose();		
	}

	private bool IsTapGesture()
	{
		// A press counts as a tap only while the pointer stays within TAP_ERROR of the press point
		// on both axes.
		float y =  (Input.mousePosition.y - m_startScrollPos.y);
		float x =  (Input.mousePosition.x - m_startScrollPos.x);

		float absTapX = Mathf.Abs(x);
		float absTapY = Mathf.Abs(y);
		if(absTapX < TAP_ERROR.x)
		{
			if(absTapY < TAP_ERROR.y)
			{
				return (true);
			}
		}
		return (false);
	}

	//##############################
	void Update ()
	{
		float dt = Time.deltaTime;

		if(Input.GetMouseButtonDown(0))
		{
			m_startScrollPos.Set(Input.mousePosition.x, Input.mousePosition.y);
			m_previousScrollPos.Set(m_startScrollPos.x, m_startScrollPos.y);	
			m_fTapTimer = 0.0F;
		}

		if(Input.GetMouseButtonUp(0))
		{
			float x =  (Input.mousePosition.x - m_startScrollPos.x);

			float absTapX = Mathf.Abs(x);
			// Releasing near the horizontal press point stops any inertia.
			if(absTapX < TAP_ERROR.x)
			{
				Debug.Log("Reset VELOCITY");
				m_fVelocity = 0.0f;				
			}
		}

		if(Input.GetMouseButton(0))
		{
			float fDiffPosY = (Input.mousePosition.y - m_previousScrollPos.y);//this is used just to see whether we are trying to scroll horizontally
			float fDiffPosX = (Input.mousePosition.x - m_previousScrollPos.x);
			float fAbsX = Mathf.Abs(fDiffPosX);
			float fAbsY = Mathf.Abs(fDiffPosY);

			if(fAbsY < fAbsX && fAbsX > 0.1F)//Check to see if we are getting intentional scrolling in horizontal axis, otherwise we ignore it
			{
				Vector2 pos = m_dailyRect.anchoredPosition;
				pos.x += fDiffPosX;

				// A drag that would put the strip at or past zero or the limit is dropped and
				// stops inertia, rather than being clamped.
				if(pos.x < 0.0F && pos.x > m_fScrollUpLimit)
				{                   
					float fVelocity = fDiffPosX / dt;
					// The pointer speed in pixels per second is smoothed into m_fVelocity, which
					// carries the strip on after release.
					m_fVelocity = Mathf.Lerp(m_fVelocity, fVelocity, dt * 10);
					m_dailyRect.anchoredPosition = pos;
				}else
				{
					m_fVelocity = 0.0F;
					Debug.Log("Velocity " + m_fVelocity);
				}
			}

			if(IsTapGesture())
			{
				m_fTapTimer += Time.deltaTime;
				// Holding the pointer still for 0.3 seconds cancels inertia, so a press-and-hold
				// stops the strip.
				if(m_fTapTimer >= c_fTapTime)
				{
					m_fVelocity = 0.0F;
					Debug.Log("RESET_TAP");
				}
			}else
			{
				m_fTapTimer = 0;
			}

			m_previousScrollPos.Set(Input.mousePosition.x, Input.mousePosition.y);
		}
		if(m_fVelocity != 0.0F)
		{
			// Slow down over time
			if (Mathf.Abs(m_fVelocity) < 1.0F)
			{
				m_fVelocity = 0.0F;
				return;
			}
			m_fVelocity *= Mathf.Pow(m_fDecelerationRate, dt);

			Vector2 pos = m_dailyRect.anchoredPosition;
			pos.x += m_fVelocity * dt;
			if(pos.x < 0.0F && pos.x > m_fScrollUpLimit)
			{
				m_dailyRect.anchoredPosition = pos;
			}else
			{
				m_fVelocity = 0.0F;
			}
		}
	}
}
