/*
 * Holds a player's saved progress as plain [Serializable] objects that do no I/O themselves.
 * PlayerData is the root: it owns an array of SaveLevel records for per-level stars, flags and a
 * time value, an array of SaveTimedLevel records for time-limited levels, and various counters,
 * currency, settings and cooldown slots. Field initializers build a new player's starting state,
 * so a freshly constructed PlayerData already has the first level unlocked and every other level
 * locked. SaveLevel.UpdateStars only ever raises a star count. SaveTimedLevel moves from inactive,
 * through Activate, which stamps the current local time, to Deactivate, which clears the stamp and
 * marks the entry locked.
 */
using System;

/// <summary>
/// Per-level save record whose three constructors differ in how unlock state and stars are set. The
/// first leaves the level locked with zero stars, the second takes unlock state explicitly, and the
/// third marks the level unlocked with a given star count. The third argument's type picks the
/// overload: a bool selects the second, while a numeric literal in a three-argument call selects
/// the first, because the third constructor has no default for fTime.
/// </summary>
[Serializable]
public class SaveLevel
{
		/// <summary>
		/// Best star result so far. It starts at 0 unless set by the third constructor, and
		/// afterwards changes only through UpdateStars or direct assignment to this public field.
		/// </summary>
		public byte m_nEarnedStars;
		public bool m_bIsHardLevel;
		/// <summary>
		/// Being readonly, this can only be assigned in code by the constructors, while the other
		/// flags stay public and mutable.
		/// </summary>
		public readonly bool m_bIsBudgetLevel;
		public bool m_bIsUnlocked;
		/// <summary>
		/// Time value given at construction. PlayerData's defaults give nonzero values only to some
		/// hard levels; for example, new SaveLevel(false, true, 10) stores 10f here.
		/// </summary>
		public float m_fTime;

		/// <summary>
		/// Leaves m_nEarnedStars at its default of 0 and the level locked. A call such as new
		/// SaveLevel(true, false, 0) binds here, with the int 0 converted to float.
		/// </summary>
		public SaveLevel(bool isBudgetLVL, bool isHardLVL, float fTime = 0.0f)
		{
				m_bIsHardLevel = isHardLVL;
				m_bIsBudgetLevel = isBudgetLVL;
				m_bIsUnlocked = false;
				m_fTime = fTime;
		}
		
		/// <summary>
		/// Used for the first entry of PlayerData.m_nLevelStars, the only default level created
		/// unlocked; its stars stay 0.
		/// </summary>
		public SaveLevel(bool isBudgetLVL, bool isHardLVL, bool bUnlocked, float fTime = 0.0f)
		{
				m_bIsHardLevel = isHardLVL;
				m_bIsBudgetLevel = isBudgetLVL;
				m_bIsUnlocked = bUnlocked;
				m_fTime = fTime;
		}

		/// <summary>
		/// Marks the level unlocked whatever the star count, 0 included, and because fTime has no
		/// default here, this overload needs all four arguments.
		/// </summary>
		public SaveLevel(bool isBudgetLVL, bool isHardLVL, byte nEarnedStars, float fTime)
		{
				m_bIsHardLevel = isHardLVL;
				m_bIsBudgetLevel = isBudgetLVL;
				m_nEarnedStars = nEarnedStars;
				m_bIsUnlocked = true;
				m_fTime = fTime;
		}
		
		/// <summary>
		/// Keeps the best result by storing nStars only when it is strictly greater, then returns
		/// whether anything changed. With 2 stored, UpdateStars(3) stores 3 and returns true, while
		/// UpdateStars(2) or UpdateStars(1) leaves 2 and returns false. A true result is therefore
		/// the only sign the record changed.
		/// </summary>
		public bool UpdateStars(byte nStars)
		{
				if (nStars > m_nEarnedStars)
				{
						m_nEarnedStars = nStars;
						return true;
				}
				return false;
		}

}

/// <summary>
/// Save state of one time-limited level, which starts inactive and not locked. Activate records a
/// start moment and sets the entry active; Deactivate clears the moment and locks the entry. Within
/// this class only Deactivate writes m_bIsLocked, and only ever to true.
/// </summary>
[Serializable]
public class SaveTimedLevel
{
		/// <summary>
		/// Holds whatever the constructor received until Activate replaces it with a
		/// DateTime.ToBinary value, which DateTime.FromBinary turns back into the moment. It
		/// becomes 0 after Deactivate.
		/// </summary>
		public long m_timedLvlTime;
		public bool m_bIsActive;
		public bool m_bIsLocked;

		/// <summary>
		/// Leaves every field at its default: time 0, inactive and not locked.
		/// </summary>
		public SaveTimedLevel() { }

		/// <summary>
		/// Sets only the time field, so both flags stay false.
		/// </summary>
		public SaveTimedLevel(long time) { m_timedLvlTime = time; }

		public void Activate()
		{
				// DateTime.Now is local time, and ToBinary keeps the Local kind in the encoded
				// value, so decoding yields local time again; comparing it with UTC values needs a
				// conversion first.
				m_timedLvlTime = DateTime.Now.ToBinary();
				m_bIsActive = true;
		}
		

