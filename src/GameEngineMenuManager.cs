using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens and closes the menus of a scene. ShowMenu replaces every open menu; PushMenu opens one on top
/// of the current menu, which stays open but not interactable until PopMenu closes the top one.
/// </summary>
public class GameEngineMenuManager : MonoBehaviour {
	// shown at start
	public GameEngineMenu firstMenu;
	public AudioClip ButtonClickSound;

	// bottom: the menu last shown, above it the pushed ones
	private List<GameEngineMenu> menus = new List<GameEngineMenu>();
	private GameEngineMenu previousMenu;

	public GameEngineMenu CurrentMenu {
		get { return menus.Count > 0 ? menus[menus.Count - 1] : null; }
	}

	public static GameEngineMenuManager globalMenuManager() {
		GameObject menuManager = GameObject.Find("MenuManager");
		return menuManager != null ? menuManager.GetComponent<GameEngineMenuManager>() : null;
	}

	public virtual void Awake() {
	}

	void Start() {
		if (firstMenu != null) {
			ShowMenu(firstMenu);
		}
	}

	/// <summary>
	/// Closes every open menu and opens menu. With remember the menu shown before is the one BackMenu
	/// returns to. The callers all pass delay -1: the menus switch at once.
	/// </summary>
	public void ShowMenu(GameEngineMenu menu, bool remember = true, float delay = -1f) {
		if (remember && menus.Count > 0) {
			previousMenu = menus[0];
		}
		while (menus.Count > 0) {
			CloseMenu(CurrentMenu);
		}
		OpenMenu(menu);
	}

	public void PushMenu(GameEngineMenu menu) {
		if (CurrentMenu != null) {
			SetInteractable(CurrentMenu, false);
		}
		OpenMenu(menu);
	}

	/// <summary>
	/// Closes the top menu; the one below becomes current and interactable again.
	/// </summary>
	public void PopMenu() {
		CloseMenu(CurrentMenu);
		if (CurrentMenu != null) {
			SetInteractable(CurrentMenu, true);
			CurrentMenu.popedFrame = Time.frameCount;
		}
	}

	public void BackMenu() {
		ShowMenu(previousMenu);
	}

	private void OpenMenu(GameEngineMenu menu) {
		menus.Add(menu);
		menu.gameObject.SetActive(true);
		SetInteractable(menu, true);
		menu.OnMenuShow();
		// OnMenuShow may have handed over to another menu at once
		if (CurrentMenu == menu && menu.gameObject.activeInHierarchy) {
			menu.GetComponent<Animator>().Play("Open", 0);
		}
	}

	private void CloseMenu(GameEngineMenu menu) {
		menus.Remove(menu);
		SetInteractable(menu, false);
		// a menu already switched off (e.g. by StartGame) has nothing left to animate
		if (menu.gameObject.activeInHierarchy) {
			menu.GetComponent<Animator>().Play("Close", 0);
		}
	}

	private void SetInteractable(GameEngineMenu menu, bool interactable) {
		CanvasGroup canvasGroup = menu.GetComponent<CanvasGroup>();
		if (canvasGroup != null) {
			canvasGroup.interactable = interactable;
		}
	}
}
