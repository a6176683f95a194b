/*
 * Reports facts about the running device. It maps the build configuration's target to a Platform
 * value, and from that value it derives a lowercase token and a display name. It can also tell
 * whether any camera is present.
 */
using UnityEngine;

public class GameEngineDevice : GameEngineSingleton<GameEngineDevice>
{
	public enum Platform
	{
		Android,
		Amazon,
		iOS,
		MacOS,
		WSA,
		WebGL,
		XboxOne
	}

	public Platform platform
	{
		get
		{
			// Any build target without a case falls to Android, so this getter never returns
			// WebGL.
			switch (GameEngine.buildConfiguration.buildTarget)
			{
			case GameEngineBuildConfiguration.ZendatorBuildTarget.Amazon:
				return Platform.Amazon;
			case GameEngineBuildConfiguration.ZendatorBuildTarget.iOS:
				return Platform.iOS;
			case GameEngineBuildConfiguration.ZendatorBuildTarget.MacOS:
				return Platform.MacOS;
			case GameEngineBuildConfiguration.ZendatorBuildTarget.Windows10:
				return Platform.WSA;
			case GameEngineBuildConfiguration.ZendatorBuildTarget.XboxOne:
				return Platform.XboxOne;
			default:
				return Platform.Android;
			}
		}
	}

	// token in file names, e.g. the app config's
	public string platformName
	{
		// For example, WSA gives "wsa" and XboxOne gives "xboxone"; the invariant culture keeps
		// "iOS" as "ios" on every locale.
		get { return platform.ToString().ToLowerInvariant(); }
	}

	public string platformReadableName
	{
		get
		{
			switch (platform)
			{
			case Platform.MacOS:
				return "macOS";
			case Platform.WSA:
				return "Windows";
			case Platform.XboxOne:
				return "Xbox One";
			default:
				// Android, Amazon and iOS show under their enum names unchanged.
				return platform.ToString();
			}
		}
	}

	// this device is a phone, not a TV box
	public bool IsAndroidTV()
	{
		// Always false, whatever the hardware.
		return false;
	}

	public bool HasWebCam()
	{
		// True as soon as Unity lists one camera device.
		return WebCamTexture.devices.Length > 0;
	}
}
