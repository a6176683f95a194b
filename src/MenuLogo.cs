/*
 * Floats and rocks the logo around a fixed screen point, with offsets scaled by the parent Canvas
 * scaleFactor.
 */
using UnityEngine;

/// <summary>
/// 菜单游戏logo
/// </summary>
public class MenuLogo : MonoBehaviour
{

	private Vector3 orgPos;
	private float scaleFactor;

	private void Start()
	{
		scaleFactor = transform.parent.GetComponent<Canvas>().scaleFactor;
		
		// For example, scaleFactor 2 gives (500, Screen.height - 400); Update then swings x by up
		// to 100 and y by up to 80 around that point.
		orgPos = new Vector3(250 * scaleFactor, Screen.height - 200 * scaleFactor, 0);
	}

	/// <summary>
	/// update
	/// </summary>
	private void Update()
	{
		// position
		transform.position = new Vector3(orgPos.x + Mathf.Sin(Time.timeSinceLevelLoad * 3) * 50 * scaleFactor, 
			orgPos.y + Mathf.Cos(Time.timeSinceLevelLoad * 4) * 40 * scaleFactor, orgPos.z);
		// rotation
		transform.localEulerAngles = new Vector3(0, 0, Mathf.Sin(Time.timeSinceLevelLoad * 2.5f) * 20);


	}
}
