/*
 * Holds a bool that a downloaded patch plist can override at patchString, falling back to
 * defaultValue when the plist has no such entry.
 */
using System;

[Serializable]
public class GameEngineSerializablePatchableBool
{
	public bool defaultValue;

	public string patchString;

	private bool _value;

	[NonSerialized]
	public bool initialized;

	public bool value
	{
		get
		{
			// The first read subscribes to patch downloads and loads the value immediately, so
			// each later download refreshes it.
			if (!initialized)
			{
				initialized = true;
				GameEnginePatch.patchDownloadedDelegate += OnPatchDownloaded;
				OnPatchDownloaded();
			}

			return _value;
		}
	}

	public GameEngineSerializablePatchableBool()
	{
		initialized = false;
	}

	public void OnPatchDownloaded()
	{
		// With no plist loaded yet, _value is left unchanged, so it reads false rather than
		// defaultValue.
		if (GameEngineSingleton<GameEnginePatch>.Instance.plist != null)
		{
			_value = defaultValue;
			object valueForPath = GameEngineSingleton<GameEnginePatch>.Instance.plist.GetValueForPath(patchString);
			if (valueForPath != null)
			{
				_value = Convert.ToBoolean(valueForPath);
			}
		}
	}
}
