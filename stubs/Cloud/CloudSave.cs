// Stand-in for the platform's cloud save behind GameEngineCloudStorage: one file beside the app's
// persistentDataPath holds the last save handed to the cloud.
using System.IO;
using UnityEngine;

public static class CloudSave
{
	static string file { get { return Application.persistentDataPath.TrimEnd('/', '\\') + ".cloud"; } }

	// null when nothing was saved yet
	public static byte[] Load()
	{
		return File.Exists(file) ? File.ReadAllBytes(file) : null;
	}

	public static void Store(byte[] data)
	{
		File.WriteAllBytes(file, data);
	}
}
