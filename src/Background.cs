using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu backdrop: the main one behind the main menu, the blurred one behind the other menus.
/// </summary>
public class Background : MonoBehaviour
{
	public Image backgroundMain;
	public Image background;

	public void ShowNormal()
	{
		backgroundMain.gameObject.SetActive(true);
		background.gameObject.SetActive(false);
	}

	public void ShowBlurred()
	{
		backgroundMain.gameObject.SetActive(false);
		background.gameObject.SetActive(true);
	}
}
