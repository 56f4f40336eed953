/*
 * Drives a horizontally scrolling map built from duct segments. OnInitialize must run first. It
 * measures screen-dependent thresholds and publishes this grid through MMDuct.s_grid so ducts can
 * read its sprites and colours. It then clones segments when there are more than 25 levels, lets
 * each MMDuctGridPart number its ducts in order, switches on timed ducts and fixes the scroll
 * bounds. Update turns pointer drags into an anchored x kept between m_fMaxScrollLimit and 0,
 * coasts with decaying velocity after release, and passes each applied velocity to delegates added
 * through RegisterScrollDelegate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MMDuctGrid : MonoBehaviour 
{
	/// <summary>
	/// Receives the grid's scroll velocity in canvas units per second.
	/// </summary>
	public delegate void OnScroll (float fVelocity);
	/// <summary>
	/// Enabled and disabled sprite pairs and level-number colours that ducts read through
	/// MMDuct.s_grid.
	/// </summary>
	public Sprite m_eStraightEnabled;
	public Sprite m_eStraightDisabled;

	public Sprite m_eBentEnabled;
	public Sprite m_eBentDisabled;

	public Sprite m_eTridentEnabled;
	public Sprite m_eTridentDisabled;
	
	public Sprite m_eLevelDuctEnabled;
	public Sprite m_eLevelDuctDisabled;

	public Sprite m_eLVLDisplayEnabled;
	public Sprite m_eLVLDisplayDisabled;

	public Color m_lvlColorDisabled;
	public Color m_lvlColorEnabled;

	/// <summary>
	/// Segments ordered left to right; OnInitialize appends clones, and the last entry sets the
	/// scroll limit.
	/// </summary>
	public List<MMDuctGridPart> m_ductGrid;

	/// <summary>
	/// Tap tolerance is 2% of screen width and 1% of screen height. On a 1080x1920 screen that is
	/// 21.6 by 19.2 pixels. Set in OnInitialize with the move threshold: the engine gives no screen
	/// size while a component is built.
	/// </summary>
	Vector2 TAP_ERROR;
	/// <summary>
	/// Seconds the pointer must stay inside TAP_ERROR while held before the carried velocity is
	/// cleared.
	/// </summary>
	readonly float c_fTapTime = 0.3f;

	/// <summary>
	/// Half a percent of screen width in pixels (5.4 on a 1080-pixel screen), compared in Update
	/// against the drag after it is scaled by c_fWidthRatio.
	/// </summary>
	float c_fMoveThreshold;
	/// <summary>
	/// Pointer position at press, used for tap tests, and at the previous frame, used for per-frame
	/// drag deltas.
	/// </summary>
	Vector2 m_startScrollPos = new Vector2();
	Vector2 m_previousScrollPos = new Vector2();

	float m_fPanThreshold;
	RectTransform m_rectTransform;
	/// <summary>
	/// Most negative anchored x the grid may reach: the negated x of the last segment.
	/// </summary>
	float m_fMaxScrollLimit;

	float m_fVelocity;
	/// <summary>
	/// Fraction of velocity kept per second of coasting; Update raises it to the frame time.
	/// </summary>
	float m_fDecelerationRate = 0.135f;
	float m_fTapTimer;
	/// <summary>
	/// Canvas units per screen pixel, so pointer movement in pixels becomes anchored-position
	/// movement.
	/// </summary>
	float c_fWidthRatio;

	OnScroll m_onScrollDel;

	public void OnInitialize(ref Vector2 prevPos, ref Vector2 pos)
	{
		// For example, a 1080-wide canvas on a 2160-pixel screen gives 0.5.
		float fCanvasWidth = gameObject.transform.parent.GetComponent<RectTransform> ().rect.width;
		c_fWidthRatio = fCanvasWidth / Screen.width;
		TAP_ERROR = new Vector2 (Screen.width * 0.02f, Screen.height * 0.01f);
		c_fMoveThreshold = Screen.width * 0.005f;

		// Set before any duct is initialized, because ducts read their sprites and colours from
		// this grid.
		MMDuct.s_grid = this;

		//	Initiallize Additional Grids
		if(SaveData.c_noOfLevels > 25)
		{
			// One extra copy of the starting segments per further block of 25 levels: 75 levels
			// gives 75 / 25 - 1 = 2 copies, while 26 to 49 levels give none.
			int nMoreGridSize = (SaveData.c_noOfLevels / 25) - 1;
			int nGateID = 0;
			int nInitialGridSize = m_ductGrid.Count;
			for(; nMoreGridSize > 0; nMoreGridSize--)
			{
				// The current last segment's gate is numbered, and its edge becomes the x offset
				// for the next copy, so each copy continues from the previous one.
				int nGateDuctIndex = m_ductGrid.Count - 1;
				float fGateXPosition = m_ductGrid [nGateDuctIndex].GetGateXPosition ();
				m_ductGrid [nGateDuctIndex].SetGateInfo (nGateID++);

				for(int i = 0; i < nInitialGridSize; i++)
				{
					MMDuctGridPart ductPart = Instantiate (m_ductGrid [i], m_ductGrid[i].transform.parent);
					m_ductGrid.Add (ductPart);
					// Keeps sibling order matching list order.
					ductPart.gameObject.transform.SetSiblingIndex(m_ductGrid.Count - 1);

					RectTransform rectTr = ductPart.GetComponent<RectTransform>();
					Vector2 anchoredPos = rectTr.anchoredPosition;
					anchoredPos.x += fGateXPosition;
					rectTr.anchoredPosition = anchoredPos;
				}
			}

			// Only the final gate gets star data here, marked unlocked with the total star count
			// as its requirement; with 75 levels the earlier gates are 0 and 1 and this one is 2.
			m_ductGrid [m_ductGrid.Count - 1].SetGateInfo(SaveData.SaveDataController.GetGateEarnedStars(nGateID), SaveData.c_totalStars, true, nGateID);
		}

		int nLevelCnt = 0;
		int nTimedLvl = 0;
		int nCurrentLevel = GameManager.s_gameManager.GameRules.GetCurrentLevelNo ();

		Debug.Log ("CURRENT LVVL " + nCurrentLevel);
		for (int i = 0; i < m_ductGrid.Count; i++)
		{
			// Each part continues the running level index from the previous part and returns the
			// next one; the ref positions end up holding the current and previous level's player
			// points in grid coordinates.
			nLevelCnt = m_ductGrid [i].OnInitialize (nLevelCnt, nCurrentLevel, ref nTimedLvl, ref prevPos, ref pos);
		}

		//	Memory Fragment
		int[] timedLvlAvailable = GameManager.s_gameManager.TimedMGR.GetTimedLevelAvailable ();
		if(timedLvlAvailable != null)
		{
			for(int i = 0; i != timedLvlAvailable.Length; ++i)
			{
				// Each pair of timed entries shares a four-segment window: entry 5 scans segments
				// 8 to 11 (5 / 2 * 4 = 8) for the timed duct with ordinal 5 % 2 = 1, with
				// nTimerCount counting timed ducts across those segments.
				int nGridIndex = timedLvlAvailable [i] / 2 * 4;
				int nGridMaxIndex = nGridIndex + 4;
				int nTimerCount = 0;
				for(; nGridIndex < nGridMaxIndex; ++nGridIndex)
				{
					if(m_ductGrid[nGridIndex].EnableTimedLVL(timedLvlAvailable[i] % 2, ref nTimerCount))
						break;
				}
			}
		}

		m_rectTransform = GetComponent<RectTransform> ();

		// Half the grid's own width; OnGoToPlayerPos scrolls so the player point lands here.
		m_fPanThreshold = m_rectTransform.rect.size.x * 0.5f;
		m_fMaxScrollLimit = -m_ductGrid[m_ductGrid.Count - 1].GetComponent<RectTransform> ().anchoredPosition.x;

		// Registered after the segments have counted their level ducts, which OnLevelUnlocked
		// depends on.
		GameManager.s_gameManager.GameRules.RegisterOnLevelUnlocked (OnLevelUnlocked);
	}

	/// <summary>
	/// Finds the segment holding zero-based level nLevelNo by summing level-duct counts, enabling
	/// the pipes of every segment before it. With four level ducts per segment and level 9, 4 &gt;
	/// 9 and 8 &gt; 9 fail and 12 &gt; 9 holds, so segment 2 unlocks its local level 1.
	/// </summary>
	public void OnLevelUnlocked(int nLevelNo)
	{
		int nRuningLevels = 0;
		for(int i = 0; i < m_ductGrid.Count; ++i)
		{
			if (nRuningLevels + m_ductGrid [i].m_nLevelDuctsInPart > nLevelNo) 
			{
				//	Unlock The First Locked Level
				m_ductGrid [i].UnlockLevel (nLevelNo - nRuningLevels);
				return;
			} 
			else
			{
				//	Just Enable Previous Pipes
				m_ductGrid [i].EnablePipes ();
				nRuningLevels += m_ductGrid [i].m_nLevelDuctsInPart;
			}
		}
	}

	/// <summary>
	/// Shifts the grid left so grid x pos.x sits at the pan threshold, capped by the scroll limit.
	/// With threshold 500, limit -3000 and pos.x 1800, the grid moves 1300 left; points at or left
	/// of 500 cause no move. The shift is relative to the current position.
	/// </summary>
	public void OnGoToPlayerPos(Vector2 pos)
	{
		float fDist = Mathf.Min (pos.x - m_fPanThreshold, Mathf.Abs (m_fMaxScrollLimit));
			
		if (fDist > 0)
		{
			Vector2 pos2 = m_rectTransform.anchoredPosition;
			pos2.x -= fDist;
			m_rectTransform.anchoredPosition = pos2;
		}
	}

	/// <summary>
	/// Update invokes the combined delegate without a null check, so register at least one handler
	/// before the grid gets drag input.
	/// </summary>
	public void RegisterScrollDelegate(OnScroll del)
	{
		m_onScrollDel += del;
	}

	/// <summary>
	/// True while the pointer is within TAP_ERROR of the press point on both axes.
	/// </summary>
	private bool IsTapGesture()
	{
		float fYDist = Input.mousePosition.y - m_startScrollPos.y;
		float fXDist = Input.mousePosition.x - m_startScrollPos.x;
		float fAbsoluteX = Mathf.Abs (fXDist);
		float fAbsoluteY = Mathf.Abs (fYDist);
		if(fAbsoluteX < TAP_ERROR.x)
		{
			if(fAbsoluteY < TAP_ERROR.y)
			{
				return true;
			}
		}

		return false;
	}

	void Update()
	{
		float dt = Time.deltaTime;
		// A new press resets the drag origin and the tap timer, but leaves any carried velocity
		// until a drag or a tap clears it.
		if(Input.GetMouseButtonDown(0))
		{
			m_startScrollPos.Set (Input.mousePosition.x, Input.mousePosition.y);
			m_previousScrollPos.Set (m_startScrollPos.x, m_startScrollPos.y);

			m_fTapTimer = 0.0f;
		}

		// A release near the press point horizontally stops coasting, so a tap does not fling the
		// grid.
		if (Input.GetMouseButtonUp (0)) 
		{
			float fXDist = Input.mousePosition.x - m_startScrollPos.x;
			float fAbsoluteX = Mathf.Abs (fXDist);
			if(fAbsoluteX < TAP_ERROR.x)
			{
				m_fVelocity = 0.0f;
			}
		}

		if(Input.GetMouseButton(0))
		{
			float fYDist = Input.mousePosition.y - m_previousScrollPos.y;
			float fXDist = Input.mousePosition.x - m_previousScrollPos.x;
			float fAbsoluteX = Mathf.Abs (fXDist);
			float fAbsoluteY = Mathf.Abs (fYDist);
			// Only frame moves that are mostly horizontal change the position.
			if(fAbsoluteY < fAbsoluteX)
			{
				Vector2 anchoredPos = m_rectTransform.anchoredPosition;
				fAbsoluteX *= c_fWidthRatio;
				fXDist *= c_fWidthRatio;
				anchoredPos.x += fXDist;

				// The move applies only above the threshold and with the new x strictly inside
				// (m_fMaxScrollLimit, 0); otherwise it is dropped and velocity is cleared.
				if (fAbsoluteX > c_fMoveThreshold && anchoredPos.x < 0 && anchoredPos.x > m_fMaxScrollLimit)
				{
					float fVelocity = fXDist / dt;
					// Smooths velocity toward this frame's speed with weight dt * 10, about 0.17
					// at 60 frames per second; Lerp clamps the weight at 1 for frames over 0.1 s.
					m_fVelocity = Mathf.Lerp (m_fVelocity, fVelocity, dt*10);
					m_onScrollDel.Invoke (m_fVelocity);
					m_rectTransform.anchoredPosition = anchoredPos;
				}
				else
				{
					m_fVelocity = 0.0f;
					Debug.Log ("Velocity " + m_fVelocity);
				}
			}

			if(IsTapGesture())
			{
				m_fTapTimer+= Time.deltaTime; 
				if(m_fTapTimer >= c_fTapTime)
				{
					m_fVelocity = 0.0f;
					Debug.Log ("RESET_TAP");
				}
			}
			else
			{
				m_fTapTimer = 0.0f;
			}
			// Stored after processing so the next frame's delta is measured from here.
			m_previousScrollPos.Set (Input.mousePosition.x, Input.mousePosition.y);
		}
		else if(m_fVelocity != 0)
		{
			// Coasting while the button is up, including the release frame; speeds under 1 unit
			// per second stop outright.
			if (Mathf.Abs (m_fVelocity) < 1)
				m_fVelocity = 0.0f;
			else
			{
				// Exponential decay: 1000 units per second falls to about 135 after one second of
				// frames, whatever the frame rate.
				m_fVelocity *= Mathf.Pow (m_fDecelerationRate, dt);
				Vector2 anchoredPos = m_rectTransform.anchoredPosition;
				anchoredPos.x += m_fVelocity * dt;

				// Reaching either bound ends the coast instead of clamping.
				if (anchoredPos.x < 0 && anchoredPos.x > m_fMaxScrollLimit)
				{
					m_rectTransform.anchoredPosition = anchoredPos;
					m_onScrollDel.Invoke (m_fVelocity);
				}
				else
					m_fVelocity = 0.0f;
			}
		}
	}
}
