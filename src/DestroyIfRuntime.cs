/*
 * Removes its whole GameObject at startup except when running inside the Unity Editor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DestroyIfRuntime : MonoBehaviour {

	void Awake () {
		if(!Application.isEditor)
			DestroyImmediate(gameObject);
	}
}
