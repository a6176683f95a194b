using System;
using UnityEngine;

public class Basket : MonoBehaviour {

	public Transform ring;

	public void DunkRing()
	{
		throw new NotImplementedException();
	}

	public void HangingOnRing()
	{
		throw new NotImplementedException();
	}

	public void LetGoRing()
	{
		throw new NotImplementedException();
	}
}
