using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A full-screen blocker shown while the SDK shows an ad.
/// </summary>
public class MaskMgr : MonoBehaviour
{
	public static MaskMgr _Instance;

	public Image mask;

	void Awake()
	{
		_Instance = this;
		Hide();
	}

	public void Show()
	{
		mask.gameObject.SetActive(true);
	}

	public void Hide()
	{
		mask.gameObject.SetActive(false);
	}
}
