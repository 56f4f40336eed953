/*
 * Offers timed bonus levels, each open for two hours from its activation time, which is read
 * through GetTimedLevelCooldown. A level is offered when the last unlocked level is on, or one
 * past, a diamond level inside its pack of 25. Initialize reloads the levels still open and drops
 * expired ones. OnExitGame offers new levels and prunes expired ones after regular games.
 * OnEnterTimedLevel marks one level as in play, and OnGameEnded removes it from the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public struct TimedLevel
{
    public int m_nLVLDecider;
    public int m_nReward;
    public int m_nLVLToLoad;

    public TimedLevel( int nLVLDecider, int nLVLToLoad, int nReward )
    {
        m_nLVLDecider = nLVLDecider;
        m_nReward = nReward;
        m_nLVLToLoad = nLVLToLoad;
    }
}

public class TimedLevelsManager : MonoBehaviour
{
    /// <summary>
    /// Indexed by the timed level index that ComputeAvailableLevel derives; each entry holds a
    /// decider level, the level to load and the reward.
    /// </summary>
    public TimedLevel[] m_nTimedLevels = new TimedLevel[] {
        new TimedLevel(7,7,10),
        new TimedLevel(24,22,10),
        new TimedLevel(7,24,10),
        new TimedLevel(24,32,10),
        new TimedLevel(7,47,10),
        new TimedLevel(24,57,10),
        new TimedLevel(7,72,10),
        new TimedLevel(24,82,10),
        new TimedLevel(7,97,10),
        new TimedLevel(24,107,10),
        new TimedLevel(7,122,10),
        new TimedLevel(24,132,10),
        new TimedLevel(7,147,10),
        new TimedLevel(24,157,10),
        new TimedLevel(7,172,10),
        new TimedLevel(24,182,10),
        new TimedLevel(7,197,10),
        new TimedLevel(24,207,10),
        new TimedLevel(7,222,10),
        new TimedLevel(24,232,10),
        new TimedLevel(7,247,10),
        new TimedLevel(24,257,10),
        new TimedLevel(7,262,10),
        new TimedLevel(24,272,10),
        new TimedLevel(7,287,10),
        new TimedLevel(24,297,10),
        new TimedLevel(7,4,10),
        new TimedLevel(24,4,10),
        new TimedLevel(7,4,10),
        new TimedLevel(24,4,10),
        new TimedLevel(7,4,10),
        new TimedLevel(24,4,10)
};

    private readonly int[] c_nDiamondLevels = new int[]{ 7, 23 };
    private const int c_levelAvailableTime = 2;

    /// <summary>
    /// Indices of the timed levels currently on offer; m_nPlayingTimedLVL is -1 whenever no timed
    /// level is being played.
    /// </summary>
    private List<int> m_nCurrentTimedLVL = new List<int>();
    private int m_nPlayingTimedLVL = -1;

    public void Initialize()
    {
        for( int i = 0; i < m_nTimedLevels.Length; ++i )
        {
            if( SaveData.SaveDataController.IsTimedLVLActive( i ) )
            {
                if ( IsStillActive( i ) )
                {
                    m_nCurrentTimedLVL.Add( i );
                }
                else
                {
                    SaveData.SaveDataController.DeactivateTimedLevel( i );
                }
            }
        }
        
        // Runs after the reload so that the Contains check in ComputeAvailableLevel does not add a
        // reloaded level a second time.
        int nAvailable = ComputeAvailableLevel();
        if( nAvailable != -1 )
        {
            SaveData.SaveDataController.ActivateTimedLevel( nAvailable );
            m_nCurrentTimedLVL.Add( nAvailable );
        }
    }

    /// <summary>
    /// With a last unlocked level of 32, the pack is 1 and 25 + 7 = 32 matches, giving index 0 + 1
    /// * 2 = 2. With 48, 25 + 23 = 48 gives index 3. The method returns -1 on no match, or when the
    /// level is locked or already offered.
    /// </summary>
    private int ComputeAvailableLevel()
    {
        int nRet = -1;
        int nLastLevel = SaveData.SaveDataController.GetLastLevelUnlocked();
        
        int nPack = nLastLevel / 25;
        for ( int i = 0; i < c_nDiamondLevels.Length; ++i )
        {
            int nLvlDecider = nPack * 25 + c_nDiamondLevels[i];
            if ( nLvlDecider == nLastLevel || nLvlDecider + 1 == nLastLevel )
            {
                nRet = i + nPack * c_nDiamondLevels.Length;
                if ( SaveData.SaveDataController.IsTimedLevelLocked( nRet ) || m_nCurrentTimedLVL.Contains( nRet ) )
                {
                    nRet = -1;
                }
                break;
            }
        }

        return nRet;
    }

    private bool IsStillActive( int nLVL )
    {
        long nBinaryStartTime = SaveData.SaveDataController.GetTimedLevelCooldown( nLVL );
        // FromBinary turns the saved value back into a DateTime, and the level stays open while
        // fewer than c_levelAvailableTime hours have passed.
        return (System.DateTime.Now.Subtract( System.DateTime.FromBinary( nBinaryStartTime ) ).TotalHours < c_levelAvailableTime);
    }

    public void OnExitGame()
    {
        // Leaving a timed level only clears the marker; new offers and pruning happen only after
        // regular games.
        if ( m_nPlayingTimedLVL != -1 )
        {
            m_nPlayingTimedLVL = -1;
        }
        else
        {
            int nAvailable = ComputeAvailableLevel();
            if ( nAvailable != -1 )
            {
                SaveData.SaveDataController.ActivateTimedLevel( nAvailable );
                m_nCurrentTimedLVL.Add( nAvailable );
            }
            // Walks backwards so that RemoveAt does not shift an unchecked entry into the current
            // slot.
            for ( int i = m_nCurrentTimedLVL.Count - 1; i >= 0; --i )
            {
                if( !IsStillActive(m_nCurrentTimedLVL[i]) )
                {
                    m_nCurrentTimedLVL.RemoveAt( i );
                }
            }
        }
    }

    public bool HasActiveTimedLVL()
    {
        return m_nCurrentTimedLVL.Count > 0;
    }

    public int[] GetTimedLevelAvailable()
    {
        if (!HasActiveTimedLVL())
        {
            return null;
        }
        return m_nCurrentTimedLVL.ToArray();
    }

    /// <summary>
    /// 7200 s is the two-hour window: a level started 30 minutes ago returns 5400. It returns -1
    /// when nothing is on offer, whatever nLvl is.
    /// </summary>
    public double GetAvailableTimer( int nLvl )
    {
        if (!HasActiveTimedLVL())
        {
            return -1;
        }
        long nBinaryStartTime = SaveData.SaveDataController.GetTimedLevelCooldown( nLvl );
        DateTime end = DateTime.Now;
        TimeSpan diff = end.Subtract(System.DateTime.FromBinary( nBinaryStartTime ) );
        return 7200 - diff.TotalSeconds;
    }

    public void OnRouteCompleted()
    {

    }

    /// <summary>
    /// Needs a timed level in play; while m_nPlayingTimedLVL is -1 the array index throws.
    /// </summary>
    public int GetRewardForCurrentLevel()
    {
        return m_nTimedLevels[m_nPlayingTimedLVL].m_nReward;
    }

    /// <summary>
    /// Also runs on a fail; a replay of the same timed level may still win, so the played level is
    /// kept by its id, not by its place in the list.
    /// </summary>
    public void OnGameEnded()
    {
        m_nCurrentTimedLVL.Remove( m_nPlayingTimedLVL );
    }

    public void OnEnterTimedLevel(int nLVL)
    {
        // Clears the saved activation as soon as the level is entered.
        SaveData.SaveDataController.DeactivateTimedLevel( nLVL );
        m_nPlayingTimedLVL = nLVL;
        GameManager.s_gameManager.LoadTimedLevel();
    }

    public bool IsInTimedLevel()
    {
        return m_nPlayingTimedLVL != -1;
    }

    public int GetTimedLevelToLoad()
    {
        return m_nTimedLevels[m_nPlayingTimedLVL].m_nLVLToLoad;
    }
}
