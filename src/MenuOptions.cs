/*
 * Options screen that shows and changes audio mute and graphics quality through the
 * GameEngineAudio and GameEngineQuality singletons, and forwards purchase restore, progress reset
 * and back navigation. Every change handler plays a click, applies the setting and then calls
 * UpdateOptions. UpdateOptions repaints the buttons from the singletons' current state rather than
 * from the handler's argument. Awake looks up the MenuManager by that object name for back and
 * reset.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuOptions : Menu
{
	// image components
	public Image imageQualityLow;
	public Image imageQualityMedium;
	public Image imageQualityHigh;
	
	public Image imageSoundOn;
	public Image imageSoundOff;
	
	// menu manager
	private MenuManager menuManager;
	
	// colors
	public Color colorInactiveSettingsButton;
	public Color colorActiveSettingsButton;
	
	// prefabs
	public Dialog prefabDialog;
	
	public override void Awake()
	{
		base.Awake();
		
		menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
	}
	
	public override void OnMenuOpen()
	{
		base.OnMenuOpen();
		
		UpdateOptions();
	}
	
	public override void OnMenuClosed()
	{
		base.OnMenuClosed();
	}
	
	/// <summary>
	/// Every button is first painted inactive, so exactly one sound button and at most one quality
	/// button end up highlighted.
	/// </summary>
	public void UpdateOptions()
	{
		// settings buttons, default - hide
		imageQualityLow.color = colorInactiveSettingsButton;
		imageQualityMedium.color = colorInactiveSettingsButton;
		imageQualityHigh.color = colorInactiveSettingsButton;
		
		imageSoundOn.color = colorInactiveSettingsButton;
		imageSoundOff.color = colorInactiveSettingsButton;
		
		// mute audio settings button
		if(GameEngineSingleton<GameEngineAudio>.Instance.muteAllAudio)
		{
			imageSoundOff.color = colorActiveSettingsButton;
		}
		else
		{
			imageSoundOn.color = colorActiveSettingsButton;
		}
		
		// quality settings button
		if(GameEngineSingleton<GameEngineQuality>.Instance.GetQualityLevelEnum() == GameEngineQuality.QualityLevel.Low)
		{
			imageQualityLow.color = colorActiveSettingsButton;
		}
		else if(GameEngineSingleton<GameEngineQuality>.Instance.GetQualityLevelEnum() == GameEngineQuality.QualityLevel.Medium)
		{
			imageQualityMedium.color = colorActiveSettingsButton;
		}
		else if(GameEngineSingleton<GameEngineQuality>.Instance.GetQualityLevelEnum() == GameEngineQuality.QualityLevel.High)
		{
			imageQualityHigh.color = colorActiveSettingsButton;
		}
	}
	
	public void OnQualityChanged(int quality)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// The level is applied before UpdateOptions reads it back, so the highlight follows what
		// GameEngineQuality accepted.
		GameEngineSingleton<GameEngineQuality>.Instance.SetQualityLevel(quality);
		
		UpdateOptions();
	}

	public void OnAudioChanged(bool muted)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// The flag is stored as the negation of the argument, so true unmutes and false mutes;
		// background music is then stopped or started from the stored flag.
		GameEngineSingleton<GameEngineAudio>.Instance.muteAllAudio = !muted;
		
		UpdateOptions();
		
		if(GameEngineSingleton<GameEngineAudio>.Instance.muteAllAudio == true)
		{
			GameEngineSingleton<GameEngineAudio>.Instance.StopBackgroundMusic();
		}
		else
		{
			GameEngineSingleton<GameEngineAudio>.Instance.PlayBackgroundMusic();
		}
	}
	
	public void OnRestorePurchases()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		GameEngineSingleton<GameEngineInAppPurchase>.Instance.RestorePurchases();
	}
	
	public void OnBackClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		
		menuManager.BackMenu();
	}
	
	public void ResetGameProgress()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		
		// GameEngineCloudStorage does the reset itself, with this menu, the manager and
		// prefabDialog for its dialog.
		GameEngineSingleton<GameEngineCloudStorage>.Instance.ResetGameProgress(this, menuManager, prefabDialog, "Loading");
	}
}
