// Stand-in for the Photon networking library (PUN classic and Photon3Unity3D): an offline room, local only.
using System.Collections.Generic;
using UnityEngine;

public static class PhotonNetwork
{
	static int lastViewNumber;

	// The offline room's local player is actor 1; its views are numbered from 1001.
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		GameObject prefab = Resources.Load<GameObject>(prefabName);
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ".");
			return null;
		}
		GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
		foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
		{
			view.viewID = 1000 + ++lastViewNumber;
			view.ownerId = 1;
			view.isMine = true;
			view.isSceneView = false;
		}
		return go;
	}
}

public class PhotonView : MonoBehaviour
{
	public int viewID;
	public int ownerId;
	public bool isMine;
	public bool isSceneView;
}

public static class Extensions
{
	public static PhotonView GetPhotonView(this GameObject go)
	{
		return go.GetComponent<PhotonView>();
	}
}

public class InputToEvent : MonoBehaviour
{
	public static GameObject goPointedAt { get; set; }
}

public class PhotonPlayer
{
	public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();

	// Offline the new values are merged at once: string keys only, a null value removes the key.
	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet, ExitGames.Client.Photon.Hashtable expectedValues = null, bool webForward = false)
	{
		foreach (KeyValuePair<object, object> entry in propertiesToSet)
		{
			if (!(entry.Key is string))
				continue;
			if (entry.Value == null)
				customProperties.Remove(entry.Key);
			else
				customProperties[entry.Key] = entry.Value;
		}
	}
}

public enum EventCaching : byte
{
}

public enum ReceiverGroup : byte
{
}

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get
			{
				object value;
				TryGetValue(key, out value);
				return value;
			}
			set { base[key] = value; }
		}
	}
}

namespace ExitGames.Client.GUI
{
	public enum GizmoType
	{
		WireSphere,
		Sphere,
		WireCube,
		Cube
	}
}
