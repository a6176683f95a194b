using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button of the game-mode menu. It stays locked until the mode's reward item is unlocked; a
/// click selects the mode and shows its menu.
/// </summary>
public class MenuButtonGameMode : MonoBehaviour
{
	public GameModeDefinition gameModeDefinition;

	public Menu menu;

	public Image imageLocked;

	private bool locked;

	public void OnMenuOpen()
	{
		locked = gameModeDefinition != null && !gameModeDefinition.unlocked;
		imageLocked.gameObject.SetActive(locked);
	}

	public void OnClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		if (locked) {
			return;
		}

		if (gameModeDefinition != null) {
			GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition = gameModeDefinition;
		}
		GameObject.Find("MenuManager").GetComponent<MenuManager>().ShowMenu(menu, true, -1);
	}
}
