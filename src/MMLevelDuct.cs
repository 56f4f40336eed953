/*
 * A level entry on the map showing the level number, star plaque, budget marker and a locked or
 * unlocked look. Clicks go to loading the level or to an error sound, and GetPlayerPos gives where
 * the player marker stands beside it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MMLevelDuct : MMDuct 
{
	public Text m_LevelNo;
	public MMStarPlaque m_starPlaque;
	public Image m_levelDuct;
	public GameObject m_levelDisplay;
	public Image m_budget;
	int m_nLevelNo;

	public override void OnInitialize(int nLevelNo, bool bEnabled, int nStars, bool bIsBudgetLVl, bool bIsHardLVL)
	{
		base.OnInitialize (nLevelNo, bEnabled, nStars, bIsBudgetLVl, bIsHardLVL);

		m_budget.gameObject.SetActive (bIsBudgetLVl);

		// Locked levels still show their stars, or the hard marker when flagged hard.
		if (!bEnabled) 
		{
			m_levelDuct.sprite = s_grid.m_eLevelDuctDisabled;
			m_levelDisplay.GetComponent<Image> ().sprite = s_grid.m_eLVLDisplayDisabled;
			m_LevelNo.color = s_grid.m_lvlColorDisabled;

			if (bIsHardLVL) 
			{
				m_starPlaque.ShowHardIndicator ();
			} 
			else
			{
				m_starPlaque.OnInitialize (nStars);
			}

			m_levelDisplay.GetComponent<Button> ().onClick.AddListener (OnLevelClickedDisabled);
		}
		else
		{
			m_levelDisplay.GetComponent<Button> ().onClick.AddListener (OnLevelClick);
			// An unlocked hard level shows the hard marker only while it has no stars.
			if(nStars == 0 && bIsHardLVL)
			{
				m_starPlaque.ShowHardIndicator ();
			}
			else
			{
				m_starPlaque.OnInitialize (nStars);
			}
		}
			
		m_nLevelNo = nLevelNo;
		// Shown one-based: index 0 reads 1.
		m_LevelNo.text = (nLevelNo + 1) + string.Empty;
	}

	public void UnlockLevel()
	{
		m_levelDuct.sprite = s_grid.m_eLevelDuctEnabled;
		m_levelDisplay.GetComponent<Image> ().sprite = s_grid.m_eLVLDisplayEnabled;
		m_LevelNo.color = s_grid.m_lvlColorEnabled;
		// Swaps the locked-click listener added during initialization for the level's own.
		m_levelDisplay.GetComponent<Button> ().onClick.RemoveListener (OnLevelClickedDisabled);
		m_levelDisplay.GetComponent<Button> ().onClick.AddListener (OnLevelClick);

		// Zero stars hides the plaque.
		m_starPlaque.OnInitialize(0);
	}

	void OnLevelClick()
	{
		GameManager.s_gameManager.LoadLevel (m_nLevelNo);
		SoundManager.s_soundManager.PlayButtonSound ();
	}

	void OnLevelClickedDisabled()
	{
		SoundManager.s_soundManager.PlayErrorSound ();
	}

	/// <summary>
	/// Point beside the level display in the segment's coordinates. The children's y offsets become
	/// x offsets at 270 or 90 degrees and are subtracted at 180; every other angle, including 0,
	/// uses the last branch. With rotation 0, duct at (100, 50), duct child y 30, display y 40 and
	/// display height 80, y = 50 + 30 + 40 + 22.4 = 142.4.
	/// </summary>
	public Vector2 GetPlayerPos()
	{
		RectTransform rect = GetComponent<RectTransform> ();
		Vector2 position = rect.anchoredPosition;

		RectTransform display = m_levelDisplay.GetComponent<RectTransform> ();
		RectTransform lvlDuct = m_levelDuct.gameObject.GetComponent<RectTransform> ();
			
		if (rect.eulerAngles.z == 270)
		{
			position.x -= lvlDuct.anchoredPosition.y;
			position.x -= display.anchoredPosition.y;
			position.x -= display.sizeDelta.y * 0.4f;

			position.y += display.sizeDelta.x * 0.28f;
		}
		else if(rect.eulerAngles.z == 90)
		{
			position.x += lvlDuct.anchoredPosition.y;
			position.x += display.anchoredPosition.y;
			position.x += display.sizeDelta.y * 0.45f;

			position.y += display.sizeDelta.x * 0.28f;
		}
		else if(rect.eulerAngles.z == 180)
		{
			position.y -= lvlDuct.anchoredPosition.y;
			position.y -= display.anchoredPosition.y;
			position.y += display.sizeDelta.y * 0.28f;
		}
		else
		{
			position.y += lvlDuct.anchoredPosition.y;
			position.y += display.anchoredPosition.y;
			position.y += display.sizeDelta.y * 0.28f;
		}

		return position;
	}
}
