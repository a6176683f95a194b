using System;
using UnityEngine;
using UnityEngine.UI;

public class Hud : MonoBehaviour {

	public Button buttonPause;
	public Button buttonRecord;
	public Text timeText;

	public void HideSeasonDoneMenu()
	{
		throw new NotImplementedException();
	}

	public void OnRecordClicked()
	{
		throw new NotImplementedException();
	}
}
