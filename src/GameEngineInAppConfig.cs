using System;

/// <summary>
/// Game engine in app obfuscator.
/// </summary>
[Serializable]
public class GameEngineInAppObfuscator
{
	public string data = null;
	public string order = null;
	public int key;
}

/// <summary>
/// Game engine in app product definition. Defines product identifier and consumption type.
/// </summary>
[Serializable]
public class GameEngineInAppProductDefinition
{
	public string identifier;
	public bool isConsumable;
	/// <summary>
	/// Defaults to false, so products leave ads on unless set.
	/// </summary>
	public bool disablesAds = false;
}
