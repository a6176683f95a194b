/*
 * Shows the ads interstitial canvas as a newsfeed placeholder, one instance at a time.
 */
using UnityEngine;

public class GameEngineNewsfeed : GameEngineSingleton<GameEngineNewsfeed>
{
	// the interstitial placeholder while it is up
	private GameObject newsfeed;

	public bool isShowing
	{
		get { return newsfeed != null; }
	}

	public void OnShowNewsfeed(string tag)
	{
		GameEngineAds ads = GameEngineSingleton<GameEngineAds>.Instance;
		// This returns early while a placeholder is up or while ads are off, so repeated calls
		// never stack canvases.
		if (isShowing || !ads.adsActive)
		{
			return;
		}
		// Keeping the reference makes isShowing true until the object is destroyed, because Unity
		// then compares it equal to null.
		newsfeed = Instantiate(ads.gameEngineInterstitialCanvasPrefab);
	}
}
