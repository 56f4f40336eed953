using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One duct of the level grid. A tap turns it 90 degrees clockwise for its cost: the first turn digs
/// it out of its soil, each later turn is a flip. The static delegate lists belong to the level and
/// are emptied by GameGrid when it is destroyed.
/// </summary>
public class GameDuct : MonoBehaviour 
{
	public enum eDuctShape
	{
		eStraight,
		eBent,
		eTrident,
		eCross
	};

	/// <summary>
	/// Clockwise order: a 90 degree turn moves every opening one entry on, L to U to R to D to L.
	/// </summary>
	public enum eSide
	{
		eLeft,
		eUp,
		eRight,
		eDown
	};

	public delegate void OnRotationFinished(GameDuct duct);
	public delegate void OnInitialRotFinished(int nCost);

	public eDuctShape m_eDuctShape;
	public DuctHole m_hole;
	public SpriteMask m_oilMask;
	public SpriteRenderer m_oil;

	static OnRotationFinished s_onRotationFinishedDel;
	static OnInitialRotFinished s_onInitialRotFinishedDel;

	protected bool m_bFixed;

	GameGrid m_grid;
	SpriteRenderer m_renderer;
	int m_nID;
	int m_nRow;
	int m_nRotation;
	bool m_bTakesTaps;
	bool m_bRotating;
	int m_nTurnCost;
	// What each finished turn cost, in order; undo takes them back from the end.
	List<int> m_turnCosts;

	public static void RegisterRotationFinishedDel(OnRotationFinished del)
	{
		s_onRotationFinishedDel += del;
	}

	public static void UnRegisterRotationFinishedDel(OnRotationFinished del)
	{
		s_onRotationFinishedDel -= del;
	}

	public static void RegisterInitalRotFinishedDel(OnInitialRotFinished del)
	{
		s_onInitialRotFinishedDel += del;
	}

	public static void UnRegisterInitalRotFinishedDel(OnInitialRotFinished del)
	{
		s_onInitialRotFinishedDel -= del;
	}

	public static void UnRegisterAllDelegates()
	{
		s_onRotationFinishedDel = null;
		s_onInitialRotFinishedDel = null;
	}

	/// <summary>
	/// A solved duct stands at its final rotation with its hole gone if it had to be turned there.
	/// Only ducts of the level being played take taps.
	/// </summary>
	public void Initialize(GameGrid grid, DuctElement element, int nID, bool bSolved, bool bTakesTaps)
	{
		m_grid = grid;
		m_nID = nID;
		m_nRow = element.Row;
		m_eDuctShape = (eDuctShape)element.DuctType;
		m_bFixed = element.FixedDuct;
		m_bTakesTaps = bTakesTaps;
		m_turnCosts = new List<int>();

		m_nRotation = NormalizeAngle(bSolved ? element.RotationFinal : element.Rotation);
		transform.localEulerAngles = new Vector3(0, 0, -m_nRotation);

		m_renderer = GetComponent<SpriteRenderer>();
		m_renderer.sprite = GetDuctSprite();
		m_oil.sprite = GetOilSprite();
		m_oil.enabled = false;
		m_oilMask.transform.localScale = new Vector3(0, 1, 1);

		if(bSolved && NormalizeAngle(element.Rotation) != m_nRotation)
		{
			m_hole.HideHole();
		}
	}

	public int GetID()
	{
		return m_nID;
	}

	public int GetNoOfRotations()
	{
		return m_turnCosts.Count;
	}

	/// <summary>
	/// While a turn runs (and while its finished delegates run) the cost of that turn; otherwise what
	/// the next turn will cost.
	/// </summary>
	public int GetCost()
	{
		if(m_bRotating)
		{
			return m_nTurnCost;
		}

		if(GameManager.s_gameManager.PUManager.IsAxePUActive())
		{
			return 0;
		}

		if(m_turnCosts.Count == 0)
		{
			return GetDrillCost();
		}

		return GameConfigurator.s_gameConfig.m_nDrillCost;
	}

	public bool IsRotating()
	{
		return m_bRotating;
	}

	public bool IsOpen(eSide side)
	{
		// The side this one had at 0 degrees, before the turns moved it here.
		int nSideAtZero = ((int)side - m_nRotation / 90 + 4) % 4;

		switch(m_eDuctShape)
		{
			case eDuctShape.eStraight:return nSideAtZero == (int)eSide.eLeft || nSideAtZero == (int)eSide.eRight;
			case eDuctShape.eBent:return nSideAtZero == (int)eSide.eLeft || nSideAtZero == (int)eSide.eDown;
			case eDuctShape.eTrident:return nSideAtZero != (int)eSide.eUp;
		}

		return true;
	}

