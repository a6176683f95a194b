/*
 * Applies a saved graphics quality level at startup and saves each new level, storing the index
 * under the "QualityLevel" preference.
 */
using UnityEngine;

public class GameEngineQuality : GameEngineSingleton<GameEngineQuality>
{
	public enum QualityLevel
	{
		Low,
		Medium,
		High
	}

	void Awake()
	{
		if (PlayerPrefs.HasKey("QualityLevel"))
		{
			// Without a saved key, the project's default quality level stays.
			QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("QualityLevel"), true);
		}
	}

	public void SetQualityLevel(int level)
	{
		QualitySettings.SetQualityLevel(level, true);
		PlayerPrefs.SetInt("QualityLevel", level);
		// Saving at once keeps the choice even if the app is killed before it quits normally.
		PlayerPrefs.Save();
	}

	public QualityLevel GetQualityLevelEnum()
	{
		// Quality indices 0 to 2 map to Low, Medium and High; a higher index casts to a value with
		// no name.
		return (QualityLevel)QualitySettings.GetQualityLevel();
	}
}
