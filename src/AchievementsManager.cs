/*
 * Tracks player achievements: a manager holds a fixed table of achievement objects, loads their
 * saved progress and forwards game events (savings changes, power-ups, treasure, game end, level
 * entry) to every achievement not yet unlocked. Each subclass overrides only the events it counts,
 * raising its current value and calling the base progress update, while the level-based kind
 * unlocks itself directly. Unlocks reach the game rules through a static delegate that Initialize
 * assigns, so Initialize must run before events arrive.
 */
using UnityEngine;

public class PiggyAchievement : Achievement
{
    public PiggyAchievement(int id, int nTarget, string name) : base(id, nTarget, name){}

    /// <summary>
    /// Adds the reported savings change straight to progress; the manager passes the amount added,
    /// not the running total.
    /// </summary>
    public override void OnSavingsModified(int nAdded)
    {
        m_nCurrentValue += nAdded;
        OnProgressUpdated();
    }
}

public class CODAchievement : Achievement
{
    public CODAchievement(int id, int nTarget, string name) : base(id, nTarget, name) { }
    

    /// <summary>
    /// Only a positive end-of-game savings amount counts, so games ending with 120 and then 0 add
    /// 120 in total.
    /// </summary>
    public override void OnGameEnded( int nStarsEarned, int nPreviousStars, int nSavings)
    {
            if(nSavings <= 0) return;

            m_nCurrentValue += nSavings;
            OnProgressUpdated();
    }
}

public class OilTycoonAchievement : Achievement
{
    public OilTycoonAchievement(int id, int nTarget, string name) : base(id, nTarget, name) { }
    

    /// <summary>
    /// Unlocks on an exact match with the target level number rather than by accumulating progress:
    /// with target 25, entering level 25 unlocks it, but going from 24 straight to 26 never does.
    /// The early return keeps the unlock delegate from firing twice.
    /// </summary>
    public override void OnEnterLevel(int nLevelNo)
    {
        if(m_bIsUnlocked) return;

            if(nLevelNo == m_nTarget)
            {
                m_bIsUnlocked = true;
                s_unlockDelegate(m_strID);
            }
    }
}

public class MinerAchievement : Achievement
{
    public MinerAchievement(int id, int nTarget, string name) : base(id, nTarget, name) { }
    

    /// <summary>
    /// Adds one per finished duct rotation, and only while subscribed during an axe power-up.
    /// </summary>
    void OnRotationFinished(GameDuct duct)
    {
        m_nCurrentValue++;
        OnProgressUpdated();
    }

    /// <summary>
    /// Subscribes to duct rotation events for the duration of the axe power-up; the matching
    /// OnPowerUpEndUse call stops the counting.
    /// </summary>
    public override void OnPowerUpUsed(PowerUpManager.ePUType type)
    {
        if(type != PowerUpManager.ePUType.ePUAxe)
            return;

        GameDuct.RegisterRotationFinishedDel(OnRotationFinished);
      
    }

    public override void OnPowerUpEndUse(PowerUpManager.ePUType type)
    {
        if(type != PowerUpManager.ePUType.ePUAxe)
            return;

        GameDuct.UnRegisterRotationFinishedDel(OnRotationFinished);
       
    }

}

public class GoalDiggerAchievment : Achievement
{
    public GoalDiggerAchievment(int id, int nTarget, string name) : base(id, nTarget, name) { }
    /// <summary>
    /// Counts a level only when it newly reaches three stars: earning 3 after 2 before adds one,
    /// while replaying a level already at 3 adds nothing.
    /// </summary>
    public override void OnGameEnded(int nStarsEarned, int nPreviouslyEarnedStars, int nSavings)
    {
        if(nStarsEarned == 3 && nPreviouslyEarnedStars != nStarsEarned)    
        {
            m_nCurrentValue++;
            OnProgressUpdated();
        }
    }
    
}

public class MeTreasureAchivement : Achievement
{
    public MeTreasureAchivement(int id, int nTarget, string name) : base(id, nTarget, name) { }
    

    public override void OnTreasureFound()
    {
        m_nCurrentValue++;
        OnProgressUpdated();
    }
}

public class BluePrintAchivement : Achievement
{
    public BluePrintAchivement(int id, int nTarget, string name) : base(id, nTarget, name) { }

    /// <summary>
    /// Each blueprint power-up use adds one; other power-up types are ignored.
    /// </summary>
    public override void OnPowerUpUsed(PowerUpManager.ePUType type)
    {
        if(type != PowerUpManager.ePUType.ePUBluePrint)
            return;

        m_nCurrentValue++;
        OnProgressUpdated();
    }
}

public class AchievementsManager : MonoBehaviour
{
    /// <summary>
    /// Equals the number of entries in the achievement table below.
    /// </summary>
    public static readonly int c_achivementsNO = 35;