	protected void OnMouseUpAsButton()
	{
		if(!m_bTakesTaps || !GameManager.g_bIsInputEnabled || m_bFixed || m_bRotating || m_grid.IsRouteCompleted())
		{
			return;
		}

		// The turns still running are charged when they finish, so they count against the budget here.
		int nCost = GetCost();
		if(!GameManager.s_gameManager.GameRules.CanRotateForCost(nCost + m_grid.GetCostOfTurnsInProgress()))
		{
			SoundManager.s_soundManager.PlayErrorSound();
			GameManager.s_gameManager.OnAllMoneySpent();
			return;
		}

		StartCoroutine(Rotate(nCost));
	}

	IEnumerator Rotate(int nCost)
	{
		m_bRotating = true;
		m_nTurnCost = nCost;

		if(m_turnCosts.Count == 0)
		{
			m_grid.m_drillFXManager.StartFX(transform, GetSoilLevel(), OnDrillDecalShown, GameManager.s_gameManager.PUManager.IsAxePUActive());
		}
		else
		{
			SoundManager.s_soundManager.PlayFlipSound();
		}

		if(nCost > 0)
		{
			m_grid.m_drillCostManager.StartFX(transform, nCost);
		}

		yield return TurnTransform(-90);

		m_nRotation = NormalizeAngle(m_nRotation + 90);
		m_turnCosts.Add(nCost);

		if(s_onRotationFinishedDel != null)
		{
			s_onRotationFinishedDel(this);
		}

		m_bRotating = false;
		m_grid.OnDuctRotationFinished(this);
	}

	/// <summary>
	/// Undoes the last finished turn: turns back 90 degrees and hands its cost to the initial-rotation
	/// delegates. Undoing the dig puts the duct back in its soil.
	/// </summary>
	public void RotateToInitial()
	{
		StartCoroutine(RotateBack());
	}

	IEnumerator RotateBack()
	{
		while(m_bRotating)
		{
			yield return null;
		}

		m_bRotating = true;
		m_nTurnCost = m_turnCosts[m_turnCosts.Count - 1];
		SoundManager.s_soundManager.PlayPUUndoSound();

		yield return TurnTransform(90);

		m_nRotation = NormalizeAngle(m_nRotation - 90);
		m_turnCosts.RemoveAt(m_turnCosts.Count - 1);

		if(m_turnCosts.Count == 0)
		{
			RestoreHole();
		}

		if(s_onInitialRotFinishedDel != null)
		{
			s_onInitialRotFinishedDel(m_nTurnCost);
		}

		m_bRotating = false;
	}

	IEnumerator TurnTransform(float fDeltaAngle)
	{
		float fStartAngle = -m_nRotation;
		float fTime = GameConfigurator.s_gameConfig.m_fDuctRotationTime;
		float fTimer = 0;

		while(fTimer < fTime)
		{
			yield return null;
			fTimer += Time.deltaTime;
			transform.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(fStartAngle, fStartAngle + fDeltaAngle, Mathf.Clamp01(fTimer / fTime)));
		}

