using UnityEngine;

/// <summary>
/// A dunk bends the ring down; it springs back once nobody hangs on it.
/// </summary>
public class Basket : MonoBehaviour {

	public Transform ring;
	public float ringBendAngle = 20f;
	public float ringSpringBack = 0.85f;

	private float ringAngle;
	private bool hanging;

	public void DunkRing () {
		ringAngle = ringBendAngle;
	}

	public void HangingOnRing () {
		hanging = true;
		ringAngle = ringBendAngle;
	}

	public void LetGoRing () {
		hanging = false;
	}

	void FixedUpdate () {
		if (Game.playbackModeActive) {
			return;
		}
		if (!hanging) {
			ringAngle *= ringSpringBack;
		}
		ring.localRotation = Quaternion.Euler (ringAngle, 0, 0);
	}
}
