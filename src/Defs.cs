/*
 * Shared game-wide values: achievement and leaderboard identifiers, focus-flash tuning, a UI color
 * palette, a recording length and a storage key name.
 */
using UnityEngine;

public class Defs {
	public enum Achievements {
		/// <summary>
		/// Nothing sits at -1 so the real achievements count from 0: FirstWin is 0,
		/// FieldGoalInGame_1 is 1, up to Graveyard at 17; inserting a member shifts every later
		/// value.
		/// </summary>
		Nothing = -1,
		FirstWin,
		FieldGoalInGame_1,
		ThreePointerInGame,
		PointsInGame_10,
		PointsInGame_20,
		SlamDunk,
		SeasonAmerica,
		SeasonZendator,
		SeasonEurope,
		SeasonInternationalLong,
		SeasonInternationalShort,
		SeasonLong,
		SeasonMedium,
		SeasonShort,
		SeasonSBA,
		SeasonWBCBL,
		PlayedTutorial,
		Graveyard,
	};

	public enum Leaderboard { WorldRanking };

	public const string kGameConfigurationPrefab = "";
	public const string kGameEngineAnalyticsPrefab = "";
	public const string kGameEngineInAppPurchasePrefab = "";

	public const float kGameEngineFocusDefaultFlashMin = 0.3f;
	public const float kGameEngineFocusDefaultFlashSpeed = 6.0f;
	public const float kGameEngineFocusDefaultFlashMultiplier = 0.3f;

	/// <summary>
	/// Color is a struct and cannot be const, so these are mutable static fields.
	/// </summary>
	public static Color kGameEngineFocusDefaultColorNormal = new Color (1.0f, 1.0f, 1.0f, 1.0f);
	public static Color kGameEngineFocusDefaultColorFocus = Color.red;

	public static Color colorGreen = new Color(0.67f, 0.74f, 0.38f);
	public static Color colorYellow = new Color(0.98f, 0.57f, 0.21f);
	public static Color colorGray = new Color(0.42f, 0.42f, 0.42f);
	public static Color colorRed = new Color(1.0f, 0.0f, 0.0f);
	public static Color colorRedLight = new Color(0.50f, 0.16f, 0.16f);
	/// <summary>
	/// Only this color sets alpha (0.84); the three-argument constructors above give alpha 1.
	/// </summary>
	public static Color colorBlue = new Color(0.12f, 0.16f, 0.18f, 0.84f);

	public static int recordTimeInSeconds = 10;
	/// <summary>
	/// Set once during type initialization, after recordTimeInSeconds because it is declared first:
	/// 10 times 60 gives 600; later changes to recordTimeInSeconds do not update it.
	/// </summary>
	public static int recordFrames = recordTimeInSeconds * 60;
	
	public static string kNoAdsShowCalls = "ProDialogTries";
}
