/*
 * A modal dialog with up to three buttons, each shown only if its label text is set by the time
 * the menu opens. A button click plays a click sound, pops the dialog through the MenuManager
 * unless dontCloseOnButtonClick is set, then runs the caller's delegate. Closing the menu destroys
 * the dialog, and the close button can be routed to any button handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dialog : Menu {
	MenuManager menuManager;
	public GameObject panelButtonLeft;
	public GameObject panelButtonRight;
	public GameObject panelButtonMiddle;
	public Image buttonImageLeft;
	public Image buttonImageRight;
	public Image buttonImageMiddle;
	public Text labelHeader;
	public Text labelTitle;
	public Text labelText;
	public Text labelButtonLeft;
	public Text labelButtonRight;
	public Text labelButtonMiddle;

	public delegate void onLeftButtonDelegate();
	public delegate void onRightButtonDelegate();
	public delegate void onMiddleButtonDelegate();
	public onLeftButtonDelegate onLeftButton;
	public onRightButtonDelegate onRightButton;
	public onMiddleButtonDelegate onMiddleButton;

	public bool dontCloseOnButtonClick = false;

	public bool onCloseIsLeft = false;
	public bool onCloseIsRight = false;
	public bool onCloseIsMiddle = false;
	

	public override void Awake() {
		base.Awake();
		// Needs a GameObject named MenuManager carrying a MenuManager component; if none is found,
		// Awake throws.
		menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
		// Labels start empty, so a caller must set a button's label after instantiation for it to
		// appear in OnMenuOpen.
		labelButtonLeft.text = string.Empty;
		labelButtonRight.text = string.Empty;
		labelButtonMiddle.text = string.Empty;
		panelButtonMiddle.gameObject.SetActive(false);
	}

	public virtual void OnLeftButtonClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		if (!dontCloseOnButtonClick) {
			// The pop is requested before the callback runs, so the callback runs after the dialog
			// has been asked to leave the menu stack.
			menuManager.PopMenu();
		}

		if(onLeftButton != null) {
			onLeftButton();
		}
	}

	public void OnRightButtonClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		if (!dontCloseOnButtonClick) {
			menuManager.PopMenu();
		}

		if(onRightButton != null) {
			onRightButton();
		}
	}

	public void OnMiddleButtonClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		if (!dontCloseOnButtonClick) {
			menuManager.PopMenu();
		}

		if(onMiddleButton != null) {
			onMiddleButton();
		}
	}

	public override void OnMenuOpen() {
		// Label text decides visibility: a button whose label is still empty is hidden before the
		// base open logic runs.
		if (labelButtonLeft.text != string.Empty) {
				panelButtonLeft.SetActive (true);
		} else {
				panelButtonLeft.SetActive (false);
		}

		if (labelButtonRight.text != string.Empty) {
			panelButtonRight.SetActive (true);
		} else {
			panelButtonRight.SetActive (false);
		}

		if (labelButtonMiddle.text != string.Empty) {
			panelButtonMiddle.SetActive(true);
		} else {
			panelButtonMiddle.SetActive(false);
		}


		base.OnMenuOpen();
	}

	public override void OnMenuClosed() {
		// Dialogs are single-use: a new one must be instantiated for each showing.
		Destroy(gameObject);
	}

	/// <summary>
	/// Each true flag runs its handler; with several set, several handlers run, each clicking and
	/// popping; with none set, nothing happens.
	/// </summary>
	public void OnCloseClicked() {
		if(onCloseIsLeft) {
			OnLeftButtonClicked();
		}

		if(onCloseIsRight) {
			OnRightButtonClicked();
		}

		if(onCloseIsMiddle) {
			OnMiddleButtonClicked();
		}
	}
}
