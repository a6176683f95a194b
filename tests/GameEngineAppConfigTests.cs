using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine.StandIn;
using Xunit;

// The app config comes through the proxy that http_proxy names: an HTTP server on 127.0.0.1 that the test starts.
public class GameEngineAppConfigTests : EngineTest
{
	const string Config = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<plist version=""1.0"">
<dict>
	<key>Pricing</key>
	<dict>
		<key>VideoWatchAmountRequired</key><integer>2</integer>
		<key>VideoWatchRemoveAdsForSeconds</key><integer>1800</integer>
	</dict>
	<key>Ads</key>
	<dict>
		<key>ShowLocationsBanner</key><string>MenuMain,MenuOptions</string>
		<key>BannerOnTop</key><false/>
		<key>Pacing</key>
		<dict>
			<key>OneInterstitialPerMinutes</key><real>1.5</real>
			<key>FirstInterstitialAfterMinutes</key><integer>5</integer>
			<key>BannerHiddenUntilMinutes</key><integer>2</integer>
		</dict>
	</dict>
	<key>Features</key>
	<dict>
		<key>Replay</key><true/>
		<key>Rounds</key><integer>9</integer>
	</dict>
</dict>
</plist>";

	// answers every request, also one for another host sent to it as the proxy
	readonly TcpListener server = new TcpListener(IPAddress.Loopback, 0);
	int status = 200;
	int requests;

	public GameEngineAppConfigTests()
	{
		server.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		try
		{
			while (true)
			{
				using TcpClient client = server.AcceptTcpClient();
				StreamReader reader = new StreamReader(client.GetStream());
				while (reader.ReadLine().Length > 0) { }
				Interlocked.Increment(ref requests);
				byte[] body = Encoding.UTF8.GetBytes(status == 200 ? Config : "missing");
				byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " X\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
				client.GetStream().Write(head, 0, head.Length);
				client.GetStream().Write(body, 0, body.Length);
			}
		}
		catch (Exception)
		{
			// stopped
		}
	}

	public override void Dispose()
	{
		server.Stop();
		Environment.SetEnvironmentVariable("http_proxy", null);
		base.Dispose();
	}

	static GameEngineAppConfig AppConfig => GameEngineSingleton<GameEngineAppConfig>.Instance;
	static GameEngineAds Ads => GameEngineSingleton<GameEngineAds>.Instance;

	static void WaitForDownload()
	{
		for (int i = 0; i < 300 && AppConfig.isDownloading; i++)
		{
			Engine.RunFrame();
			Thread.Sleep(10);
		}
		Assert.False(AppConfig.isDownloading);
	}

	[Fact]
	public void DownloadedConfigReachesAdsAndPatchableValues()
	{
		GameEngineSerializablePatchableBool replay = new GameEngineSerializablePatchableBool { defaultValue = false, patchString = "Features/Replay" };
		GameEngineSerializablePatchableInt rounds = new GameEngineSerializablePatchableInt { defaultValue = 4, patchString = "Features/Rounds" };
		GameEngineSerializablePatchableInt missing = new GameEngineSerializablePatchableInt { defaultValue = 6, patchString = "Features/Missing" };
		Assert.False(replay.value);
		Assert.Equal(4, rounds.value);
		int heard = 0;
		GameEngineAppConfig.AppConfigDownloadedDelegate onDownloaded = () => heard++;
		GameEngineAppConfig.appConfigDownloadedEvent += onDownloaded;
		try
		{
			// the start's download from the configured bucket, through the proxy
			GameEngineSingleton<GameEngine>.Initialize();
			WaitForDownload();
		}
		finally
		{
			GameEngineAppConfig.appConfigDownloadedEvent -= onDownloaded;
		}

		Assert.True(AppConfig.hasDownloaded);
		Assert.Equal(1, heard);
		Assert.Equal(1.5f, Ads.pacingOneInterstitialAdPerMinute);
		Assert.Equal(5, Ads.pacingFirstInterstitialAfterMinutes);
		Assert.Equal(2, Ads.pacingBannerHiddenUntilMinutes);
		Assert.False(Ads.bannerOnTop);
		Assert.Equal(2, Ads.adsRemoveVideosToWatchLeft);
		Assert.Equal("30 minutes", Ads.adsDisabledOfferedTime);
		Assert.True(replay.value);
		Assert.Equal(9, rounds.value);
		Assert.Equal(6, missing.value);
		// the download was saved with the storage
		Engine.Reset();
		Assert.NotEqual(DateTime.MinValue, GameEngineSingleton<GameEngineStorage>.Instance.plist.getDate("AppConfigLastDownloadDate", DateTime.MinValue));
	}

	[Fact]
	public void BannerShowsOnlyInTheConfiguredLocations()
	{
		GameEngineSingleton<GameEngine>.Initialize();
		WaitForDownload();

		GameEngineSingleton<GameEngine>.Instance.location = "MenuOptions";
		Assert.True(Ads.bannerShouldBeVisible);
		GameEngineSingleton<GameEngine>.Instance.location = "Game";
		Assert.False(Ads.bannerShouldBeVisible);

		// without an ad network no banner takes space
		UnityEngine.Rect rect;
		GameEngineSingleton<GameEngine>.Instance.location = "MenuMain";
		Assert.False(Ads.GetCurrentBannerDimensions(out rect));
		Assert.Equal(0f, rect.height);
	}

	[Fact]
	public void FailedDownloadKeepsTheDefaultsAndMayRetry()
	{
		int heard = 0;
		GameEngineAppConfig.AppConfigDownloadedDelegate onDownloaded = () => heard++;
		GameEngineAppConfig.appConfigDownloadedEvent += onDownloaded;
		try
		{
			status = 404;
			GameEngineSingleton<GameEngine>.Initialize();
			WaitForDownload();
			Assert.False(AppConfig.hasDownloaded);
			Assert.Equal(0, heard);
			Assert.Equal(3, Ads.adsRemoveVideosToWatchLeft);
			Assert.Equal(0f, Ads.pacingOneInterstitialAdPerMinute);

			// not downloaded yet, so the next check asks again at once
			status = 200;
			AppConfig.CheckForDownload("Test");
			WaitForDownload();
			Assert.Equal(1, heard);
			Assert.Equal(2, requests);
		}
		finally
		{
			GameEngineAppConfig.appConfigDownloadedEvent -= onDownloaded;
		}
	}
}
