using System;
using System.IO;
using System.Text;
using UnityEngine.StandIn;
using Xunit;

public class GameEngineCloudStorageTests : EngineTest
{
	const string StorageFile = "GameEngineStorage.plist";

	static GameEngineCloudStorage Cloud => GameEngineSingleton<GameEngineCloudStorage>.Instance;
	static GameEngineStorage Storage => GameEngineSingleton<GameEngineStorage>.Instance;

	public GameEngineCloudStorageTests()
	{
		GameEngineSingleton<GameEngine>.Initialize();
	}

	static byte[] CloudSave(string version, int playedSeconds, string fileName, string content)
	{
		GameEnginePropertyList save = new GameEnginePropertyList();
		save.setString("GameVersion", version);
		save.setInt("PlayedSeconds", playedSeconds);
		Cloud.AddFileContent(save, fileName, Encoding.UTF8.GetBytes(content));
		byte[] utf8;
		byte[] binary;
		save.GetBytes(out utf8, out binary);
		return utf8;
	}

	static int Restore(byte[] data)
	{
		bool heard = false;
		Cloud.LoadSavedGame((loaded, plist) => heard = loaded);
		Cloud.OnCloudStorageLoaded(true, data);
		Assert.True(heard);
		return Cloud.downloadedCloudStorageData.getInt("RestoredFiles", 0);
	}

	static string StoragePath(string fileName) => GameEngineStorage.GetAbsoluteStoragePath(fileName);

	[Fact]
	public void StorageSaveSendsItsFileToTheCloud()
	{
		Engine.RunSeconds(4.5f);
		Storage.plist.setInt("SeasonRound", 2);
		Storage.Save();

		GameEnginePropertyList sent = new GameEnginePropertyList();
		Assert.True(sent.LoadFromBytes(Cloud.GetSaveData()));
		Assert.Equal("1.2.0", sent.getString("GameVersion"));
		Assert.Equal(4, sent.getInt("PlayedSeconds"));
		byte[] file = Convert.FromBase64String(sent.getPropertyList("Files").getPropertyList(StorageFile).getString("Content"));
		Assert.Equal(File.ReadAllBytes(StoragePath(StorageFile)), file);

		// a second save within five seconds waits for the rest of them
		Storage.plist.setInt("SeasonRound", 3);
		Storage.Save();
		Assert.True(Cloud.IsInvoking("SaveNow"));
		Engine.RunSeconds(5.5f);
		Assert.False(Cloud.IsInvoking("SaveNow"));
		sent.LoadFromBytes(Cloud.GetSaveData());
		file = Convert.FromBase64String(sent.getPropertyList("Files").getPropertyList(StorageFile).getString("Content"));
		GameEnginePropertyList saved = new GameEnginePropertyList();
		saved.LoadFromBytes(file);
		Assert.Equal(3, saved.getInt("SeasonRound"));
	}

	[Fact]
	public void MissingFileIsRestored()
	{
		File.Delete(StoragePath(StorageFile));
		Assert.Equal(1, Restore(CloudSave("1.2.0", 0, StorageFile, "cloud")));
		Assert.Equal("cloud", File.ReadAllText(StoragePath(StorageFile)));
	}

	[Fact]
	public void ExistingFileIsRestoredOnlyFromMorePlayedSeconds()
	{
		Engine.RunSeconds(10.5f);
		Storage.Save();
		Assert.Equal(0, Restore(CloudSave("1.2.0", 10, StorageFile, "cloud")));
		Assert.NotEqual("cloud", File.ReadAllText(StoragePath(StorageFile)));

		Assert.Equal(1, Restore(CloudSave("1.0.0", 11, StorageFile, "cloud")));
		Assert.Equal("cloud", File.ReadAllText(StoragePath(StorageFile)));
	}

	[Fact]
	public void SaveFromANewerGameVersionIsIgnored()
	{
		File.Delete(StoragePath(StorageFile));
		Assert.Equal(0, Restore(CloudSave("1.3.0", 0, StorageFile, "cloud")));
		Assert.False(File.Exists(StoragePath(StorageFile)));

		// and this older game no longer saves over it
		Assert.False(Cloud.SaveNow());
	}

	[Fact]
	public void FileOutsideTheStorageFolderIsRefused()
	{
		string outside = Path.Combine(dataPath, "outside.txt");
		Assert.Equal(0, Restore(CloudSave("1.2.0", 99, "../outside.txt", "cloud")));
		Assert.False(File.Exists(outside));
	}

}
