/*
 * Drives GameEngineAds through its singleton, after the constructor has initialized GameEngine.
 * Three watched videos turn ads off for three hours: the text counts down, one status event is
 * raised, and the state survives Engine.Reset. A permanent disable also survives a reset and wins
 * over the video text. A past expiry date turns ads back on, and GetTimeStringFor is checked for
 * minutes and hours.
 */
using System;
using UnityEngine.StandIn;
using Xunit;

public class GameEngineAdsTests : EngineTest
{
	static GameEngineAds Ads => GameEngineSingleton<GameEngineAds>.Instance;

	public GameEngineAdsTests()
	{
		GameEngineSingleton<GameEngine>.Initialize();
	}

	[Fact]
	public void WatchingEnoughVideosDisablesAdsForAWhile()
	{
		int changes = 0;
		Action onChange = () => changes++;
		GameEngineAds.OnAdStatusChanged += onChange;
		try
		{
			Assert.True(Ads.adsActive);
			Assert.Equal("Watch 3 videos to disable Ads for 3 hours", Ads.adsRemoveVideoText);
			Ads.AdsRemoveVideoWatched();
			Ads.AdsRemoveVideoWatched();
			Assert.Equal("Watch 1 video to disable Ads for 3 hours", Ads.adsRemoveVideoText);
			Assert.True(Ads.adsActive);

			Ads.AdsRemoveVideoWatched();
			// Only the third video, the one that disables ads, raises the status event, so the
			// count is 1.
			Assert.Equal(1, changes);
			Assert.True(Ads.adsDisabledTemporarly);
			Assert.False(Ads.adsDisabledPermanently);
			Assert.False(Ads.adsActive);
			Assert.Equal("Ads disabled for 3 hours", Ads.adsRemoveVideoText);

			// a video watched while disabled does not count
			Ads.AdsRemoveVideoWatched();
			Assert.Equal(3, Ads.adsRemoveVideosToWatchLeft);
		}
		finally
		{
			// The event is static, so the handler is removed in finally. Otherwise it would stay
			// attached and keep counting in later tests, even when an assertion fails.
			GameEngineAds.OnAdStatusChanged -= onChange;
		}

		// kept in the storage across starts
		Engine.Reset();
		// Reads the flag after the restart, so the disable must come back from the saved storage.
		Assert.True(Ads.adsDisabledTemporarly);
	}

	[Fact]
	public void PermanentDisableIsKeptAndWinsOverVideos()
	{
		Ads.adsDisabledPermanently = true;
		Engine.Reset();
		Assert.True(Ads.adsDisabledPermanently);
		Assert.False(Ads.adsActive);
		Assert.Equal("Ads disabled permanently", Ads.adsRemoveVideoText);
	}

	[Fact]
	public void ExpiredTemporaryDisableTurnsAdsBackOn()
	{
		// An end date one second in the past counts as expired, and the remaining time reads "0
		// hours".
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setDate("AdsDisabledUntil", DateTime.Now.AddSeconds(-1));
		Assert.False(Ads.adsDisabledTemporarly);
		Assert.True(Ads.adsActive);
		Assert.Equal("0 hours", Ads.adsDisabledRemainingTime);
	}

	[Theory]
	[InlineData(10f, "1 minute")]
	[InlineData(89f, "1 minute")]
	[InlineData(95f, "2 minutes")]
	[InlineData(3600f, "1 hour")]
	[InlineData(9000f, "2 hours")]
	public void TimeStrings(float seconds, string text)
	{
		// 89 s is 1.48 minutes and 95 s is 1.58, so the expected texts place the minute boundary
		// between them. 10 s still reads as 1 minute, and 9000 s, which is 2.5 hours, reads as 2
		// hours.
		Assert.Equal(text, Ads.GetTimeStringFor(seconds));
	}
}
