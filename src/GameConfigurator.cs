/*
 * Holds scene-wide configuration as a static instance and loads level XML into the duct grid,
 * environment and budgets. LoadLevel picks the current or timed level number, loads it with its
 * neighbours in the same suit into m_levelData, shifts scenery when it is third or later in its
 * suit, and starts a camera pan unless it is the suit's first level. The pan's callback starts the
 * in-game state. LoadLevelEditor loads consecutive levels for the editor, and the getters read the
 * current entry and slot 0 of the budget arrays.
 */
using UnityEngine;

public class GameConfigurator : MonoBehaviour 
{
	public enum eLevelType : byte
	{
		eLevelDouble,
		eLevelTriple,
		eLevelQuadruple
	};

	public int[] m_minimumBudget = new int[4];
	public int[] m_availableBudget = new int[4];	

	public GameGrid m_ductGrid;
	public EnvironmentManager m_environmentManager;
	public GameCamera m_gameCamera;

	public Sprite m_bentOilSprite;
	public Sprite m_straightOilSprite;
	public Sprite m_tridentOilSprite;
	public Sprite m_bentSprite;
	public Sprite m_straightSprite;
	public Sprite m_tridentSprite;
	public Sprite m_straightFixedSprite;
	public Sprite m_crossFixedSprite;

	//Cement
	public Sprite m_tridentEncasedSprite;
	public Sprite m_straightFixedEncasedSprite;
	public Sprite m_crossFixedEncasedSprite;
	public Sprite m_bentEncasedSprite;
	public Sprite m_straightEncasedSprite;

	public Sprite[] m_holeSprites;

	public EnvironmentManager.eEnvironmentType m_environmentType;

	[HideInInspector]
	public LevelData[] m_levelData = null;
	public float m_fDuctRotationTime;
	public int m_nLevelNo;
	[HideInInspector]
	int m_nLvlIdx;

	public int m_nDrillCost;
	public int m_nDrillCostFirstLvl;
	public int m_nDrillCostSecondLvl;
	public int m_nDrillCostThirdLvl;
	public int m_nDrillCostForthLvl;

	public static GameConfigurator s_gameConfig;

	bool m_bDoPan = false;

	public eLevelType m_eLevelType = eLevelType.eLevelDouble;

	void Awake()
	{
		// Awake and OnValidate both register this instance as s_gameConfig so other classes reach
		// it statically, OnValidate also covering edits in the Unity editor.
		s_gameConfig = this;
	}
	
	void OnValidate()
	{
		s_gameConfig = this;
	}

	public void SetDaylightEnviroment()
	{
		switch(m_environmentType)
		{
			case EnvironmentManager.eEnvironmentType.eNightEnvironment:m_environmentManager.ChangeEnvironmentToNight();break;
			case EnvironmentManager.eEnvironmentType.eDayEnvironment:m_environmentManager.ChangeEnvironmentToDay();break;
		}
	}

	public void LoadLevelEditor()
	{
		for(int ii = 0; ii < m_minimumBudget.Length; ii++)
		{
			m_minimumBudget[ii] = 0;
			m_availableBudget[ii] = 0;
		}

		switch(m_eLevelType)
		{
		// Level type sets how many consecutive level files are loaded, starting at m_nLevelNo; the
		// four-slot budget arrays fit the quadruple case.
		case eLevelType.eLevelDouble:m_levelData = new LevelData[2];break;
		case eLevelType.eLevelTriple:m_levelData = new LevelData[3];break;
		case eLevelType.eLevelQuadruple:m_levelData = new LevelData[4];break;
		}

		for(int ii = 0; ii < m_levelData.Length; ii++)
		{
			m_levelData[ii] = LevelData.Load("Levels\\level"+ (m_nLevelNo + ii));

			m_ductGrid.OnLevelLoadedEditor(m_levelData[ii],ii);
			m_minimumBudget[ii] = m_levelData[ii].MinimumBudget;
			m_availableBudget[ii] = m_levelData[ii].AvailableBudget;
		}

		// The environment is chosen from the first loaded level only.
		m_environmentType = m_environmentManager.OnLevelLoaded(m_levelData[0]);
	}

