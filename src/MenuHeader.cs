/*
 * Header shown on the first-level screens: it initializes the GameEngine singleton, refreshes
 * itself when a product is purchased or the app config is downloaded, and opens either the options
 * menu or a purchase dialog. The two static event subscriptions made in Awake are removed in
 * OnDestroy, so the static events never call into a destroyed header.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 头部菜单 - 在一级界面显示
/// </summary>
public class MenuHeader : MonoBehaviour
{

	public MenuOptions menuOptions;

	/// <summary>
	/// Prefab cloned on every no-ads click; the clone is handed to the MenuManager through
	/// PushMenu.
	/// </summary>
	public Dialog prefabDialog;


	/// <summary>
	/// awake
	/// </summary>
	public void Awake()
	{


		// initialize the singletons
		GameEngineSingleton<GameEngine>.Initialize();

		// Register some delegates
		GameEngineInAppPurchase.productPurchasedEvent += OnProductPurchased;
		GameEngineAppConfig.appConfigDownloadedEvent += OnAppConfigDownloaded;

		// update header
		UpdateHeader();
	}

	/// <summary>
	/// on app config downloaded
	/// </summary>
	public void OnAppConfigDownloaded()
	{
		// update display
		UpdateHeader();
	}

	/// <summary>
	/// update header
	/// </summary>
	public void UpdateHeader()
	{

	
	}

	/// <summary>
	/// on menu options
	/// </summary>
	public void OnMenuOptions()
	{
		// click sound
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// get menu manager
		GameObject.Find("MenuManager").GetComponent<MenuManager>().ShowMenu(menuOptions, true, -1);
	}

	/// <summary>
	/// on no ads
	/// </summary>
	public void OnNoAdsClicked()
	{
		// click sound
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// A new dialog is built on each click: its texts are filled in and its right button is
		// wired to OnPurchase before it is pushed.
		Dialog dialog = GameObject.Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();

		dialog.labelHeader.text = "成为职业选手";
		dialog.labelButtonLeft.text = "否";
		dialog.labelButtonRight.text = "是";
		dialog.labelTitle.text = "Unlock all rewards immediately";
		// The extra text is appended unless the app's first install type was PAID.
		if (GameEngineSingleton<GameEngineStorage>.Instance.appFirstInstallType != GameEngineStorage.InstallType.PAID) {
			dialog.labelTitle.text += " 立即解锁所有奖励";
			
		}
	
		dialog.labelText.text = string.Empty;

	


		
		// register for right button clicked
		dialog.onRightButton = OnPurchase;

		// initial selected
		dialog.initialSelectedGameObject = dialog.panelButtonRight;
		// close is left
		dialog.onCloseIsLeft = true;

		// get menu manager
		MenuManager menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
		menuManager.PushMenu(dialog);
	}
		
	/// <summary>
	/// on purchase clicked
	/// </summary>
	public void OnPurchase()
	{
		// Runs when the dialog's right button is clicked and sets the flag on the GameEngineAds
		// singleton.
		GameEngineSingleton<GameEngineAds>.Instance.adsDisabledPermanently = true;
	}

	/// <summary>
	/// on game center clicked
	/// </summary>
	public void OnGameCenterClicked()
	{
		// click sound
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
	}

	/// <summary>
	/// on destroy
	/// </summary>
	public void OnDestroy()
	{
		// unregister for product purchased
		GameEngineInAppPurchase.productPurchasedEvent -= OnProductPurchased;
		GameEngineAppConfig.appConfigDownloadedEvent -= OnAppConfigDownloaded;
	}

	/// <summary>
	/// product purchsed
	/// </summary>
	/// <param name="productId"></param>
	public void OnProductPurchased(string productId)
	{
		// update header
		UpdateHeader();
	}


}
