/*
 * Keeps one player's progress in memory and on disk for the game. The first instance's Awake loads
 * a PlayerData from a binary file under Application.persistentDataPath, or builds and writes fresh
 * defaults, and then recomputes which level gates the loaded stars open. Most setters change one
 * field of m_currentPlayerData and call Save at once, which copies the gate flags into that data
 * and rewrites the whole file. Level progress runs through SetStarsForCurrentLevel and BuyGate. A
 * locked gate stops the level after each group of 25 from unlocking. Every member reads
 * m_currentPlayerData, so Load must have run first.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using Firebase.Analytics;

public class SaveData : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later instance destroys its own GameObject instead.
    /// </summary>
    public static SaveData SaveDataController;
    PlayerData m_currentPlayerData;
    /// <summary>
    /// Written into fresh saves; Load keeps saved progress only when the stored version equals this
    /// or 7.
    /// </summary>
    readonly int m_nVersion = 8;
    /// <summary>
    /// Appended directly to Application.persistentDataPath, which is why it starts with a slash.
    /// </summary>
    static readonly string SAVE_DATA_FILE = "/plumber3.para";

    /// <summary>
    /// Each entry is (last level of its group, stars required, price). Index i guards the group
    /// that ends at that level: SetStarsForCurrentLevel finds the gate as last unlocked level / 25,
    /// so level 24 maps to gate 0 and level 49 to gate 1.
    /// </summary>
    readonly LevelGate[] m_levelGates = new LevelGate[]{
        new LevelGate(24, 65, 300),
        new LevelGate(49, 130, 500),
        new LevelGate(74, 195, 1000),
        new LevelGate(99, 265, 1000),
        new LevelGate(124, 340, 1000),
        new LevelGate(149, 415, 1000),
        new LevelGate(174,490, 1000),
        new LevelGate(199, 565, 1000),
        new LevelGate(224, 625, 100),
        new LevelGate(249, 690, 1000),
        new LevelGate(274, 755, 1000),
        new LevelGate(299, 815, 1000),
        new LevelGate(324, 876, 1000),
        new LevelGate(349, 935, 1000),
        new LevelGate(374, 995, 1000),
        new LevelGate(399, 1055, 1000),
    };

    public static readonly int c_noOfLevels = 300;
    /// <summary>
    /// 300 levels times 3 gives 900.
    /// </summary>
    public static readonly int c_totalStars = SaveData.c_noOfLevels * 3;
    void Awake()
    {
        // A UnityEngine.Object converts to true while the referenced instance exists and has not
        // been destroyed.
        if (SaveDataController)
        {
            Destroy(gameObject);
        }
        else {
            SaveDataController = this;
            // Load runs first because ComputeGateStates reads the loaded per-level stars.
            Load();
            ComputeGateStates();
            Debug.Log("Save data Loaded!!!!!");
        }
    }

    /// <summary>
    /// ComputeUnlock can only set a gate to unlocked and never clears it, so a gate restored from
    /// the save or bought stays open.
    /// </summary>
    void ComputeGateStates() {
        foreach (var g in m_levelGates)
        {
            g.ComputeUnlock(m_currentPlayerData.m_nLevelStars);
        }
    }

    public void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();

        // File.Create truncates any existing file, so each save replaces the whole file.
        FileStream file = File.Create(Application.persistentDataPath + SAVE_DATA_FILE);

        // Save gate states
        for (int i = 0; i < m_levelGates.Length; i++) {
            // Flags are stored by position, so reordering m_levelGates would attach saved unlocks
            // to different gates.
            m_currentPlayerData.m_gateStates[i] = m_levelGates[i].m_bIsUnlocked;
        }
        //Serialize
        bf.Serialize(file, m_currentPlayerData);
        file.Close();
    }

    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + SAVE_DATA_FILE))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + SAVE_DATA_FILE, FileMode.Open);

            // Deserialize
            try
            {
                // On success the whole PlayerData is replaced, including its stored version, which
                // the check below reads.
                m_currentPlayerData = (PlayerData)bf.Deserialize(file);
            }
            catch (SerializationException)
            {
                // An unreadable file counts as version 0, so fresh defaults follow.
                m_currentPlayerData = new PlayerData();
            }
            finally
            {
                file.Close();
            }

            // Only saves at version 7 or 8 keep their progress. They keep it only after the
            // hard-level flags and timers are refreshed from the current defaults. Any other
            // version, like a missing or unreadable file, falls through to fresh defaults below.
            if (m_currentPlayerData.m_nVersion == m_nVersion || m_currentPlayerData.m_nVersion == 7)
            {
                // load gate states
                for (int i = 0; i < m_levelGates.Length; i++)
                {
                    // Saved flags are restored by position before ComputeGateStates runs in Awake,
                    // so bought gates survive a restart even without enough stars.
                    m_levelGates[i].m_bIsUnlocked = m_currentPlayerData.m_gateStates[i];
                }

                // Built only as a reference. Progress stays from the save, while hard-level flags
                // and timers come from these defaults.
                PlayerData defaultData = new PlayerData();
                for (int i = 0; i < m_currentPlayerData.m_nLevelStars.Length; i++)
                {
                    m_currentPlayerData.m_nLevelStars[i].m_bIsHardLevel = defaultData.m_nLevelStars[i].m_bIsHardLevel;
                    // A hard level whose default time is 0 gets a timer of 55 or 70 on each load,
                    // because Random.Range with ints excludes the upper bound and returns 0 or 1.
                    if (m_currentPlayerData.m_nLevelStars[i].m_bIsHardLevel && defaultData.m_nLevelStars[i].m_fTime == 0)
                        m_currentPlayerData.m_nLevelStars[i].m_fTime = UnityEngine.Random.Range(0, 2) == 0 ? 55 : 70;
                    else
                        m_currentPlayerData.m_nLevelStars[i].m_fTime = defaultData.m_nLevelStars[i].m_fTime;
                }
                // Returning here skips the default path, so a successful load does not rewrite the
                // file.
                return;
            }
        }
        // Stamped with the current version and saved at once, so the next Load finds an accepted
        // version.
        m_currentPlayerData = new PlayerData();
        m_currentPlayerData.m_nVersion = m_nVersion;
        Save();
    }

    /// <summary>
    /// Records the stars for m_nCurrentLevel, which SetLastPlayedLevel must have set before this
    /// call.
    /// </summary>
    public void SetStarsForCurrentLevel(byte nStars)
    {
        int nCurrentLevel = m_currentPlayerData.m_nCurrentLevel;
        SaveLevel currentlevel = m_currentPlayerData.m_nLevelStars[nCurrentLevel];
		// Checked before UpdateStars, so it reads the stars held before this result. A hard level
		// with none yet grants the golden pick axe.
		if (currentlevel.m_bIsHardLevel && currentlevel.m_nEarnedStars == 0)
			m_currentPlayerData.m_bIsGoldenPickAxe = true;

		// Totals, gates and unlocks are redone only when UpdateStars returns true. Either way the
		// data is saved at the end.
		if (currentlevel.UpdateStars(nStars))
        {
            int nTotalStars = 0;
            foreach (var star in m_currentPlayerData.m_nLevelStars)
                nTotalStars += star.m_nEarnedStars;

            // The score is the sum of earned stars over all levels, not just this one.
            GameManager.s_gameManager.GameRules.ReportLeaderBoardScore(nTotalStars);
            ComputeGateStates();
            bool bUnlockNextLevel = true;
            // This is true when the last unlocked level closes a group of 25, e.g. 24 or 49. The
            // next level then waits for that group's gate.
            if ((m_currentPlayerData.m_nLastLevelUnlocked + 1) % LevelGate.c_nGateLevels == 0)
            {
                // Example: last unlocked 49 gives (49+1) % 25 == 0, and 49 / 25 = 1, the gate
                // whose group ends at level 49.
                int nGateID = m_currentPlayerData.m_nLastLevelUnlocked / LevelGate.c_nGateLevels;
                if (!m_levelGates[nGateID].m_bIsUnlocked)
                {
                    bUnlockNextLevel = false;
                }
                else
                {
                    if (m_currentPlayerData.m_nLastLevelUnlocked + 1 < c_noOfLevels)
                    {
                        // When the gate is open but the player replays an earlier level, the check
                        // below would not fire. The level after the boundary is unlocked here
                        // instead. Example: last unlocked 24, gate 0 open, level 10 finished: 11 <
                        // 24, so level 25 unlocks.
                        if (nCurrentLevel + 1 < m_currentPlayerData.m_nLastLevelUnlocked)
                        {
                            m_currentPlayerData.m_nLastLevelUnlocked = m_currentPlayerData.m_nLastLevelUnlocked + 1;
                            m_currentPlayerData.m_nLevelStars[m_currentPlayerData.m_nLastLevelUnlocked].m_bIsUnlocked = true;

                            // Only the first unlocks are logged, indexes 1 to 5, sent as one-based
                            // level numbers 2 to 6.
                            if (m_currentPlayerData.m_nLastLevelUnlocked < 6)
                            {
                                FirebaseAnalytics.LogEvent(
                                    FirebaseAnalytics.EventLevelStart,
                                    FirebaseAnalytics.ParameterLevel,
                                    m_currentPlayerData.m_nLastLevelUnlocked + 1);
                            }
                        }
                    }
                }
            }
            // The normal path unlocks the next level only when it lies past the current unlock
            // front. Example: last unlocked 24 with gate 0 open, finishing level 24 gives 25 > 24,
            // so level 25 opens. With gate 0 locked, bUnlockNextLevel stops it.
            if (bUnlockNextLevel && nCurrentLevel + 1 < c_noOfLevels && nCurrentLevel + 1 > m_currentPlayerData.m_nLastLevelUnlocked) {
                m_currentPlayerData.m_nLastLevelUnlocked = nCurrentLevel + 1;
                // Unlock new level
                m_currentPlayerData.m_nLevelStars[nCurrentLevel + 1].m_bIsUnlocked = true;

                if (m_currentPlayerData.m_nLastLevelUnlocked < 6) {
                    FirebaseAnalytics.LogEvent(
                        FirebaseAnalytics.EventLevelStart,
                        FirebaseAnalytics.ParameterLevel,
                        m_currentPlayerData.m_nLastLevelUnlocked + 1);
                }
            }
        }
        Save();
    }

    public void SetLastPlayedLevel(int nLevel)
    {
        m_currentPlayerData.m_nCurrentLevel = nLevel;
        Save();
    }

    public int GetLastPlayedLevel()
    {
        return m_currentPlayerData.m_nCurrentLevel;
    }

    /// <summary>
    /// Only the upper bound is checked: levels at 300 or above return false.
    /// </summary>
    public bool IsBudgetLevel(int nLevel)
    {
        if (nLevel < c_noOfLevels)
            return m_currentPlayerData.m_nLevelStars[nLevel].m_bIsBudgetLevel;
        return false;
    }

    public bool IsHardLevel(int nLevel)
    {
        if (nLevel < c_noOfLevels)
            return m_currentPlayerData.m_nLevelStars[nLevel].m_bIsHardLevel;
        return false;
    }

    public float GetHardLevelTimer(int nLevel)
    {
        return m_currentPlayerData.m_nLevelStars[nLevel].m_fTime;
    }

    public bool IsLevelUnlocked(int nLevel)
    {
        if (nLevel < c_noOfLevels)
            return m_currentPlayerData.m_nLevelStars[nLevel].m_bIsUnlocked;
        else return false;
    }

    public int GetStarsEarnedForLevel(int nLevel)
    {
        if (nLevel < c_noOfLevels)
            return m_currentPlayerData.m_nLevelStars[nLevel].m_nEarnedStars;
        else return 0;
    }

    public void AddToSavings(long Add)
    {
        m_currentPlayerData.m_nSavings += Add;
        Save();
    }

    public long GetSavings()
    {
        return m_currentPlayerData.m_nSavings;
    }

    public long GetGemsAvailable()
    {
        return m_currentPlayerData.m_nGemsAvailable;
    }

    public void AddGems(long nGems)
    {
        m_currentPlayerData.m_nGemsAvailable += nGems;
        Save();
    }

    /// <summary>
    /// -1 signals a gate ID past the end of the table.
    /// </summary>
    public int GetGateRequiredStars(int gateID)
    {
        if (gateID < m_levelGates.Length)
            return m_levelGates[gateID].m_nRequiredStars;
        else
            return -1;
    }

    public int GetGateEarnedStars(int gateID)
    {
        if (gateID < m_levelGates.Length)
            return m_levelGates[gateID].m_nEarnedStars;
        else
            return -1;
    }

    public bool IsGateUnlocked(int gateID)
    {
        if (gateID < m_levelGates.Length)
            return m_levelGates[gateID].m_bIsUnlocked;
        else
            return false;
    }

    public int GetGatePrice(int gateID)
    {
        if (gateID < m_levelGates.Length)
            return m_levelGates[gateID].m_nCost;
        else
            return -1;
    }

    /// <summary>
    /// A gate can be bought once it is still locked and its group's last level has at least one
    /// star.
    /// </summary>
    public bool CanBuyGate(int nGateID)
    {
        if (!m_levelGates[nGateID].m_bIsUnlocked && GetStarsEarnedForLevel(m_levelGates[nGateID].m_nLevelEnd) > 0)
            return true;
        return false;
    }

    /// <summary>
    /// Opens the gate and moves the unlock front one level, unless it is already on the last level.
    /// Returns the resulting last unlocked index.
    /// </summary>
    public int BuyGate(int nGateID)
    {
        m_levelGates[nGateID].m_bIsUnlocked = true;
        if (m_currentPlayerData.m_nLastLevelUnlocked + 1 < c_noOfLevels)
        {
            m_currentPlayerData.m_nLastLevelUnlocked = m_currentPlayerData.m_nLastLevelUnlocked + 1;
            m_currentPlayerData.m_nLevelStars[m_currentPlayerData.m_nLastLevelUnlocked].m_bIsUnlocked = true;
        }
        Save();
        return m_currentPlayerData.m_nLastLevelUnlocked;
    }


    public int GetDRCurrentDay()
    {
        return m_currentPlayerData.m_nDRCurrentDay;
    }

    public long GetDRLastTime()
    {
        return m_currentPlayerData.m_nDRLastTime;
    }

    public void OnDRReceived()
    {
        m_currentPlayerData.m_nDRCurrentDay++;
        // ToBinary packs the DateTime, including its Kind, into a long. GetDRLastTime returns that
        // raw value, which DateTime.FromBinary turns back into a DateTime.
        m_currentPlayerData.m_nDRLastTime = System.DateTime.Now.ToBinary();
        Save();
    }

    public void OnDRReset()
    {
        m_currentPlayerData.m_nDRCurrentDay = 0;
        m_currentPlayerData.m_nDRLastTime = System.DateTime.Now.ToBinary();
        Save();
    }

    public void ResetCooldownForPU(int puID) {
        // A stored 0 decodes to DateTime.MinValue, so GetCooldownForPU then reports a very large
        // elapsed time.
        m_currentPlayerData.m_puCoolDowns[puID] = 0;
        Save();
    }

    public void SetCooldownForPU(int puID) {
        m_currentPlayerData.m_puCoolDowns[puID] = System.DateTime.Now.ToBinary();
        Save();
    }

    public double GetCooldownForPU(int puID) {
        System.DateTime cooldown = System.DateTime.FromBinary(m_currentPlayerData.m_puCoolDowns[puID]);
        // Milliseconds since SetCooldownForPU stored the local time, measured against the local
        // clock now.
        return System.DateTime.Now.Subtract(cooldown).TotalMilliseconds;
    }

    public void UpdateAchivementProgress(int nID, int nProgress) {
        m_currentPlayerData.m_achievementProgress[nID] = nProgress;
        Save();
    }

    public int GetProgressForAchivement(int nID) {
        return m_currentPlayerData.m_achievementProgress[nID];
    }

    public bool IsRated() {
        return m_currentPlayerData.m_bRated;
    }

    public void SetRated(bool bRated) {
        m_currentPlayerData.m_bRated = bRated;
        Save();
    }
    public void SetTutorialState(byte state)
    {
        m_currentPlayerData.m_TutorialState = state;
        Save();
    }

    public byte GetTutorialState()
    {
        return m_currentPlayerData.m_TutorialState;
    }

    public int GetPlayIntetstitalCounter()
    {
        return m_currentPlayerData.m_playIntestitalCounter;
    }

    public void SetInterstitalCounter(int nCounter)
    {
        m_currentPlayerData.m_playIntestitalCounter = nCounter;
        Save();
    }

    public int GetFailRewardCounter() {
        return m_currentPlayerData.m_failRewardCounter;
    }

    public void SetFailRewardCounter(int nCounter) {
        m_currentPlayerData.m_failRewardCounter = nCounter;
        Save();
    }

    public int GetScoreRewardCounter() {
        return m_currentPlayerData.m_scoreRewardCounter;
    }

    public void SetScoreRewardCounter(int nCounter) {
        m_currentPlayerData.m_scoreRewardCounter = nCounter;
        Save();
    }

    public int GetLastLevelUnlocked() {
        return m_currentPlayerData.m_nLastLevelUnlocked;
    }
    /// <summary>
    /// Returns the stored value as is, with no conversion.
    /// </summary>
    public long GetTimedLevelCooldown(int nLvl) {
        return m_currentPlayerData.m_timedLevelsLocked[nLvl].m_timedLvlTime;
    }

    public bool IsTimedLVLActive(int nLVL) {
        return m_currentPlayerData.m_timedLevelsLocked[nLVL].m_bIsActive;
    }

    /// <summary>
    /// Completing a timed level uses the same Deactivate as DeactivateTimedLevel.
    /// </summary>
    public void SetTimedLevelCompleted(int nLVL) {
        m_currentPlayerData.m_timedLevelsLocked[nLVL].Deactivate();
        Save();
    }

    public bool IsTimedLevelLocked(int nLVL) {
        return m_currentPlayerData.m_timedLevelsLocked[nLVL].m_bIsLocked;
    }

    public void ActivateTimedLevel(int nLVL) {
        m_currentPlayerData.m_timedLevelsLocked[nLVL].Activate();
        Save();
    }

    public void DeactivateTimedLevel(int nLVL) {
        m_currentPlayerData.m_timedLevelsLocked[nLVL].Deactivate();
        Save();
    }

    public void DeactivateGoldenPickAxe() {
        m_currentPlayerData.m_bIsGoldenPickAxe = false;
        Save();
    }

    public bool IsGoldenPickAxe() {
        return m_currentPlayerData.m_bIsGoldenPickAxe;
    }

    #region Settings

    public void SetAdsDisabled() {
        m_currentPlayerData.m_bAdsDisabled = true;
        Save();
    }

    public bool AreAdsDisabled() {
        return m_currentPlayerData.m_bAdsDisabled;
    }

    public void SetSoundState(bool bEnabled) {
        // Stored as a disabled flag and inverted again in IsSoundEnabled.
        m_currentPlayerData.m_bSoundDisabled = !bEnabled;
        Save();
    }

    public bool IsSoundEnabled() {
        return !m_currentPlayerData.m_bSoundDisabled;
    }
    #endregion
    /// <summary>
    /// One gate over a group of levels. It is unlocked by enough stars in levels 0 up to
    /// m_nLevelEnd, or by purchase.
    /// </summary>
    class LevelGate
    {
        /// <summary>
        /// Group size shared by the gate index arithmetic in SetStarsForCurrentLevel.
        /// </summary>
        public static int c_nGateLevels = 25;

        public int m_nLevelEnd;
        public int m_nRequiredStars;
        /// <summary>
        /// Recomputed from level data by ComputeUnlock, not saved.
        /// </summary>
        public int m_nEarnedStars;
        public int m_nCost;
        /// <summary>
        /// Set by ComputeUnlock, by BuyGate, or from saved flags in Load.
        /// </summary>
        public bool m_bIsUnlocked;
        public LevelGate(int nLvlEnd, int reqStars, int nCost) {
            m_nLevelEnd = nLvlEnd;
            m_nCost = nCost;
            m_nRequiredStars = reqStars;
        }

        public void ComputeUnlock(SaveLevel[] dataLevel) {
            // Gates ending past 300 skip counting, so their earned stars stay 0 and their flag is
            // left as it was. A gate ending at 299 still counts.
            if (m_nLevelEnd > SaveData.c_noOfLevels)
                return;
            m_nEarnedStars = 0;
            for (int i = 0; i <= m_nLevelEnd; i++) { // m_nLevelEnd counts until 24 - Therefore 0 -> m_nLevelEnd +1
                m_nEarnedStars += dataLevel[i].m_nEarnedStars;
            }
            // Example: gate 0 opens once levels 0 to 24 hold at least 65 stars together.
            if (m_nEarnedStars >= m_nRequiredStars)
                m_bIsUnlocked = true;
            else return;
        }
    }

}