	public void ReplayLevel()
	{
		m_ductGrid.Reset();
		// Reuses the array from the last load; m_levelData[2] stays null when no third level was
		// loaded.
		m_ductGrid.OnLevelLoaded(m_levelData[0],m_levelData[1],m_levelData[2]);
	}

	public bool LoadLevel()
	{
		int nLevel = GameManager.s_gameManager.GameRules.GetCurrentLevelNo();

		bool bOnTimedLvl = GameManager.s_gameManager.TimedMGR.IsInTimedLevel();

		if(bOnTimedLvl)
		{
			nLevel = GameManager.s_gameManager.TimedMGR.GetTimedLevelToLoad();
		}

		m_levelData = new LevelData[3];

		LevelData levelElem = LevelData.Load("Levels\\level"+nLevel);

		// First level of a suit: current at index 0, next at index 1, and no pan.
		if(levelElem.nLevelNoInSuit == 1)
		{
			m_bDoPan = false;
			m_nLvlIdx = 0;

			m_levelData[0] = levelElem;
			m_levelData[1] = LevelData.Load("Levels\\level"+(nLevel+1));
		}
		else
		{
			// Later level: previous at index 0, current at index 1, and the camera pans over to
			// it.
			m_bDoPan = true;

			m_gameCamera.StartPanToLevel(OnPanFinished);

			m_levelData[0] = LevelData.Load("Levels\\level" + (nLevel - 1));
			m_levelData[1] = levelElem;
			m_nLvlIdx = 1;
			
			// The next level is loaded only when this one is not the suit's last and the suit has
			// more than two levels.
			if((levelElem.nLevelNoInSuit < levelElem.nNoLVLsInSuit) && (levelElem.nNoLVLsInSuit > 2))//3 or more lvls in suit
			{
				m_levelData[2] = LevelData.Load("Levels\\level"+(nLevel+1));
			}

			// For the third level in a suit this is 1 times the pan distance; for the second it is
			// 0, so nothing shifts.
			float fMoveXSpace = (levelElem.nLevelNoInSuit-2)*m_gameCamera.m_fPanXCamera;

			if(fMoveXSpace > 0)
			{
				foreach(var data in m_levelData)
				{
					// Slot 2 is null when no next level was loaded.
					if(data == null)
					{
						continue;
					}

					data.SunPos.x -= fMoveXSpace;
					data.SmallCactusPosition.x -= fMoveXSpace;
					data.BigCactusPosition.x -= fMoveXSpace;
					data.RigCactusPosition.x -= fMoveXSpace;
					data.TumbleWeedPosition.x -= fMoveXSpace;

					// BackMountains is indexed by FrontMountains' length, so it must have at least
					// as many entries.
					for(int ii = 0; ii < data.FrontMountains.Length; ii++)
					{
						data.FrontMountains[ii].x -= fMoveXSpace;
						data.BackMountains[ii].x -= fMoveXSpace;
					}
				}
			}
		}

		m_nLevelNo = nLevel;
		m_environmentType = m_environmentManager.OnLevelLoaded(levelElem);

		m_ductGrid.OnLevelLoaded(m_levelData[0],m_levelData[1],m_levelData[2]);

		m_minimumBudget[0] = levelElem.MinimumBudget;
		// In a timed level the available budget equals the minimum budget.
		m_availableBudget[0] = bOnTimedLvl ? levelElem.MinimumBudget : levelElem.AvailableBudget;

		// Tells the caller whether a pan was started, in which case OnPanFinished starts the
		// in-game state later.
		return m_bDoPan;
	}
	
	void OnPanFinished()
	{
		GameManager.s_gameManager.StartInGameState();
	}
	
	public LevelData GetCurrentLevelData()
	{ 
		// m_nLvlIdx is 0 or 1, matching the slot LoadLevel put the current level in.
		return m_levelData[m_nLvlIdx];
	}

	public bool ShouldDoPan()
	{
		return m_bDoPan;
	}

	public int GetAvailableBudget()
	{
		return m_availableBudget[0];
	}

	public int GetGoalBudget()
	{
		return m_minimumBudget[0];
	}
}
