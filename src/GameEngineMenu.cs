using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A menu the GameEngineMenuManager opens and closes. The Open and Close states of its Animator call
/// OnMenuOpen, OnMenuOpened, OnMenuClose and OnMenuClosed.
/// </summary>
public class GameEngineMenu : MonoBehaviour {
	// set by the code that opens the menu: selected once it has opened, else the first usable of initialSelectables
	[System.NonSerialized] public GameObject initialSelectedGameObject;
	[System.NonSerialized] public List<Selectable> initialSelectables;

	// set by the manager
	[System.NonSerialized] internal int popedFrame = -1;

	/// <summary>
	/// True in the frame in which the menu above this one was popped.
	/// </summary>
	public bool menuPopedInThisFrame {
		get { return popedFrame == Time.frameCount; }
	}

	public virtual void Awake() {
	}

	public virtual void Start() {
	}

	public virtual void Update() {
	}

	/// <summary>
	/// The menu has just been activated and is about to open.
	/// </summary>
	public virtual void OnMenuShow() {
	}

	public virtual void OnMenuOpen() {
	}

	public virtual void OnMenuOpened() {
		if (initialSelectedGameObject != null) {
			GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = initialSelectedGameObject;
		} else if (initialSelectables != null) {
			foreach (Selectable selectable in initialSelectables) {
				if (selectable != null && selectable.gameObject.activeInHierarchy && selectable.interactable) {
					GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = selectable.gameObject;
					break;
				}
			}
		}
	}

	public virtual void OnMenuClose() {
	}

	/// <summary>
	/// A closed menu is deactivated.
	/// </summary>
	public virtual void OnMenuClosed() {
		gameObject.SetActive(false);
	}
}
