/*
 * One map segment holding an ordered array of ducts, the last of which may be a gate. OnInitialize
 * numbers level ducts with a running index that it takes and returns, while timed ducts use a
 * separate counter. The other methods act on ducts by type, using local ordinals among level or
 * timed ducts.
 */
using UnityEngine;

public class MMDuctGridPart : MonoBehaviour 
{
	public MMDuct[] m_ducts;

	/// <summary>
	/// Count of MMLevelDuct entries, filled by OnInitialize; the grid's OnLevelUnlocked sums these.
	/// </summary>
	[HideInInspector]public int m_nLevelDuctsInPart;

	RectTransform m_rectTransform;

	//	Called First
	public int OnInitialize(int nLevelDucts, int nCurrentLevel, ref int nTimedLvl, ref Vector2 prevLevelPos, ref Vector2 currentLevelPos)
	{
		m_rectTransform = GetComponent<RectTransform> ();

		// Every duct reads save data with the running level index, but only level ducts advance
		// it; a timed duct is initialized with its timed index instead.
		for (int i = 0; i < m_ducts.Length; i++)
		{
			int nStars = SaveData.SaveDataController.GetStarsEarnedForLevel (nLevelDucts);
			bool bIsBudgetLVL = SaveData.SaveDataController.IsBudgetLevel (nLevelDucts);
			bool bIsHardLVL = SaveData.SaveDataController.IsHardLevel (nLevelDucts);
			bool bUnlocked = SaveData.SaveDataController.IsLevelUnlocked (nLevelDucts);

			bool bIsTimedLVL = m_ducts [i] is MMDuctTimedLevel; 
			m_ducts[i].OnInitialize (bIsTimedLVL ? nTimedLvl : nLevelDucts, bUnlocked, nStars, bIsBudgetLVL, bIsHardLVL);

			if (m_ducts [i] is MMLevelDuct)
			{
				m_nLevelDuctsInPart++;
				// Compared before the increment, so nLevelDucts is this duct's own index; adding
				// the segment's x puts the point in grid coordinates.
				if(nLevelDucts == nCurrentLevel)
				{
					currentLevelPos = ((MMLevelDuct)m_ducts [i]).GetPlayerPos ();
					currentLevelPos.x += m_rectTransform.anchoredPosition.x;
				}
				else if(nLevelDucts == (nCurrentLevel - 1))
				{
					prevLevelPos = ((MMLevelDuct)m_ducts [i]).GetPlayerPos ();
					prevLevelPos.x += m_rectTransform.anchoredPosition.x;
				}
				nLevelDucts++;
			}
			else if(bIsTimedLVL)
			{
				nTimedLvl++;
			}
		}
		// The next free level index, which the grid passes to the following segment.
		return nLevelDucts;
	}

	/// <summary>
	/// nTimedLVL is shared across segments by ref. For nID 1 and a segment with one timed duct, the
	/// counter goes from 0 to 1 and false is returned, so the next segment's first timed duct
	/// matches.
	/// </summary>
	public bool EnableTimedLVL(int nID, ref int nTimedLVL)
	{
		for(int i = 0; i < m_ducts.Length; ++i)
		{
			if (m_ducts [i] is MMDuctTimedLevel)
			{
				if(nTimedLVL == nID)
				{
					MMDuctTimedLevel timedLVL = (MMDuctTimedLevel)m_ducts [i];
					timedLVL.EnableTimedLVL ();
					return true;
				}
				nTimedLVL++;
			}
		}
		return false;
	}

	/// <summary>
	/// Acts only when the last duct is a gate; the one-argument overload lets the gate read these
	/// values from save data.
	/// </summary>
	public void SetGateInfo(int nEarnedStars, int nRequiredStars, bool bUnlocked, int nGateID)
	{
		//	Just In Case These Daft Code Monkeys Change The Prefab
		MMDuct duct = m_ducts [m_ducts.Length - 1];
		if (duct is MMGateDuct) 
		{
			MMGateDuct gateDuct = (MMGateDuct)duct;
			gateDuct.SetGatinginfo (nEarnedStars, nRequiredStars, bUnlocked, nGateID);
		}
	}

	public void SetGateInfo(int nGateID)
	{
		//	Just In Case These Daft Code Monkeys Change The Prefab
		MMDuct duct = m_ducts [m_ducts.Length - 1];
		if (duct is MMGateDuct) 
		{
			MMGateDuct gateDuct = (MMGateDuct)duct;
			gateDuct.SetGatinginfo (nGateID);
		}
	}

	/// <summary>
	/// Segment x plus the gate's x plus its width, or -1 when the last duct is no gate.
	/// </summary>
	public float GetGateXPosition()
	{
		MMDuct duct = m_ducts [m_ducts.Length - 1];
		if (duct is MMGateDuct) 
		{
			MMGateDuct gateDuct = (MMGateDuct)duct;
			float fXPos = this.GetComponent<RectTransform> ().anchoredPosition.x + gateDuct.GetGateXPosition ();
			return fXPos;
		}
		return -1;
	}

	public void EnablePipes()
	{
		foreach(MMDuct duct in m_ducts)
		{
			duct.EnablePipe ();
		}
	}

	/// <summary>
	/// nLevel is a local ordinal among this segment's level ducts. Pipes are enabled for every duct
	/// up to and including that one; when nLevel is not below the count, all pipes are enabled and
	/// nothing is unlocked.
	/// </summary>
	public void UnlockLevel(int nLevel)
	{
		//	Find The Level
		int nCurrentLevel = 0;
		for(int i = 0; i < m_ducts.Length; ++i)
		{
			m_ducts [i].EnablePipe ();
			if (m_ducts [i] is MMLevelDuct) 
			{
				if(nCurrentLevel == nLevel)
				{
					MMLevelDuct levelDuct = (MMLevelDuct)m_ducts [i];
					levelDuct.UnlockLevel ();
					return;
				}
				nCurrentLevel++;
			}
		}
	}
}
