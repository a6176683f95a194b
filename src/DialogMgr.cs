/*
 * Shows a text panel and hides it again after the given seconds; the last DialogMgr to wake is the
 * one others reach through the static instance.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short messages (toasts) that hide themselves after a while.
/// </summary>
public class DialogMgr : MonoBehaviour
{
	public static DialogMgr _Instance;

	public Image panelDialog;
	public Text labelText;

	void Awake()
	{
		_Instance = this;
		panelDialog.gameObject.SetActive(false);
	}

	public void ShowDialog(string text, float seconds)
	{
		labelText.text = text;
		panelDialog.gameObject.SetActive(true);
		// A new message drops the pending hide, so only its own timer closes the panel.
		CancelInvoke("HideDialog");
		Invoke("HideDialog", seconds);
	}

	public void HideDialog()
	{
		panelDialog.gameObject.SetActive(false);
	}
}
