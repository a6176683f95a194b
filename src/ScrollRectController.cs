/*
 * Scrolls the ScrollRect on the same GameObject vertically each frame while the configured up or
 * down input button is held, at a rate independent of frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectController : MonoBehaviour {

	public string scrollUp = "UIScrollUp";
	public string scrollDown = "UIScrollDown";
	public float speed;
	
	private ScrollRect scrollRect;
	
	// Use this for initialization
	void Start () {
		// A ScrollRect must be on this GameObject, or Update throws on the null field.
		scrollRect = GetComponent<ScrollRect>();
	}
	
	// Update is called once per frame
	void Update () {
		// Speed is in normalized units per second; with speed 0.5 at 60 fps each frame moves about
		// 0.0083.
		if(GameEngineSingleton<GameEngineInput>.Instance.
			GetButton(scrollUp, -1)){
			// up
			scrollRect.verticalNormalizedPosition += Time.deltaTime * speed;
		}
		if(GameEngineSingleton<GameEngineInput>.Instance.
			GetButton(scrollDown, -1)){
			// down
			scrollRect.verticalNormalizedPosition -= Time.deltaTime * speed;
		}
	}
}