		transform.localEulerAngles = new Vector3(0, 0, fStartAngle + fDeltaAngle);
	}

	void OnDrillDecalShown()
	{
		m_hole.HideDownLight();
		m_hole.StartDissapearHole();
	}

	void RestoreHole()
	{
		m_hole.gameObject.SetActive(true);
		m_hole.m_downLight.SetActive(true);
		m_hole.GetComponent<Animator>().SetBool("bHide", false);
	}

	/// <summary>
	/// Grows the oil mask across the duct from its entry side, with foam at the oil's front, then
	/// leaves the duct drawn with its oil sprite.
	/// </summary>
	public IEnumerator FillWithOil(eSide entry, float fTime)
	{
		m_oil.enabled = true;
		SetOilMask(entry, 0);
		m_grid.m_foamFXManager.StartFoamFX(GetFlowType(entry, GetFlowExit(entry)), m_oilMask, this);

		float fTimer = 0;
		while(fTimer < fTime)
		{
			yield return null;
			fTimer += Time.deltaTime;
			SetOilMask(entry, Mathf.Clamp01(fTimer / fTime));
		}

		m_grid.m_foamFXManager.DisableFoamFX(this);
		ShowOil();
	}

	public void ShowOil()
	{
		m_renderer.sprite = GetOilSprite();
		m_oil.enabled = false;
	}

	/// <summary>
	/// The mask starts at the entry edge and reaches fLength of the duct's width towards the far side;
	/// vertical flows turn it 90 degrees so its length stays on its x scale.
	/// </summary>
	void SetOilMask(eSide entry, float fLength)
	{
		float fSize = GetComponent<BoxCollider2D>().size.x;
		Vector3 vEntryDir = GetSideDirection(entry);

		m_oilMask.transform.position = transform.position + vEntryDir * (fSize * 0.5f) - vEntryDir * (fSize * fLength * 0.5f);
		m_oilMask.transform.eulerAngles = new Vector3(0, 0, (entry == eSide.eLeft || entry == eSide.eRight) ? 0 : 90);
		m_oilMask.transform.localScale = new Vector3(fLength, 1, 1);
	}

	/// <summary>
	/// Straight through if open, else the next open side clockwise.
	/// </summary>
	eSide GetFlowExit(eSide entry)
	{
		eSide opposite = (eSide)(((int)entry + 2) % 4);
		if(IsOpen(opposite))
		{
			return opposite;
		}

		for(int nStep = 1; nStep < 4; nStep++)
		{
			eSide side = (eSide)(((int)entry + nStep) % 4);
			if(IsOpen(side))
			{
				return side;
			}
		}

		return opposite;
	}

	static Vector3 GetSideDirection(eSide side)
	{
		switch(side)
		{
			case eSide.eLeft:return new Vector3(-1, 0, 0);
			case eSide.eUp:return new Vector3(0, 1, 0);
			case eSide.eRight:return new Vector3(1, 0, 0);
		}

		return new Vector3(0, -1, 0);
	}

	static FoamFX.eFlowType GetFlowType(eSide entry, eSide exit)
	{
		switch(entry)
		{
			case eSide.eLeft:return exit == eSide.eRight ? FoamFX.eFlowType.eLR : (exit == eSide.eUp ? FoamFX.eFlowType.eLU : FoamFX.eFlowType.eLD);
			case eSide.eRight:return exit == eSide.eLeft ? FoamFX.eFlowType.eRL : (exit == eSide.eUp ? FoamFX.eFlowType.RU : FoamFX.eFlowType.eRD);
			case eSide.eUp:return exit == eSide.eDown ? FoamFX.eFlowType.eUD : (exit == eSide.eRight ? FoamFX.eFlowType.UR : FoamFX.eFlowType.eUL);
		}

		return exit == eSide.eUp ? FoamFX.eFlowType.eDU : (exit == eSide.eRight ? FoamFX.eFlowType.eDR : FoamFX.eFlowType.eDL);
	}

	static int NormalizeAngle(int nAngle)
	{
		return ((nAngle % 360) + 360) % 360;
	}

	/// <summary>
	/// Soil by depth: 1 for rows 0-1, 2 for rows 2-3, 3 below them.
	/// </summary>
	protected virtual int GetSoilLevel()
	{
		if(m_nRow < 2)
		{
			return 1;
		}

		if(m_nRow < 4)
		{
			return 2;
		}

		return 3;
	}

	int GetDrillCost()
	{
		switch(GetSoilLevel())
		{
			case 1:return GameConfigurator.s_gameConfig.m_nDrillCostFirstLvl;
			case 2:return GameConfigurator.s_gameConfig.m_nDrillCostSecondLvl;
			case 3:return GameConfigurator.s_gameConfig.m_nDrillCostThirdLvl;
		}

		return GameConfigurator.s_gameConfig.m_nDrillCostForthLvl;
	}

	protected virtual Sprite GetDuctSprite()
	{
		switch(m_eDuctShape)
		{
			case eDuctShape.eStraight:return m_bFixed ? GameConfigurator.s_gameConfig.m_straightFixedSprite : GameConfigurator.s_gameConfig.m_straightSprite;
			case eDuctShape.eBent:return GameConfigurator.s_gameConfig.m_bentSprite;
			case eDuctShape.eTrident:return GameConfigurator.s_gameConfig.m_tridentSprite;
		}

		return GameConfigurator.s_gameConfig.m_crossFixedSprite;
	}

	/// <summary>
	/// A cross has no oil sprite of its own and keeps its fixed one.
	/// </summary>
	Sprite GetOilSprite()
	{
		switch(m_eDuctShape)
		{
			case eDuctShape.eStraight:return GameConfigurator.s_gameConfig.m_straightOilSprite;
			case eDuctShape.eBent:return GameConfigurator.s_gameConfig.m_bentOilSprite;
			case eDuctShape.eTrident:return GameConfigurator.s_gameConfig.m_tridentOilSprite;
		}

		return GameConfigurator.s_gameConfig.m_crossFixedSprite;
	}
}
