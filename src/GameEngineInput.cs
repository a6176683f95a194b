/*
 * Wraps Unity input for the UI and gameplay. Named actions resolve through a fixed key table, the
 * UI selection is read and set through the current EventSystem, and joystick and touch support are
 * reported. All players share the keyboard, so the player id never changes a result.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GameEngineInput : GameEngineSingleton<GameEngineInput>
{
	// the keys behind each named action
	private static readonly Dictionary<string, KeyCode> buttons = new Dictionary<string, KeyCode>
	{
		{ "UIScrollLeft", KeyCode.LeftArrow },
		{ "UIScrollRight", KeyCode.RightArrow },
		{ "UIScrollUp", KeyCode.UpArrow },
		{ "UIScrollDown", KeyCode.DownArrow },
		{ "UICancel", KeyCode.Escape },
		{ "UISubmit", KeyCode.Return },
		{ "Shoot", KeyCode.Space },
		{ "Pass", KeyCode.C }
	};

	public GameObject selectedGameObject
	{
		// Reads EventSystem.current, so an EventSystem must exist in the scene before this is
		// used.
		get { return EventSystem.current.currentSelectedGameObject; }
		set { EventSystem.current.SetSelectedGameObject(value); }
	}

	public bool hasTouch
	{
		get { return Input.touchSupported; }
	}

	public int ConnectedControllersCount()
	{
		int count = 0;
		foreach (string joystickName in Input.GetJoystickNames())
		{
			// Empty joystick names are not counted, so only named entries add to the total.
			if (!string.IsNullOrEmpty(joystickName))
			{
				count++;
			}
		}
		return count;
	}

	// playerId -1 is any player; keys belong to every player
	public bool GetButton(string buttonName, int playerId)
	{
		KeyCode key;
		// playerId is not read, and an action name missing from the table gives false instead of
		// throwing.
		return buttons.TryGetValue(buttonName, out key) && Input.GetKey(key);
	}

	public bool GetButtonDown(string buttonName, int playerId = -1)
	{
		KeyCode key;
		// True only in the frame the key goes down, unlike GetButton, which stays true while the
		// key is held.
		return buttons.TryGetValue(buttonName, out key) && Input.GetKeyDown(key);
	}

	// with orChild, an object inside gameObject being selected counts too
	public bool IsObjectSelected(GameObject gameObject, bool orChild = true)
	{
		GameObject selected = selectedGameObject;
		// With nothing selected the answer is false, even when gameObject is null.
		if (selected == null)
		{
			return false;
		}
		if (selected == gameObject)
		{
			return true;
		}
		// IsChildOf checks every ancestor, so a deeply nested selected object also counts.
		return orChild && selected.transform.IsChildOf(gameObject.transform);
	}
}
