/*
 * Keeps the game's persistent storage property list in a file under the persistent data path.
 * Awake loads the file, fills install info and records the played time at load. Save adds the
 * elapsed time, writes the file and, when enabled, calls the cloud save. The cloud save hook then
 * adds the written file. Reset builds a new list that keeps the install data and lets
 * onResetStorage handlers copy their keys from the old one before saving.
 */
using System;
using System.IO;
using UnityEngine;

public class GameEngineStorage : GameEngineSingleton<GameEngineStorage>
{
	public enum InstallType
	{
		FREE,
		PAID
	}

	private const string StorageFolder = "Storage";
	private const string StorageFileName = "GameEngineStorage.plist";

	public GameEnginePropertyList plist;

	public InstallType appFirstInstallType;
	public DateTime installDate;
	public int lastSavedPlayedSeconds;

	// played seconds stored when loaded, and the time they were loaded
	private int loadedPlayedSeconds;
	private float loadedTime;

	public delegate void OnResetStorageDelegate(GameEnginePropertyList plist, GameEnginePropertyList old);

	// raised by Reset with the new and the old plist, so each service copies what it keeps
	public static event OnResetStorageDelegate onResetStorage;

	public static string GetAbsoluteStoragePath(string fileName)
	{
		// Given an empty name, this gives the storage folder path itself.
		return Path.Combine(Application.persistentDataPath, StorageFolder, fileName);
	}

	public static void GetCloudRelatedStorage(out string gameVersion, out int playedSeconds)
	{
		gameVersion = GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("GameVersion", "0.0.0");
		playedSeconds = GameEngineSingleton<GameEngineStorage>.Instance.lastSavedPlayedSeconds;
	}

	void Awake()
	{
		plist = new GameEnginePropertyList();
		Directory.CreateDirectory(GetAbsoluteStoragePath(string.Empty));
		string path = GetAbsoluteStoragePath(StorageFileName);
		if (File.Exists(path))
		{
			// LoadFromBytes returns false on a malformed file, and the result is not checked, so
			// plist stays empty.
			plist.LoadFromBytes(File.ReadAllBytes(path));
		}

		// A missing key reads as FREE.
		appFirstInstallType = (InstallType)plist.getInt("AppFirstInstallType", (int)InstallType.FREE);
		installDate = plist.getDate("InstallDate", DateTime.MinValue);
		if (installDate == DateTime.MinValue)
		{
			// On first launch the install date is set now but reaches disk only with the next
			// Save.
			installDate = DateTime.Now;
			plist.setDate("InstallDate", installDate);
		}

		loadedPlayedSeconds = plist.getInt("PlayedSeconds", 0);
		loadedTime = Time.realtimeSinceStartup;
		lastSavedPlayedSeconds = loadedPlayedSeconds;

		GameEngineSingleton<GameEngineCloudStorage>.Instance.onCloudStorageSave += OnCloudStorageSave;
	}

	public void Save()
	{
		// For example, 100 seconds loaded at 5s, saved at 65.7s, gives 100 + 60 = 160.
		// loadedPlayedSeconds itself never changes, so repeated saves do not count time twice.
		lastSavedPlayedSeconds = loadedPlayedSeconds + (int)(Time.realtimeSinceStartup - loadedTime);
		plist.setInt("PlayedSeconds", lastSavedPlayedSeconds);
		plist.setString("GameVersion", GameEngine.buildConfiguration.gameVersion);

		byte[] utf8;
		byte[] binary;
		// Only the XML bytes are written; binary is always null here.
		plist.GetBytes(out utf8, out binary);
		File.WriteAllBytes(GetAbsoluteStoragePath(StorageFileName), utf8);

		if (GameEngine.buildConfiguration.enableCloudStorage)
		{
			GameEngineSingleton<GameEngineCloudStorage>.Instance.Save();
		}
	}

	public void Reset()
	{
		GameEnginePropertyList old = plist;
		plist = new GameEnginePropertyList();
		// Only the install type and install date carry over; every other key is lost unless an
		// onResetStorage handler copies it.
		plist.setInt("AppFirstInstallType", old.getInt("AppFirstInstallType", (int)InstallType.FREE));
		plist.setDate("InstallDate", installDate);

		if (onResetStorage != null)
		{
			onResetStorage(plist, old);
		}
		// Play time is not reset, because Save rebuilds PlayedSeconds from the values kept at
		// load.
		Save();
	}

	public void OnAppConfigDownloaded()
	{
		Save();
	}

	// values set without a save are kept when the app goes to the background or quits
	void OnApplicationPause(bool pauseStatus)
	{
		// Only the move to the background saves; returning to the foreground does nothing.
		if (pauseStatus)
		{
			Save();
		}
	}

	void OnApplicationQuit()
	{
		Save();
	}

	// adds the storage file to the cloud save
	bool OnCloudStorageSave(GameEnginePropertyList cloudPlist)
	{
		string path = GetAbsoluteStoragePath(StorageFileName);
		// Before the first Save there is no file, so nothing is added and the result is false.
		if (!File.Exists(path))
		{
			return false;
		}
		return GameEngineSingleton<GameEngineCloudStorage>.Instance.AddFileContent(cloudPlist, StorageFileName, File.ReadAllBytes(path));
	}
}
