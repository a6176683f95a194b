using System;
using UnityEngine;

public class GameEngineSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			Initialize();
			return _instance;
		}
	}

	public static void Initialize()
	{
		// Unity null: an instance destroyed since is found again or made anew
		if (_instance == null)
		{
			_instance = (T)FindObjectOfType(typeof(T));
			if (_instance == null)
			{
				Create();
			}
		}
	}

	private static void Create()
	{
		GameObject prefab = null;
		PrefabAttribute prefabAttribute = (PrefabAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(PrefabAttribute));
		if (prefabAttribute != null)
		{
			string prefabName = string.IsNullOrEmpty(prefabAttribute.Name) ? typeof(T).Name : prefabAttribute.Name;
			prefab = Resources.Load(prefabName) as GameObject;
		}

		GameObject instanceObject;
		if (prefab != null)
		{
			// Awake of the clone runs inside Instantiate and finds it through FindObjectOfType
			instanceObject = (GameObject)Instantiate(prefab);
			_instance = instanceObject.GetComponent<T>();
		}
		else
		{
			// Kept inactive until the instance is known, so its Awake may read Instance
			instanceObject = new GameObject(typeof(T).Name);
			instanceObject.SetActive(false);
			_instance = instanceObject.AddComponent<T>();
			instanceObject.SetActive(true);
		}

		if (!Attribute.IsDefined(typeof(T), typeof(SceneLoadShouldDestroyInstance)))
		{
			DontDestroyOnLoad(instanceObject);
		}
	}
}
