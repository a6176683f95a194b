/*
 * On wake, fetches the active build configuration from the build settings prefab, stores it for
 * subclasses, and logs its name or an error quoting the configured name.
 */
using UnityEngine;

[Prefab("")]
public class GameEngineConfiguration<T> : GameEngineSingleton<T> where T : MonoBehaviour
{
	[ReadOnly]
	public GameEngineBuildConfiguration buildConfiguration;

	public virtual void Awake()
	{
		GameEngineBuildSettings l_buildSettings = GameEngineBuildSettings.getPrefab();
		this.buildConfiguration = l_buildSettings.GetActiveConfiguration();
		if (this.buildConfiguration == null)
		{
			Debug.LogError("GameEngineConfiguration: Build error. No configuration active or missing. Built with: '" + l_buildSettings.activeConfigurationName + "'");
			// Returning here leaves buildConfiguration null, so code reading it after Awake must
			// allow for that.
			return;
		}
		else
		{
			Debug.Log("GameEngineConfiguration: Active build configuration: " + this.buildConfiguration.configurationName);
		}
	}
}
