/*
 * Coordinates cloud save games: it builds the property list to upload, restores local files from a
 * downloaded list, and runs the reset-progress flow. The cloud side calls in through Authenticated
 * and OnCloudStorageLoaded, while callers register their callbacks beforehand with Authenticate
 * and LoadSavedGame. Save runs SaveNow at most once per five seconds. SaveNow refuses to upload
 * when the last downloaded cloud data has more played seconds or a newer game version.
 * ResetGameProgress shows a confirm dialog and then a wait dialog, and a coroutine then clears
 * cloud and local data and loads a scene.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


[Prefab]
public class GameEngineCloudStorage : GameEngineSingleton<GameEngineCloudStorage>
{
	private Action< bool > onAuthenticated;
	private Action< bool,GameEnginePropertyList > onCloudStorageLoaded;

	/// <summary>
	/// Not written by the code here; it is a public holder for bytes to save.
	/// </summary>
	public byte[] cloudStorageDataToSave;


	public delegate bool OnCloudStorageSave(GameEnginePropertyList plist);

	/// <summary>
	/// SaveNow raises this with the freshly built list so subscribers can add their data, for
	/// example through AddFileContent; it needs at least one subscriber.
	/// </summary>
	public event OnCloudStorageSave onCloudStorageSave;


	/// <summary>
	/// Awake sets this to MinValue, so the first Save call saves at once.
	/// </summary>
	public DateTime lastSaveDate;


	private GameEnginePropertyList cloudStorageSaveData;

	/// <summary>
	/// Kept after a load so SaveNow can refuse uploads that would overwrite newer cloud progress.
	/// </summary>
	public GameEnginePropertyList downloadedCloudStorageData;
 
	private Dialog resetGameProgressPrefabDialog;
	private GameEngineMenuManager resetGameProgressMenuManager;
	private string resetGameProgressSceneToLoad;
    /// <summary>
    /// LoadSavedGame sets this and every load clears it, so only a load requested through
    /// LoadSavedGame writes files.
    /// </summary>
    public bool updateLocalGameData;

    public void Awake()
	{
		lastSaveDate = System.DateTime.MinValue;
	}

	public bool IsSupported()
	{
		return GameEngine.buildConfiguration.enableCloudStorage;
	}

    /// <summary>
    /// Restores files only when the data parses, the local build is not older than the cloud
    /// version, and a restore was requested. The registered callback is always invoked afterwards,
    /// even for missing data.
    /// </summary>
    public void OnCloudStorageLoaded(bool loaded,byte[] data)
    {
        // With no data, downloadedCloudStorageData keeps its previous value and that is what the
        // callback receives.
        if (!loaded || data == null || data.Length == 0)
        {
            Debug.Log("GameEngineCloudStorage: No save game available");
        }
        else
        {
            try
            {
                string gameVersion = "0.0.0";
                int playedSeconds = 0;
                // Get local
                GameEngineStorage.GetCloudRelatedStorage(out gameVersion, out playedSeconds);
                Debug.Log("GameEngineCloudStorage: local gameVersion: " + gameVersion + " playedSeconds: " + playedSeconds);
                // Get from cloud
                downloadedCloudStorageData = new GameEnginePropertyList();
                if (!downloadedCloudStorageData.LoadFromBytes(data))
                {
                    Debug.LogWarning("OnCloudStorageLoaded: can't load data from cloud, invalid format");
                }
                else
                {
                    Debug.Log("OnCloudStorageLoaded: cloud gameVersion: " + downloadedCloudStorageData.getString("GameVersion", string.Empty) +
                                                    " playedSeconds: " + downloadedCloudStorageData.getInt("PlayedSeconds", 0));
                        // don't use cloud data if local version is older than cloud version
                        System.Version cloudVersion = new System.Version(downloadedCloudStorageData.getString("GameVersion", "0.0.0"));
                        System.Version localVersion = new System.Version(GameEngine.buildConfiguration.gameVersion);
                        if (localVersion.CompareTo(cloudVersion) == -1)
                        {
                            Debug.LogWarning("GameEngineCloudStorage: don't use cloud data as local version is older than cloud version");
                        }
                        else
                        {
                            // Restore files
                            if (updateLocalGameData)
                            {
                                GameEnginePropertyList files = downloadedCloudStorageData.getPropertyList("Files");
                                if (files == null)
                                {
                                    Debug.LogWarning("OnCloudStorageLoaded: no files in save game");
                                }
                                else
                                {
                                    foreach (string fileName in files.Keys)
                                    {
                                        GameEnginePropertyList fileContent = files.getPropertyList(fileName);
                                        if (fileContent == null)
                                        {
                                            Debug.LogWarning("OnCloudStorageLoaded: no file content record for " + fileName);
                                        }
                                        else
                                        {
                                            string content = fileContent.getString("Content", string.Empty);
                                            if (content == null)
                                            {
                                                Debug.LogWarning("OnCloudStorageLoaded: no file content for " + fileName);
                                            }
                                            else
                                            {
                                                // A missing file is always restored; an existing one
                                                // only when cloud PlayedSeconds is strictly greater,
                                                // so cloud 500 against local 500 keeps the local
                                                // file.
                                                bool restore = false;
                                                string filePath = GameEngineStorage.GetAbsoluteStoragePath(fileName);

                                                // The resolved path must lie under the storage root,
                                                // so names containing ".." or absolute paths are
                                                // skipped.
                                                if (!IsInsideStorageFolder(filePath))
                                                {
                                                    Debug.LogWarning("OnCloudStorageLoaded: ignore " + fileName + " because outside storage folder");
                                                }
                                                else if (!File.Exists(filePath))
                                                {
                                                    // Always restore missing file
                                                    Debug.Log("OnCloudStorageLoaded: restore " + fileName + " because missing");
                                                    restore = true;
                                                }
                                                else if (downloadedCloudStorageData.getInt("PlayedSeconds", 0) > playedSeconds)
                                                {
                                                    // Restore savegame if cloud is more recent
                                                    Debug.Log("OnCloudStorageLoaded: restore " + fileName + " because newer");
                                                    restore = true;
                                                }

                                                if (restore)
                                                {
                                                    byte[] fileData = Convert.FromBase64String(content);
                                                    File.WriteAllBytes(filePath, fileData);

                                                    // Counts restored files inside the downloaded list
                                                    // so the callback can see how many were written.
                                                    downloadedCloudStorageData.addInt("RestoredFiles", 1);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
            }
            catch
            {
                // Any exception, such as bad Base64, a write error or version parsing, stops the
                // loop; files already written stay written.
                Debug.LogError("OnCloudStorageLoaded: Exception while trying to restore form cloud");
            }
        }
        if (onCloudStorageLoaded != null)
        {
            onCloudStorageLoaded(loaded,downloadedCloudStorageData);
        }
        // Cleared so a callback fires only once; each load needs a new LoadSavedGame call.
        onCloudStorageLoaded = null;
        updateLocalGameData = false;
	}

	private static bool IsInsideStorageFolder(string path)
	{
		string root = Path.GetFullPath(GameEngineStorage.GetAbsoluteStoragePath(string.Empty));
		string full = Path.GetFullPath(path);
		// The trailing separator stops a sibling folder that shares the prefix, such as "Save"
		// against "Saves", from passing the check.
		if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
			root += Path.DirectorySeparatorChar;
		// Ordinal comparison is case-sensitive.
		return full.StartsWith(root, StringComparison.Ordinal);
	}

	public void Authenticated(bool success)
	{
		// The callback is kept after use, so repeated authentication results reach it again.
		if (onAuthenticated != null) 
		{
			onAuthenticated(success);
		}
	}

	public void Authenticate(Action<bool> _onAuthenticated)
	{
		onAuthenticated = _onAuthenticated;
	}

	public void LoadSavedGame(Action< bool,GameEnginePropertyList > _onCloudStorageLoaded)
    {
        updateLocalGameData = true;	   // update local game data
		onCloudStorageLoaded = _onCloudStorageLoaded;
	}

	public void DeleteCloudStorage()
	{
		if (!GameEngine.buildConfiguration.enableCloudStorage) 
			return;
	}

	/// <summary>
	/// Creates the Files container and the per-file entry when absent, then overwrites Content with
	/// the Base64 of the data; it always returns true.
	/// </summary>
	public bool AddFileContent(GameEnginePropertyList plist,string fileName,byte[] data)
	{
		// Add file data if file exists
		GameEnginePropertyList files = plist.getPropertyList("Files");
		if (files == null)
		{
			files = new GameEnginePropertyList();
			plist.setPropertyList("Files",files);
		}

		GameEnginePropertyList fileData = files.getPropertyList(fileName);
		if (fileData == null)
		{
			fileData = new GameEnginePropertyList();
			files.setPropertyList(fileName,fileData);
		}

		fileData.setString("Content",Convert.ToBase64String(data));
		return true;
	}

	public bool SaveNow()
	{
		lastSaveDate = System.DateTime.Now;

		// Some control on previous save 
		if (downloadedCloudStorageData != null)
		{
			// Example: cloud 900 played seconds against local 600 means the cloud is further
			// along, so the upload is refused.
			if (downloadedCloudStorageData.getInt("PlayedSeconds",0) > GameEngineSingleton<GameEngineStorage>.Instance.lastSavedPlayedSeconds)
			{
				Debug.LogWarning("GameEngineCloudStorage: don't save game into cloud as local play data is older");
				return false;
			}
			
			// don't save if local version is older than cloud version
			System.Version cloudVersion = new System.Version(downloadedCloudStorageData.getString("GameVersion","0.0.0"));
			System.Version localVersion = new System.Version(GameEngine.buildConfiguration.gameVersion);

			if (localVersion.CompareTo(cloudVersion) == -1)
			{
				Debug.LogWarning("GameEngineCloudStorage: don't save game into cloud as local game is older than cloud version");
				return false;
			}
		}

		Debug.Log("GameEngineCloudStorage: Saving to cloud...");

		// A new list is built on each call; GetSaveData serializes this list, so it must be called
		// after SaveNow.
		cloudStorageSaveData = new GameEnginePropertyList();
		cloudStorageSaveData.setInt("PlayedSeconds",GameEngineSingleton<GameEngineStorage>.Instance.lastSavedPlayedSeconds);
		cloudStorageSaveData.setString("GameVersion",GameEngine.buildConfiguration.gameVersion);
		cloudStorageSaveData.setDate("UploadDate",System.DateTime.Now);

		onCloudStorageSave(cloudStorageSaveData);
		
		return true;
	}


	public byte[] GetSaveData()
	{
		byte[] utf8;
		byte[] binary;
		// Only the UTF-8 form is returned; the binary output is discarded.
		if (cloudStorageSaveData.GetBytes(out utf8, out binary))
			return utf8;
		else 
			return null;
	}

	public bool Save()
	{
		if (!GameEngine.buildConfiguration.enableCloudStorage) 
			return false;

		// Elapsed seconds are capped at 5. Two seconds after the last save diff is 2, so SaveNow
		// is scheduled in 3 seconds unless one is already pending.
		int diff = (int)Math.Min(System.DateTime.Now.Subtract(lastSaveDate).TotalSeconds, 5);

		if (diff>=5)
		{
			// A pending delayed save is cancelled because an immediate save supersedes it.
			CancelInvoke ("SaveNow");
			SaveNow();
		}
		else if (!IsInvoking ("SaveNow"))
		{
			Invoke ("SaveNow",5-diff);
		}

		return true;
	}


	//
	// Reset Game Progress
	public void ResetGameProgress(GameEngineMenu menuCurrent,GameEngineMenuManager menuManager,Dialog prefabDialog_, string sceneToLoad)
	{
		// Store pointers
		resetGameProgressPrefabDialog = prefabDialog_;
		resetGameProgressMenuManager = menuManager;
		resetGameProgressSceneToLoad = sceneToLoad;

		// Lock current menu
		if(menuCurrent && menuCurrent.GetComponent<CanvasGroup>())
			menuCurrent.GetComponent<CanvasGroup>().interactable = false;

		if(resetGameProgressPrefabDialog)
		{
		    // Confirm dialog: the right button starts the reset, and closing counts as the left
		    // button, which cancels it.
		    Dialog menu = Instantiate(resetGameProgressPrefabDialog.gameObject).GetComponent<Dialog>();
		    menu.labelHeader.text = "重置游戏进度";
		    menu.labelButtonLeft.text = "取消";
		    menu.labelButtonRight.text = "重置";
		    menu.labelTitle.text = "这将重置除购买物品外的所有游戏进度。继续吗？";
		    menu.labelText.text = string.Empty;
		    menu.onRightButton = OnResetGameProgress;
		    menu.initialSelectedGameObject = menu.panelButtonLeft;
		    menu.onCloseIsLeft = true;
            resetGameProgressMenuManager.PushMenu(menu);
        }
		else
		{
			// Without a dialog prefab the reset runs at once with no confirmation.
			OnResetGameProgress();
		}
	}

	public void OnResetGameProgress()
	{
		// Open (non close able) dialog screen....

		if(resetGameProgressPrefabDialog)
		{
			// Wait dialog with both buttons hidden; nothing in this code closes it, so it stays
			// until the scene changes.
			Dialog menu = Instantiate(resetGameProgressPrefabDialog.gameObject).GetComponent<Dialog>();
			menu.labelHeader.text = "重置游戏进度";
			menu.panelButtonLeft.gameObject.SetActive(false);
			menu.panelButtonRight.gameObject.SetActive(false);
			menu.labelTitle.text = "请稍候...";
			menu.labelText.text = string.Empty;
			resetGameProgressMenuManager.PushMenu(menu);
		}

		// Start process
		StartCoroutine(ResetGameProgressWorker());
	}

	/// <summary>
	/// Order is cloud delete, a 2-second wait, local reset, another 2-second wait, then the scene
	/// load.
	/// </summary>
	public IEnumerator ResetGameProgressWorker()
	{
		if(GameEngine.buildConfiguration.enableCloudStorage)
		{
			// Delete cloud data
			GameEngineSingleton<GameEngineCloudStorage>.Instance.DeleteCloudStorage();
			// The wait runs only when cloud storage is enabled.
			yield return new WaitForSeconds(2);
		}

		// Delete local data
		GameEngineSingleton<GameEngineStorage>.Instance.Reset();
		// Local storage reset is followed by a wait before the scene loads; with a null scene name
		// the current scene stays.
		yield return new WaitForSeconds(2);


		// Load the scene
		if(resetGameProgressSceneToLoad != null)
		    SceneManager.LoadScene(resetGameProgressSceneToLoad);
	}
}
