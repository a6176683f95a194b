using UnityEngine;

/// <summary>
/// Held: follows fixedPos (set by the holder every step). Free: flies with its rigidbody and
/// bounces on the floor, which slows it down.
/// </summary>
public class Ball : MonoBehaviour {

	public Game game;
	public AudioClip audioClipBallBounce;
	public AudioClip audioClipBallBounceGraveyard;
	public AudioClip audioClipBallStop;
	public Vector3 fixedPos;
	public float fixedPosRotateSpeed;
	public float speed;
	public float radius = 0.12f;

	private Vector3 lastPosition;

	void FixedUpdate () {
		if (Game.playbackModeActive) {
			return;
		}
		Rigidbody body = GetComponent<Rigidbody> ();
		if (fixedPos != Vector3.zero) {
			body.isKinematic = true;
			transform.position = fixedPos;
			transform.Rotate (fixedPosRotateSpeed * 10.0f * Game.deltaTimeFactor, 0, 0);
		} else {
			body.isKinematic = false;
			if (transform.position.y < radius && body.velocity.y < 0) {
				transform.position = new Vector3 (transform.position.x, radius, transform.position.z);
				body.velocity = new Vector3 (body.velocity.x * 0.8f, -body.velocity.y * 0.6f, body.velocity.z * 0.8f);
			}
		}
		speed = (transform.position - lastPosition).magnitude / Game.deltaTime;
		lastPosition = transform.position;
	}

	/// <summary>
	/// The ball leaves the hand and drops through the ring on the dunker's half; the team that had
	/// it scores.
	/// </summary>
	public void dunkIntoRing () {
		fixedPos = Vector3.zero;
		Basket basket = transform.position.x >= 0.0f ? game.basket2 : game.basket1;
		transform.position = basket.ring.position;
		GetComponent<Rigidbody> ().isKinematic = false;
		GetComponent<Rigidbody> ().velocity = new Vector3 (0, -3.0f, 0);
		game.OnDunk ();
	}
}
