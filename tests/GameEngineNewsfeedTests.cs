using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class GameEngineNewsfeedTests : MenuSceneTest
{
	[Fact]
	public void InterstitialPlaceholderShowsOnceWhileAdsAreActive()
	{
		StartMenu();
		GameObject prefab = new GameObject("Interstitial");
		prefab.SetActive(false);
		prefab.AddComponent<GameEngineInterstitialCanvas>();
		Engine.MarkAsset(prefab);
		prefab.SetActive(true);
		GameEngineAds ads = GameEngineSingleton<GameEngineAds>.Instance;
		ads.gameEngineInterstitialCanvasPrefab = prefab;
		GameEngineNewsfeed newsfeed = GameEngineSingleton<GameEngineNewsfeed>.Instance;

		ads.ShowInterstitial("MenuMain");
		ads.ShowInterstitial("MenuMain");
		Assert.True(newsfeed.isShowing);
		Assert.Single(Object.FindObjectsOfType<GameEngineInterstitialCanvas>());
		Assert.False(Current.GetComponent<CanvasGroup>().interactable);
		Assert.Equal(0f, AudioListener.volume);

		Object.FindObjectOfType<GameEngineInterstitialCanvas>().OnClick();
		Engine.RunFrame();
		Assert.False(newsfeed.isShowing);
		Assert.True(Current.GetComponent<CanvasGroup>().interactable);

		ads.adsDisabledPermanently = true;
		ads.ShowInterstitial("MenuMain");
		Assert.False(newsfeed.isShowing);
	}
}
