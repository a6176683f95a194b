using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class GameEngineStorageTests : EngineTest
{
	static GameEngineStorage Storage => GameEngineSingleton<GameEngineStorage>.Instance;

	[Fact]
	public void SavedValuesAreLoadedOnTheNextStart()
	{
		GameEngineSingleton<GameEngine>.Initialize();
		DateTime installDate = Storage.installDate;
		// the first run stores its install date; a later run reads the stored one
		Assert.Equal(installDate, Plist.getDate("InstallDate", DateTime.MinValue));
		installDate = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Local);
		Plist.setDate("InstallDate", installDate);
		Assert.Equal(GameEngineStorage.InstallType.FREE, Storage.appFirstInstallType);
		Storage.plist.setInt("SeasonRound", 4);
		Engine.RunSeconds(3.5f);
		Storage.Save();
		Assert.True(File.Exists(GameEngineStorage.GetAbsoluteStoragePath("GameEngineStorage.plist")));

		Engine.Reset();
		GameEngineSingleton<GameEngine>.Initialize();
		Engine.RunSeconds(2.5f);
		Assert.Equal(4, Storage.plist.getInt("SeasonRound"));
		Assert.Equal(installDate, Storage.installDate, TimeSpan.FromSeconds(1));
		string version;
		int playedSeconds;
		GameEngineStorage.GetCloudRelatedStorage(out version, out playedSeconds);
		Assert.Equal("1.2.0", version);
		Assert.Equal(3, playedSeconds);

		// played seconds keep counting from the stored ones
		Storage.Save();
		Assert.Equal(5, Storage.lastSavedPlayedSeconds);
	}

	[Fact]
	public void ResetDropsProgressButKeepsAudioAndAdsChoices()
	{
		GameEngineSingleton<GameEngine>.Initialize();
		GameEngineSingleton<GameEngineAudio>.Instance.muteMusic = true;
		GameEngineSingleton<GameEngineAds>.Instance.adsDisabledPermanently = true;
		Storage.plist.setInt("SeasonRound", 4);
		Storage.Save();
		GameEnginePropertyList old = Storage.plist;

		Storage.Reset();

		Assert.NotSame(old, Storage.plist);
		Engine.Reset();
		Assert.False(Storage.plist.ContainsKey("SeasonRound"));
		Assert.True(Storage.plist.getBool("MuteMusic"));
		Assert.False(Storage.plist.getBool("MuteAllAudio", true));
		Assert.True(GameEngineSingleton<GameEngineAds>.Instance.adsDisabledPermanently);
		Assert.False(GameEngineSingleton<GameEngineAds>.Instance.adsActive);
	}

	[Fact]
	public void UnreadableStorageFileStartsEmpty()
	{
		Directory.CreateDirectory(GameEngineStorage.GetAbsoluteStoragePath(string.Empty));
		File.WriteAllText(GameEngineStorage.GetAbsoluteStoragePath("GameEngineStorage.plist"), "garbage");
		Assert.Equal(0, Storage.plist.getInt("PlayedSeconds"));
		Assert.NotEqual(DateTime.MinValue, Storage.installDate);
	}
}
