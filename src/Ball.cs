using System;
using UnityEngine;

public class Ball : MonoBehaviour {

	public AudioClip audioClipBallBounce;
	public AudioClip audioClipBallBounceGraveyard;
	public AudioClip audioClipBallStop;
	public Vector3 fixedPos;
	public float fixedPosRotateSpeed;
	public float speed;

	public void dunkIntoRing()
	{
		throw new NotImplementedException();
	}
}
