/*
 * Holds per-platform strings, ints and bools as serializable fields for Unity's inspector, and
 * picks one value at run time from GameEngine.buildConfiguration.buildTarget. In every class, get
 * and set choose between only two fields: amazon when the target is Amazon, and android for any
 * other target. PlatformSpecificString, PlatformSpecificInt and PlatformSpecificBool first check
 * an editor override, which applies only while Application.isEditor is true and
 * overrideInsideEditor is set. The Editor-named variants have no override and return the chosen
 * field unchanged. Only PlatformSpecificString substitutes fallback when the chosen string is
 * empty.
 */
using UnityEngine;

#region PlatformSpecificString

[System.Serializable]
public class PlatformSpecificString {

	/// <summary>
	/// Takes effect only inside the editor; in a player build Application.isEditor is false, so
	/// this flag is ignored.
	/// </summary>
	public bool overrideInsideEditor;
	[Multiline]
	public string fallback          = string.Empty;
    [Multiline]
    public string iOS               = string.Empty;
	[Multiline]
	public string android           = string.Empty;
	[Multiline]
	public string amazon            = string.Empty;
	[Multiline]
	public string webGL             = string.Empty;
	[Multiline]
	public string macOS             = string.Empty;
	[Multiline]
	public string windows           = string.Empty;
	[Multiline]
	public string xboxOne           = string.Empty;
	[Multiline]
	public string overrideInsideEditorValue = string.Empty;

	public string get()
	{
		if (Application.isEditor && overrideInsideEditor)
		{
			// An empty override does not fall through to the build target; it goes straight to
			// fallback.
			if (overrideInsideEditorValue.Length == 0)
              return fallback;
            else
              return overrideInsideEditorValue;
		}
        
        // Any target other than Amazon, not just Android, reads the android field. For example, an
        // Amazon build with amazon left empty returns fallback.
        if (GameEngine.buildConfiguration.buildTarget == GameEngineBuildConfiguration.ZendatorBuildTarget.Amazon)
        {
            if (amazon.Length == 0)
              return fallback;
            else
              return amazon;
        }
        else
        {
            if (android.Length == 0)
              return fallback;
            else
              return android;
        }
	}
	
	/// <summary>
	/// Writes the field that get reads for the current build target. overrideInsideEditorValue is
	/// left untouched, so while the override is active, get keeps returning the override.
	/// </summary>
	public void set(string value)
	{
        if (GameEngine.buildConfiguration.buildTarget == GameEngineBuildConfiguration.ZendatorBuildTarget.Amazon)
          amazon = value;
        else
          android = value;
	}
}

#endregion

#region PlatformSpecificEditorString

[System.Serializable]
public class PlatformSpecificEditorString {

    [Multiline]
    public string iOS               = string.Empty;
	[Multiline]
	public string android           = string.Empty;
	[Multiline]
	public string amazon            = string.Empty;
	[Multiline]
	public string webGL             = string.Empty;
	[Multiline]
	public string macOS             = string.Empty;
	[Multiline]
	public string windows           = string.Empty;
	[Multiline]
	public string xboxOne           = string.Empty;
	
	/// <summary>
	/// Returns the selected field even when it is empty, with no fallback and no editor check.
	/// </summary>
	public string get()
	{
        if (GameEngine.buildConfiguration.buildTarget == GameEngineBuildConfiguration.ZendatorBuildTarget.Amazon)
          return amazon;
        else
          return android;
	}
	
	public void set(string value)
	{
        if (GameEngine.buildConfiguration.buildTarget == GameEngineBuildConfiguration.ZendatorBuildTarget.Amazon)
          amazon = value;
        else
          android = value;
	}
}

#endregion

#region PlatformSpecificEditorInt

[System.Serializable]
public class PlatformSpecificEditorInt {

	public int iOS;
	public int android;
	public int amazon;
	public int webGL;
	public int macOS;
	public int windows;
	public int xboxOne;
	
	public int get()
	{
        if (GameEngine.buildConfiguration.buildTarget == GameEngineBuildConfiguration.ZendatorBuildTarget.Amazon)
          return amazon;
        else
          return android;
	}
	
	public void set(int value)
	{
        if (GameEngine.buildConfiguration.buildTarget == GameEngineBuildConfiguration.ZendatorBuildTarget.Amazon)
          amazon = value;
        else
          android = value;
	}
}

#endregion

#region PlatformSpecificInt

[System.Serializable]
public class PlatformSpecificInt {

	public int iOS;
	public int android;
    public int amazon;
    public int webGL;
    public int macOS;
    public int windows;
    public int xboxOne;
    public bool overrideInsideEditor;
	public int overrideInsideEditorValue;
	
	/// <summary>
	/// The override applies only when both conditions hold. Zero is a valid stored value, so there
	/// is no fallback step.
	/// </summary>
	public int get()
	{
      if (Application.isEditor && overrideInsideEditor)
        return overrideInsideEditorValue;

      if (GameEngine.buildConfiguration.buildTarget == GameEngineBuildConfiguration.ZendatorBuildTarget.Amazon)
        return amazon;

      return android;
	}
	
	public void set(int value)
	{
      if (GameEngine.buildConfiguration.buildTarget == GameEngineBuildConfiguration.ZendatorBuildTarget.Amazon)
        amazon = value;
      else
        android = value;
	}
}

#endregion

#region PlatformSpecificBool

[System.Serializable]
public class PlatformSpecificBool {

	public bool iOS;
	public bool android;
    public bool amazon;
    public bool webGL;
    public bool macOS;
    public bool windows;
    public bool xboxOne;
    public bool overrideInsideEditor;
	public bool overrideInsideEditorValue;
	
	/// <summary>
	/// Uses the same order as PlatformSpecificInt.get: the editor override first, then amazon for
	/// an Amazon target, otherwise android.
	/// </summary>
	public bool get()
	{
        if (Application.isEditor && overrideInsideEditor)
          return overrideInsideEditorValue;

        if (GameEngine.buildConfiguration.buildTarget == GameEngineBuildConfiguration.ZendatorBuildTarget.Amazon)
          return amazon;

        return android;
	}
	
	public void set(bool value)
	{
        if (GameEngine.buildConfiguration.buildTarget == GameEngineBuildConfiguration.ZendatorBuildTarget.Amazon)
          amazon = value;
        else
          android = value;
	}
}

#endregion

#region PlatformSpecificEditorBool

[System.Serializable]
public class PlatformSpecificEditorBool {

	public bool iOS;
	public bool android;
    public bool amazon;
    public bool webGL;
    public bool macOS;
    public bool windows;
    public bool xboxOne;
	
	/// <summary>
	/// Reads the same two fields as the other classes; the editor state has no effect here.
	/// </summary>
	public bool get()
	{
      if (GameEngine.buildConfiguration.buildTarget == GameEngineBuildConfiguration.ZendatorBuildTarget.Amazon)
        return amazon;
      else
        return android;
	}
	
	public void set(bool value)
	{
      if (GameEngine.buildConfiguration.buildTarget == GameEngineBuildConfiguration.ZendatorBuildTarget.Amazon)
        amazon = value;
      else
        android = value;
	}
}

#endregion
