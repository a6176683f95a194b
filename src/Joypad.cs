using System;
using UnityEngine;

public class Joypad : MonoBehaviour {

	public Vector2 joy;
	public int currentJoypad;

	public void UpdateControls()
	{
		throw new NotImplementedException();
	}
}
