/*
 * A two-button dialog with title, text, sub-header and image fields whose buttons play a click
 * sound, optionally pop the dialog, then run a caller delegate. Unlike Dialog, closing is chosen
 * per button and panel visibility is not derived from label text on open. The big image starts
 * hidden and the object is destroyed when the menu closes.
 */
using UnityEngine;

using UnityEngine.UI;

public class DialogImageAndText : Menu {
	MenuManager menuManager;
	public GameObject panelButtonLeft;
	public GameObject panelButtonRight;
	public GameObject panelSubHeader;
	public GameObject panelImage;
	public GameObject panelText;
	public Text labelImageText;
	public Text labelText;
	public Text labelSubHeader;
	public Text labelTitle;
	public Text labelButtonLeft;
	public Text labelButtonRight;
	public Image buttonImageLeft;
	public Image buttonImageRight;
	public Image image;
	public Image bigImage;

	public delegate void onLeftButtonDelegate();
	public delegate void onRightButtonDelegate();
	public onLeftButtonDelegate onLeftButton;
	public onRightButtonDelegate onRightButton;

	/// <summary>
	/// Both default to true; set one false to keep the dialog open after that button's delegate
	/// runs.
	/// </summary>
	public bool closeOnLeftButtonClicked = true;
	public bool closeOnRightButtonClicked = true;

	public override void Awake() {
		base.Awake();
		// Requires a MenuManager object in the scene, as in Dialog.
		menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
		labelButtonLeft.text = string.Empty;
		labelButtonRight.text = string.Empty;
		// Callers must activate bigImage themselves to show it.
		bigImage.gameObject.SetActive(false);
	}

	public void OnLeftButtonClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		if (closeOnLeftButtonClicked) {
			menuManager.PopMenu();
		}

		if(onLeftButton != null) {
			onLeftButton();
		}
	}
	
	public void OnRightButtonClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		if (closeOnRightButtonClicked) {
			menuManager.PopMenu();
		}
		
		if(onRightButton != null) {
			onRightButton();
		}
	}

	/// <summary>
	/// Only forwards to the base; button panels keep whatever active state they already have.
	/// </summary>
	public override void OnMenuOpen() {
		base.OnMenuOpen();
	}

	public override void OnMenuClosed() {
		Destroy(gameObject);
	}
}
