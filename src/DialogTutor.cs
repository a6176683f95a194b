/*
 * A Dialog that pauses the game once it has opened, otherwise keeping Dialog's button behavior.
 */
using UnityEngine;

public class DialogTutor : Dialog {

	public override void OnMenuOpened()
	{
		base.OnMenuOpened();

		Game.SetPause(true);
	}


	public override void OnLeftButtonClicked()
	{
		base.OnLeftButtonClicked();
	}

	public override void OnMenuClosed()
	{
		base.OnMenuClosed();
	}
}
