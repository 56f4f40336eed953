/// <summary>
/// Holds string constants that pair each identifier used in code with the ID string it stands for:
/// every field is an achievement ID except one leaderboard ID. The class has no state or methods,
/// so callers read these values directly and nothing here needs to be called in any order. Because
/// they are `const`, C# copies each value into the code that uses it at compile time, so changing a
/// value means rebuilding every assembly that refers to it.
/// </summary>
public static class GPGSIds
{
	/// <summary>
	/// Each value is the field name upper-cased with `_id` inserted after the first word:
	/// `achievement_goal_digger_25` becomes "ACHIEVEMENT_ID_GOAL_DIGGER_25". Entries are not
	/// sorted, so sibling tiers such as 25, 100 and 250 are spread through the class.
	/// </summary>
	public const string achievement_goal_digger_25 = "ACHIEVEMENT_ID_GOAL_DIGGER_25";
	public const string achievement_cod_250 = "ACHIEVEMENT_ID_COD_250";
	public const string achievement_piggy_banker_250 = "ACHIEVEMENT_ID_PIGGY_BANKER_250";
	public const string achievement_oldschool_miner_50 = "ACHIEVEMENT_ID_OLDSCHOOL_MINER_50";
	public const string achievement_arrr_me_5_treasures = "ACHIEVEMENT_ID_ARRR_ME_5_TREASURES";
	public const string achievement_piggy_banker_500 = "ACHIEVEMENT_ID_PIGGY_BANKER_500";
	public const string achievement_arrr_me_25_treasure = "ACHIEVEMENT_ID_ARRR_ME_25_TREASURE";
	public const string achievement_oil_tycoon_150 = "ACHIEVEMENT_ID_OIL_TYCOON_150";
	public const string achievement_goal_digger_100 = "ACHIEVEMENT_ID_GOAL_DIGGER_100";
	public const string achievement_oil_tycoon_25 = "ACHIEVEMENT_ID_OIL_TYCOON_25";
	public const string achievement_plumber_engineer_10 = "ACHIEVEMENT_ID_PLUMBER_ENGINEER_10";
	public const string achievement_piggy_banker_1500 = "ACHIEVEMENT_ID_PIGGY_BANKER_1500";
	public const string achievement_plumber_engineer_50 = "ACHIEVEMENT_ID_PLUMBER_ENGINEER_50";
	public const string achievement_cod_1000 = "ACHIEVEMENT_ID_COD_1000";
	public const string achievement_cod_500 = "ACHIEVEMENT_ID_COD_500";
	public const string achievement_goal_digger_250 = "ACHIEVEMENT_ID_GOAL_DIGGER_250";
	public const string achievement_plumber_engineer_20 = "ACHIEVEMENT_ID_PLUMBER_ENGINEER_20";
	/// <summary>
	/// This is the only leaderboard constant; all the other fields here are achievement IDs.
	/// </summary>
	public const string leaderboard_pro_plumbers = "LEADERBOARD_ID_PRO_PLUMBERS";
	public const string achievement_oldschool_miner_10 = "ACHIEVEMENT_ID_OLDSCHOOL_MINER_10";
	public const string achievement_piggy_banker_2500 = "ACHIEVEMENT_ID_PIGGY_BANKER_2500";
	public const string achievement_oldschool_miner_75 = "ACHIEVEMENT_ID_OLDSCHOOL_MINER_75";
	public const string achievement_cod_5000 = "ACHIEVEMENT_ID_COD_5000";
	/// <summary>
	/// Unlike its sibling fields, this name has no number in it; the value follows the same
	/// upper-case pattern.
	/// </summary>
	public const string achievement_arrr_me_treasure = "ACHIEVEMENT_ID_ARRR_ME_TREASURE";
	public const string achievement_oldschool_miner_25 = "ACHIEVEMENT_ID_OLDSCHOOL_MINER_25";
	public const string achievement_arrr_me_15_treasures = "ACHIEVEMENT_ID_ARRR_ME_15_TREASURES";
	public const string achievement_piggy_banker_100 = "ACHIEVEMENT_ID_PIGGY_BANKER_100";
	public const string achievement_goal_digger_50 = "ACHIEVEMENT_ID_GOAL_DIGGER_50";
	public const string achievement_arrr_me_10_treasures = "ACHIEVEMENT_ID_ARRR_ME_10_TREASURES";
	public const string achievement_cod_2500 = "ACHIEVEMENT_ID_COD_2500";
	public const string achievement_oil_tycoon_350 = "ACHIEVEMENT_ID_OIL_TYCOON_350";
	public const string achievement_oil_tycoon_50 = "ACHIEVEMENT_ID_OIL_TYCOON_50";
	public const string achievement_plumber_engineer_35 = "ACHIEVEMENT_ID_PLUMBER_ENGINEER_35";
	public const string achievement_goal_digger_375 = "ACHIEVEMENT_ID_GOAL_DIGGER_375";
	public const string achievement_oil_tycoon_10 = "ACHIEVEMENT_ID_OIL_TYCOON_10";
	public const string achievement_plumber_engineer_3 = "ACHIEVEMENT_ID_PLUMBER_ENGINEER_3";
	/// <summary>
	/// Adding an entry needs only another `const string`, since nothing in this class lists or
	/// counts the fields.
	/// </summary>
	public const string achievement_oldschool_miner_150 = "ACHIEVEMENT_ID_OLDSCHOOL_MINER_150";
}