		/// <summary>
		/// Resets the entry whether or not it was active, and it is the only place this class locks
		/// an entry.
		/// </summary>
		public void Deactivate()
		{
				m_timedLvlTime = 0;
				m_bIsLocked = true;
				m_bIsActive = false;
		}
}

/// <summary>
/// Root save object whose field initializers define a new player's starting state. Every array is
/// created at a fixed length, so code that indexes them depends on those lengths.
/// </summary>
[Serializable]
public class PlayerData {
	/// <summary>
	/// Has no initializer, so a new instance reports version 0.
	/// </summary>
	public int m_nVersion;

	public int m_nCurrentLevel;
	
	public long m_nSavings;

	public int m_nDRCurrentDay;
	
	public long m_nDRLastTime;

	public bool m_bRated;

	/// <summary>
	/// A new player starts with 10 gems, while the other counters and balances start at 0.
	/// </summary>
	public long m_nGemsAvailable = 10;

	public byte m_TutorialState;

	public bool m_bIsGoldenPickAxe;
	
	/// <summary>
	/// Three cooldown slots, all 0 in a new save.
	/// </summary>
	public long[] m_puCoolDowns = new long[3];

	/// <summary>
	/// Sixteen gate flags, of which only the last, index 15, starts true.
	/// </summary>
	public bool[] m_gateStates = new bool[16] { false, false, false, false,
																			false, false, false, false,
																			false, false, false, false,
																			false, false, false, true};
	/// <summary>
	/// These three counters start at 0 and are plain ints with no bounds kept here.
	/// </summary>
	public int m_playIntestitalCounter;

	public int m_failRewardCounter;

	public int m_scoreRewardCounter;

	/// <summary>
	/// One SaveTimedLevel per slot, each built with the long constructor. Its time field therefore
	/// starts at the argument given, with both flags false.
	/// </summary>
	public SaveTimedLevel[] m_timedLevelsLocked = new SaveTimedLevel[] {
																new SaveTimedLevel(0),
																new SaveTimedLevel(1),
														 new SaveTimedLevel(2),																new SaveTimedLevel(3),
														new SaveTimedLevel(4),																new SaveTimedLevel(5),
														new SaveTimedLevel(6),																new SaveTimedLevel(7),
														new SaveTimedLevel(8),																new SaveTimedLevel(9),
														new SaveTimedLevel(10),																new SaveTimedLevel(11),
														new SaveTimedLevel(12),																new SaveTimedLevel(13),
														new SaveTimedLevel(14),																new SaveTimedLevel(15),
														new SaveTimedLevel(16),																new SaveTimedLevel(17),
														new SaveTimedLevel(18),																new SaveTimedLevel(19),
														new SaveTimedLevel(20),																new SaveTimedLevel(21),
														new SaveTimedLevel(22),																new SaveTimedLevel(23),
														new SaveTimedLevel(24),																new SaveTimedLevel(25),
														new SaveTimedLevel(26),																new SaveTimedLevel(27),
														new SaveTimedLevel(28),																new SaveTimedLevel(29),
														new SaveTimedLevel(30),																new SaveTimedLevel(32)};
	
	/// <summary>
	/// Starts at 0, as does m_nCurrentLevel.
	/// </summary>
	public int m_nLastLevelUnlocked;

	/// <summary>
	/// The length comes from the constant AchievementsManager.c_achivementsNO, so changing that
	/// constant changes the array size of new saves; every entry starts at 0.
	/// </summary>
	public int[] m_achievementProgress = new int[AchievementsManager.c_achivementsNO];

	public bool m_bAdsDisabled;

	public bool m_bSoundDisabled;

	/// <summary>
	/// Default per-level records. Only the first entry uses the bool constructor and starts
	/// unlocked; all others use the first constructor and start locked with 0 stars. The first flag
	/// marks budget levels and the second hard levels. Hard entries in the early rows carry nonzero
	/// time values such as 10, 14 and 25, and the later ones carry 0. A level's position in this
	/// array is its identity, so inserting or removing an entry shifts every later level's saved
	/// state onto a different level.
	/// </summary>
	public SaveLevel[] m_nLevelStars = new SaveLevel[]
																		{new SaveLevel(false, false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, true, 10), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 14),
																		 new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 15), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 14),
																		 new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 25), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 21),
																		 new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 15), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 25),
																		 new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 37), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0),
																		 new SaveLevel(false, true, 33), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 12), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0),
																		 new SaveLevel(false, true, 35), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 30), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0),
																		 new SaveLevel(false, false, 0), new SaveLevel(false, true, 30), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 48), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0),
																		 new SaveLevel(false, false, 0), new SaveLevel(false, true, 43), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 65), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0),
																		 new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 75), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0),
																		 new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0),
																		 new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0),
																		 new SaveLevel(false, true, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0),
																		 new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0),
																		 new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0),
																		 new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0),
																		 new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0),
																		 new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0),
																		 new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0),
                                    new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0),
																		 new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0),
																		 new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0),
																		 new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0),
																		 new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0),
																		 new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0),
																		 new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0),
																		 new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0),
																		 new SaveLevel(false, true, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0),
																		 new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, true, 0), new SaveLevel(true, false, 0), new SaveLevel(false, false, 0), new SaveLevel(false, false, 0), new SaveLevel(true, false, 0) };
}
