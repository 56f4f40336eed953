using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the ducts of up to four levels side by side (slot k shifted right by k camera pans, duct
/// ids k * 48 + row * 8 + column), checks the oil route of the level being played after each turn
/// and plays the oil flow once the route is complete.
/// </summary>
public class GameGrid : MonoBehaviour 
{
	public delegate void OnRouteCompletedDel();

	public GameDuct m_ductTemplate;
	public GameDuctUnderground m_undergroundDuctTemplate;
	public EndingDuct m_endingDuctTemplate;
	public FoamFXManager m_foamFXManager;
	public DrillFXManager m_drillFXManager;
	public DrillCostManager m_drillCostManager;

	public List<GameDuct> m_lastRotatedDucts = new List<GameDuct>();

	const int c_nColumns = 8;
	const int c_nRows = 6;
	const int c_nDuctsInLevel = c_nColumns * c_nRows;
	const int c_nUndergroundRow = 5;
	const float c_fCellSize = 1.0f;
	const float c_fOilRigTime = 0.5f;
	const float c_fDuctFillTime = 0.3f;
	const float c_fPressureTime = 1.0f;

	OnRouteCompletedDel m_onRouteCompletedDel;

	List<GameObject> m_builtObjects = new List<GameObject>();
	GameDuct[] m_currentDucts = new GameDuct[c_nDuctsInLevel];
	List<EndingDuct> m_currentEndingDucts = new List<EndingDuct>();
	LevelData m_currentLevel;
	bool m_bRouteCompleted = false;

	/// <summary>
	/// The delegate lists of GameDuct hold handlers of this level's objects, so they go with it.
	/// </summary>
	void OnDestroy()
	{
		GameDuct.UnRegisterAllDelegates();
	}

	public void RegisterRouteCompletedDelegate(OnRouteCompletedDel del)
	{
		m_onRouteCompletedDel += del;
	}

	/// <summary>
	/// The level played is slot 1 when the camera pans to it, else slot 0. Slots before it are shown
	/// solved, slots after it at their start; only its ducts take taps. Null levels are skipped.
	/// </summary>
	public void OnLevelLoaded(LevelData firstLevel, LevelData secondLevel, LevelData thirdLevel)
	{
		int nCurrentSlot = GameConfigurator.s_gameConfig.ShouldDoPan() ? 1 : 0;
		LevelData[] levels = { firstLevel, secondLevel, thirdLevel };

		for(int nSlot = 0; nSlot < levels.Length; nSlot++)
		{
			if(levels[nSlot] != null)
			{
				BuildLevel(levels[nSlot], nSlot, nSlot < nCurrentSlot, nSlot == nCurrentSlot);
			}
		}
	}

	/// <summary>
	/// Builds one level at its start, taking no taps. Slot 0 starts a new set, so the grid is cleared
	/// first.
	/// </summary>
	public void OnLevelLoadedEditor(LevelData level, int nSlot)
	{
		if(nSlot == 0)
		{
			Reset();
		}

		BuildLevel(level, nSlot, false, false);
	}

	/// <summary>
	/// Removes everything built so that OnLevelLoaded can build again. The route delegate stays.
	/// </summary>
	public void Reset()
	{
		StopAllCoroutines();

		foreach(GameObject builtObject in m_builtObjects)
		{
			builtObject.SetActive(false);
			Destroy(builtObject);
		}

		m_builtObjects.Clear();
		m_lastRotatedDucts.Clear();
		m_currentEndingDucts.Clear();
		System.Array.Clear(m_currentDucts, 0, m_currentDucts.Length);
		m_currentLevel = null;
		m_bRouteCompleted = false;

		m_foamFXManager.Reset();
	}

	public bool IsRouteCompleted()
	{
		return m_bRouteCompleted;
	}

	/// <summary>
	/// What the turns still running will charge when they finish.
	/// </summary>
	public int GetCostOfTurnsInProgress()
	{
		int nCost = 0;
		foreach(GameDuct levelDuct in m_currentDucts)
		{
			if(levelDuct != null && levelDuct.IsRotating())
			{
				nCost += levelDuct.GetCost();
			}
		}

		return nCost;
	}

	public int GetNoOfLastRotatedFinished()
	{
		return m_lastRotatedDucts.Count;
	}

	/// <summary>
	/// Turns entry nIndex's duct back by that turn and takes the entry off.
	/// </summary>
	public void RotateToInitialDuct(int nIndex)
	{
		GameDuct duct = m_lastRotatedDucts[nIndex];
		m_lastRotatedDucts.RemoveAt(nIndex);
		duct.RotateToInitial();
	}

	/// <summary>
	/// Called by a duct of the level played when its turn ends. The route is checked only once no
	/// other duct is still turning.
	/// </summary>
	public void OnDuctRotationFinished(GameDuct duct)
	{
		m_lastRotatedDucts.Add(duct);

		if(m_bRouteCompleted)
		{
			return;
		}

		foreach(GameDuct levelDuct in m_currentDucts)
		{
			if(levelDuct != null && levelDuct.IsRotating())
			{
				return;
			}
		}

		List<GameDuct> route = new List<GameDuct>();
		List<GameDuct.eSide> entrySides = new List<GameDuct.eSide>();
		if(TraceRoute(m_currentDucts, m_currentLevel, route, entrySides))
		{
			m_bRouteCompleted = true;

			if(m_onRouteCompletedDel != null)
			{
				m_onRouteCompletedDel();
			}

			StartCoroutine(FlowOil(route, entrySides));
		}
	}

	void BuildLevel(LevelData level, int nSlot, bool bSolved, bool bCurrent)
	{
		float fSlotX = nSlot * GameConfigurator.s_gameConfig.m_gameCamera.m_fPanXCamera;

		foreach(DuctElement element in level.DuctElements)
		{
			GameDuct template = element.Row == c_nUndergroundRow ? m_undergroundDuctTemplate : m_ductTemplate;
			int nCell = element.Row * c_nColumns + element.Column;
			int nID = nSlot * c_nDuctsInLevel + nCell;

			GameDuct duct = Instantiate(template, transform);
			duct.gameObject.name = "Duct" + nID;
			duct.transform.localPosition = new Vector3(fSlotX + (element.Column - (c_nColumns - 1) * 0.5f) * c_fCellSize, -element.Row * c_fCellSize, 0);
			duct.gameObject.SetActive(true);
			duct.Initialize(this, element, nID, bSolved, bCurrent);
			if(bSolved && element.IsPartOfPath)
			{
				duct.ShowOil();
			}

			if(bCurrent)
			{
				m_currentDucts[nCell] = duct;
			}
			m_builtObjects.Add(duct.gameObject);
		}

		// Ending ducts sit on the level's right edge, one per ending row; switched-off ones stay hidden.
		foreach(int nRow in level.EndingDuctRow)
		{
			EndingDuct endingDuct = Instantiate(m_endingDuctTemplate, transform);
			endingDuct.gameObject.name = "End" + nSlot + "_" + nRow;
			endingDuct.transform.localPosition = new Vector3(fSlotX + c_nColumns * 0.5f * c_fCellSize, -nRow * c_fCellSize, 0);
			endingDuct.OnActivate(!Contains(level.DeactivateEE, nRow));

			m_builtObjects.Add(endingDuct.gameObject);
			if(bCurrent)
			{
				m_currentEndingDucts.Add(endingDuct);
			}
		}

		if(bCurrent)
		{
			m_currentLevel = level;
		}
	}

	/// <summary>
	/// Follows the flow from each active beginning row into column 0 from the left, through every open
	/// side whose facing side is open too. route gets the ducts reached in flow order (each with the
	/// side it was entered from). Complete when every active ending row is reached through the right
	/// side of column 7 and no branch runs into soil, a closed side or off the grid.
	/// </summary>
	bool TraceRoute(GameDuct[] ducts, LevelData level, List<GameDuct> route, List<GameDuct.eSide> entrySides)
	{
		bool bComplete = true;
		bool[] reachedEndings = new bool[c_nRows];

		foreach(int nRow in level.BeginingDuctRow)
		{
			if(!Contains(level.DeactivateBE, nRow))
			{
				bComplete &= EnterCell(ducts, nRow, 0, GameDuct.eSide.eLeft, route, entrySides);
			}
		}

		// The route grows while it is walked, so it is also the queue of the walk.
		for(int nNext = 0; nNext < route.Count; nNext++)
		{
			GameDuct duct = route[nNext];
			int nCell = duct.GetID() % c_nDuctsInLevel;
			int nRow = nCell / c_nColumns;
			int nColumn = nCell % c_nColumns;

			for(int nSide = 0; nSide < 4; nSide++)
			{
				GameDuct.eSide side = (GameDuct.eSide)nSide;
				if(!duct.IsOpen(side))
				{
					continue;
				}

				if(side == GameDuct.eSide.eRight && nColumn == c_nColumns - 1)
				{
					if(IsActiveRow(level.EndingDuctRow, level.DeactivateEE, nRow))
					{
						reachedEndings[nRow] = true;
					}
					else
					{
						bComplete = false;
					}
					continue;
				}

				if(side == GameDuct.eSide.eLeft && nColumn == 0)
				{
					bComplete &= IsActiveRow(level.BeginingDuctRow, level.DeactivateBE, nRow);
					continue;
				}

				int nNextRow = nRow + (side == GameDuct.eSide.eDown ? 1 : (side == GameDuct.eSide.eUp ? -1 : 0));
				int nNextColumn = nColumn + (side == GameDuct.eSide.eRight ? 1 : (side == GameDuct.eSide.eLeft ? -1 : 0));
				if(nNextRow < 0 || nNextRow >= c_nRows)
				{
					bComplete = false;
					continue;
				}

				GameDuct.eSide facingSide = (GameDuct.eSide)((nSide + 2) % 4);
				bComplete &= EnterCell(ducts, nNextRow, nNextColumn, facingSide, route, entrySides);
			}
		}

		foreach(int nRow in level.EndingDuctRow)
		{
			if(!Contains(level.DeactivateEE, nRow) && !reachedEndings[nRow])
			{
				bComplete = false;
			}
		}

		return bComplete;
	}

	/// <summary>
	/// False when the flow meets soil or a closed side there.
	/// </summary>
	bool EnterCell(GameDuct[] ducts, int nRow, int nColumn, GameDuct.eSide entrySide, List<GameDuct> route, List<GameDuct.eSide> entrySides)
	{
		GameDuct duct = ducts[nRow * c_nColumns + nColumn];
		if(duct == null || !duct.IsOpen(entrySide))
		{
			return false;
		}

		if(!route.Contains(duct))
		{
			route.Add(duct);
			entrySides.Add(entrySide);
		}

		return true;
	}

	static bool IsActiveRow(int[] rows, int[] deactivatedRows, int nRow)
	{
		return Contains(rows, nRow) && !Contains(deactivatedRows, nRow);
	}

	static bool Contains(int[] rows, int nRow)
	{
		return rows != null && System.Array.IndexOf(rows, nRow) >= 0;
	}

	/// <summary>
	/// Rig sound, then the ducts fill one after another along the route, then the ending ducts show
	/// the pressure (with the refinery sound on a refinery level) and the game is told.
	/// </summary>
	IEnumerator FlowOil(List<GameDuct> route, List<GameDuct.eSide> entrySides)
	{
		SoundManager.s_soundManager.PlayOilRigSound();
		yield return new WaitForSeconds(c_fOilRigTime);

		SoundManager.s_soundManager.PlayOilSound();
		for(int i = 0; i < route.Count; i++)
		{
			yield return route[i].FillWithOil(entrySides[i], c_fDuctFillTime);
		}

		foreach(EndingDuct endingDuct in m_currentEndingDucts)
		{
			if(endingDuct.IsPartOfPath())
			{
				endingDuct.StartPressureAnim();
			}
		}

		if(GameManager.s_gameManager.GameRules.IsRefinaryLevel())
		{
			SoundManager.s_soundManager.PlayRefinerySound();
		}

		yield return new WaitForSeconds(c_fPressureTime);

		GameManager.s_gameManager.OnOilAnimationFinished();
	}
}