    /// <summary>
    /// Seven kinds with five rising targets each; every entry's id equals its array index, which
    /// Initialize uses to look up saved progress.
    /// </summary>
    Achievement[] m_achievements =
    {
        new PiggyAchievement(0, 100, "YOUR_ACHIEVEMENT_ID_00"),
        new PiggyAchievement(1, 250, "YOUR_ACHIEVEMENT_ID_01"),
        new PiggyAchievement(2, 500, "YOUR_ACHIEVEMENT_ID_02"),
        new PiggyAchievement(3, 1500, "YOUR_ACHIEVEMENT_ID_03"),
        new PiggyAchievement(4, 2500, "YOUR_ACHIEVEMENT_ID_04"),
        new CODAchievement(5, 250, "YOUR_ACHIEVEMENT_ID_05"),
        new CODAchievement(6, 500, "YOUR_ACHIEVEMENT_ID_06"),
        new CODAchievement(7, 1000, "YOUR_ACHIEVEMENT_ID_07"),
        new CODAchievement(8, 2500, "YOUR_ACHIEVEMENT_ID_08"),
        new CODAchievement(9, 5000, "YOUR_ACHIEVEMENT_ID_09"),
        new OilTycoonAchievement(10, 10, "YOUR_ACHIEVEMENT_ID_10"),
        new OilTycoonAchievement(11, 25,"YOUR_ACHIEVEMENT_ID_11"),
        new OilTycoonAchievement(12, 50, "YOUR_ACHIEVEMENT_ID_12"),
        new OilTycoonAchievement(13, 150,"YOUR_ACHIEVEMENT_ID_13"),
        new OilTycoonAchievement(14, 250, "YOUR_ACHIEVEMENT_ID_14"),
        new MinerAchievement(15, 10, "YOUR_ACHIEVEMENT_ID_15"),
        new MinerAchievement(16, 25, "YOUR_ACHIEVEMENT_ID_16"),
        new MinerAchievement(17, 50, "YOUR_ACHIEVEMENT_ID_17"),
        new MinerAchievement(18, 75, "YOUR_ACHIEVEMENT_ID_18"),
        new MinerAchievement(19, 150, "YOUR_ACHIEVEMENT_ID_19"),
        new GoalDiggerAchievment(20, 25, "YOUR_ACHIEVEMENT_ID_20"),
        new GoalDiggerAchievment(21, 50, "YOUR_ACHIEVEMENT_ID_21"),
        new GoalDiggerAchievment(22, 100, "YOUR_ACHIEVEMENT_ID_22"),
        new GoalDiggerAchievment(23, 250, "YOUR_ACHIEVEMENT_ID_23"),
        new GoalDiggerAchievment(24, 275, "YOUR_ACHIEVEMENT_ID_24"),
        new MeTreasureAchivement(25, 1, "YOUR_ACHIEVEMENT_ID_25"),
        new MeTreasureAchivement(26, 5, "YOUR_ACHIEVEMENT_ID_26"),
        new MeTreasureAchivement(27, 10, "YOUR_ACHIEVEMENT_ID_27"),
        new MeTreasureAchivement(28, 15, "YOUR_ACHIEVEMENT_ID_28"),
        new MeTreasureAchivement(29, 25, "YOUR_ACHIEVEMENT_ID_29"),
        new BluePrintAchivement(30, 3, "YOUR_ACHIEVEMENT_ID_30"),
        new BluePrintAchivement(31, 10, "YOUR_ACHIEVEMENT_ID_31"),
        new BluePrintAchivement(32, 20, "YOUR_ACHIEVEMENT_ID_32"),
        new BluePrintAchivement(33, 35, "YOUR_ACHIEVEMENT_ID_33"),
        new BluePrintAchivement(34, 50, "YOUR_ACHIEVEMENT_ID_34"),
    };

    public void Initialize()
    {
        GameManager.s_gameManager.GameRules.RegisterSavingsModified(OnSavingsModified);

        // Static, so all achievements share this one unlock route, which forwards the
        // achievement's string ID to the game rules.
        Achievement.s_unlockDelegate = OnUnlockedAchivement;

        SaveData data = SaveData.SaveDataController;
        // Progress is restored by array position i, so reordering the table would attach saved
        // progress to different achievements.
        for(int i = 0; i < m_achievements.Length; i++)
        {
            if(m_achievements[i] != null)
            {
                 m_achievements[i].Load(data.GetProgressForAchivement(i));
            }
        }
    }

    void OnUnlockedAchivement(string achName)
    {
        GameManager.s_gameManager.GameRules.UnlockAchievement(achName);
    }


    /// <summary>
    /// Only the delta nAdded is passed on to the achievements.
    /// </summary>
    public void OnSavingsModified(long nSavings, int nAdded)
    {
        foreach(Achievement ach in m_achievements)
        {
            if(!ach.IsUnlocked())
                ach.OnSavingsModified(nAdded);
        }
    }

    /// <summary>
    /// Only locked achievements can start counting a power-up, so an already-unlocked miner
    /// achievement never subscribes to duct rotations.
    /// </summary>
    public void OnPowerUpUsed(PowerUpManager.ePUType type)
    {
        foreach(Achievement ach in m_achievements)
        {
            if(!ach.IsUnlocked())
                ach.OnPowerUpUsed(type);
        }
    }


    /// <summary>
    /// Reaches unlocked achievements too, so one that unlocked during the power-up still ends it.
    /// </summary>
    public void OnPowerUpEndUse(PowerUpManager.ePUType type)
    {
        foreach(Achievement ach in m_achievements)
        {
            ach.OnPowerUpEndUse(type);
        }
    }

    public void OnTreasureFound()
    {
        foreach(Achievement ach in m_achievements)
        {
            if(!ach.IsUnlocked())
                 ach.OnTreasureFound();
        }
    }

    /// <summary>
    /// nSavedStars is passed on as the previously earned star count that the three-star check
    /// compares against.
    /// </summary>
    public void OnGameEnded(int nStarsEarned, int nSavedStars, int nSavings)
    {
        foreach(Achievement ach in m_achievements)
        {
            if(!ach.IsUnlocked())
                ach.OnGameEnded(nStarsEarned, nSavedStars, nSavings);
        }
    }

    public void OnEnterLevel(int nLevelNo)
    {
        foreach(Achievement ach in m_achievements)
        {
            if(!ach.IsUnlocked())
                 ach.OnEnterLevel(nLevelNo);
        }
    }
}
