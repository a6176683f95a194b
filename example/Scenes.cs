using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;

// The scene builders the scripts load by name, and the helpers they are built with.
public static partial class Scenes
{
	static partial void BuildLoading();
	static partial void BuildMenu();
	static partial void BuildGame();

	public static void Register()
	{
		Engine.RegisterScene("Loading", () => BuildLoading());
		Engine.RegisterScene("Menu", () => BuildMenu());
		Engine.RegisterScene("Game", () => BuildGame());
		string javaClass = (string)typeof(UnityCallSDK).GetField("SDK_JAVA_CLASS", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		AndroidJavaClass.Register(javaClass, new AndroidSdkPlugin());
	}

	// The scene's art: every object reference under root that is still null gets a blank one of its type.
	public static void Fill(GameObject root)
	{
		List<GameObject> placeholders = new List<GameObject>();
		// placeholders share one placeholder per type among themselves, so menus linking each other end
		Dictionary<Type, Component> made = new Dictionary<Type, Component>();
		Queue<Component> todo = new Queue<Component>(root.GetComponentsInChildren<Component>(true));
		while (todo.Count > 0)
		{
			Component component = todo.Dequeue();
			foreach (FieldInfo field in SerializedFields(component.GetType()))
			{
				Type type = field.FieldType;
				if (!typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsAbstract || (UnityEngine.Object)field.GetValue(component) != null)
				{
					continue;
				}
				if (made.ContainsKey(type) && placeholders.Contains(component.gameObject))
				{
					field.SetValue(component, made[type]);
				}
				else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
				{
					// kept inactive until every placeholder is filled, so no Awake meets a null field
					GameObject go = new GameObject(field.Name);
					go.SetActive(false);
					go.transform.SetParent(component.transform, false);
					placeholders.Add(go);
					if (type == typeof(GameObject))
					{
						field.SetValue(component, go);
						continue;
					}
					made[type] = go.AddComponent(type);
					field.SetValue(component, made[type]);
					foreach (Component c in go.GetComponents<Component>())
					{
						todo.Enqueue(c);
					}
				}
				else if (typeof(ScriptableObject).IsAssignableFrom(type))
				{
					field.SetValue(component, ScriptableObject.CreateInstance(type));
				}
				else
				{
					field.SetValue(component, Activator.CreateInstance(type, true));
				}
			}
		}
		// innermost first, so each Awake runs once its whole placeholder hierarchy is there
		for (int i = placeholders.Count - 1; i >= 0; i--)
		{
			placeholders[i].SetActive(true);
		}
	}

	// The fields Unity serializes: public or [SerializeField], not [NonSerialized], down the class chain.
	static IEnumerable<FieldInfo> SerializedFields(Type type)
	{
		for (; type != null && type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsNotSerialized)
				{
					yield return field;
				}
			}
		}
	}

	public static GameObject Node(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		return go;
	}

	public static T Prefab<T>(T c) where T : Component
	{
		Engine.MarkAsset(c.gameObject);
		return c;
	}

	// a menu with the menu animator, inactive; its script comes last, so it wakes only when the scene opens it
	static T MenuCreate<T>(string name, Transform parent, params Type[] more) where T : GameEngineMenu
	{
		List<Type> components = new List<Type> { typeof(CanvasGroup), typeof(Animator) };
		components.AddRange(more);
		GameObject go = Node(name, parent, components.ToArray());
		go.GetComponent<Animator>().runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load("MenuAnimator");
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	static Text MenuText(string name, Transform parent)
	{
		return Node(name, parent, typeof(Text)).GetComponent<Text>();
	}

	// its image as the target graphic already, as a new Unity button has; a key, if given, clicks it too
	static Button MenuButton(string name, Transform parent, UnityAction onClick, string key = null)
	{
		Button button = Node(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
		button.image = button.GetComponent<Image>();
		button.onClick.AddPersistentListener(onClick);
		if (key != null)
		{
			MenuKey(button.gameObject, key, onClick);
		}
		return button;
	}

	// a back key acts whatever is selected; a submit key only while its object is selected
	static void MenuKey(GameObject go, string key, UnityAction onKeyDown)
	{
		GameEngineKeyHandler handler = go.AddComponent<GameEngineKeyHandler>();
		handler.keys = new string[] { key };
		handler.onlyIfSelected = key == "UISubmit";
		handler.onKeyDown = new UnityEvent();
		handler.onKeyDown.AddPersistentListener(onKeyDown);
	}
}
