using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

// Plays the host's part: loads the scenes, runs the frames and reads the player's commands.
public static class Program
{
	// The keys the game's controls map
	static readonly ICollection<KeyCode> keys = ((Dictionary<string, KeyCode>)typeof(GameEngineInput).GetField("buttons", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Values;

	public static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		Scenes.Register();
		LoadCloudSave();
		Engine.LoadScene("Menu");
		Engine.RunUntilIdle();
		string line;
		while (!Engine.quitRequested && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			Console.WriteLine("> " + line);
			string[] words = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
			if (words[0] == "quit")
			{
				break;
			}
			Run(words);
			// until no menu animation runs (the match's figures never rest) and no download is under way
			for (int i = 0; i < 600 && (Engine.Busy(a => a.GetComponent<Stick>() == null) || WWW.downloads > 0); i++)
			{
				System.Threading.Thread.Sleep(WWW.downloads > 0 ? 5 : 0);
				Engine.RunFrame();
			}
		}
		if (!Engine.quitRequested)
		{
			Application.Quit();
		}
		return 0;
	}

	// As the platform does at the app's start: hands the cloud save in, and a storage that got files back reads
	// them anew; after each cloud save it keeps the game's save data.
	static void LoadCloudSave()
	{
		GameEngineCloudStorage cloud = GameEngineSingleton<GameEngineCloudStorage>.Instance;
		cloud.LoadSavedGame((loaded, save) =>
		{
			if (save != null && save.getInt("RestoredFiles", 0) > 0)
			{
				UnityEngine.Object.DestroyImmediate(GameEngineSingleton<GameEngineStorage>.Instance.gameObject);
			}
		});
		byte[] data = CloudSave.Load();
		cloud.OnCloudStorageLoaded(data != null, data);
		GameEngineSingleton<GameEngineStorage>.Initialize();
		cloud.onCloudStorageSave += plist =>
		{
			CloudSave.Store(cloud.GetSaveData());
			return true;
		};
	}

	static void Run(string[] words)
	{
		switch (words[0])
		{
		case "call":
			if (words.Length < 3)
			{
				Console.WriteLine("usage: call <object> <method> [arg]");
				return;
			}
			Call(words[1], words[2], words.Length > 3 ? words[3] : null);
			break;
		case "key":
			KeyCode key;
			if (words.Length < 2 || !Enum.TryParse(words[1], out key) || !keys.Contains(key))
			{
				Console.WriteLine("unknown key");
				return;
			}
			Engine.TapKey(key);
			Engine.RunFrame();
			break;
		case "frames":
			int n;
			Engine.RunFrames(words.Length > 1 && int.TryParse(words[1], out n) ? n : 1);
			break;
		case "show":
			Show();
			break;
		case "select":
			GameObject selected = words.Length > 1 ? Tapped(words[1]) : null;
			if (selected != null)
			{
				EventSystem.current.SetSelectedGameObject(selected);
			}
			break;
		default:
			Console.WriteLine("unknown command: " + words[0]);
			break;
		}
	}

	// What a tap reaches: an active object under a Canvas, or one that a button calls
	static GameObject Tapped(string objectName)
	{
		GameObject go = GameObject.Find(objectName);
		if (go != null && go.GetComponentInParent<Canvas>() == null && !Array.Exists(UnityEngine.Object.FindObjectsOfType<Button>(), b => Calls(b, go)))
		{
			go = null;
		}
		if (go == null)
		{
			Console.WriteLine("no object " + objectName + " to tap");
		}
		return go;
	}

	static bool Calls(Button button, GameObject go)
	{
		for (int i = 0; i < button.onClick.GetPersistentEventCount(); i++)
		{
			if (button.onClick.GetPersistentTarget(i) is Component target && target.gameObject == go)
			{
				return true;
			}
		}
		return false;
	}

	// What a button's persistent call does: a public method by name on the object's components.
	static void Call(string objectName, string methodName, string arg)
	{
		GameObject go = Tapped(objectName);
		if (go == null)
		{
			return;
		}
		foreach (Component c in go.GetComponents<Component>())
		{
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (m.Name != methodName || ps.Length > 1 || (ps.Length == 0 && arg != null))
				{
					continue;
				}
				object[] values = ps.Length == 0 ? new object[0] : new object[] { Convert(arg, ps[0].ParameterType) };
				m.Invoke(c, values);
				return;
			}
		}
		Console.WriteLine("no method " + methodName + " on " + objectName);
	}

	static object Convert(string arg, Type type)
	{
		if (arg == null)
		{
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}
		if (type == typeof(string))
		{
			return arg;
		}
		if (type.IsEnum)
		{
			return Enum.Parse(type, arg);
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(type))
		{
			GameObject go = GameObject.Find(arg);
			return go == null ? null : (type == typeof(GameObject) ? (object)go : go.GetComponent(type));
		}
		return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
	}

	static void Show()
	{
		Console.WriteLine("scene " + Engine.activeSceneName);
		foreach (GameEngineMenu menu in UnityEngine.Object.FindObjectsOfType<GameEngineMenu>())
		{
			if (!menu.gameObject.activeInHierarchy)
			{
				continue;
			}
			Console.WriteLine("[" + menu.name + "]");
			Show(menu.transform, "  ");
		}
	}

	static void Show(Transform t, string indent)
	{
		foreach (Transform child in t)
		{
			if (!child.gameObject.activeSelf || child.GetComponent<GameEngineMenu>() != null)
			{
				continue;
			}
			List<string> parts = new List<string>();
			Text text = child.GetComponent<Text>();
			if (text != null && !string.IsNullOrEmpty(text.text))
			{
				parts.Add("\"" + text.text + "\"");
			}
			Image image = child.GetComponent<Image>();
			Selectable selectable = child.GetComponent<Selectable>();
			if (image != null && image.color != Color.white)
			{
				Color c = image.color;
				parts.Add(string.Format(CultureInfo.InvariantCulture, "colour({0:0.##},{1:0.##},{2:0.##})", c.r, c.g, c.b));
			}
			else if (image != null && image.enabled && selectable == null)
			{
				parts.Add("image");
			}
			if (selectable != null)
			{
				parts.Add(selectable.interactable ? "button" : "button (off)");
			}
			Button button = child.GetComponent<Button>();
			if (button != null && button.onClick.GetPersistentEventCount() > 0 && button.onClick.GetPersistentTarget(0) != null)
			{
				parts.Add("-> call " + button.onClick.GetPersistentTarget(0).name + " " + button.onClick.GetPersistentMethodName(0));
			}
			if (parts.Count > 0)
			{
				Console.WriteLine(indent + child.name + ": " + string.Join(" ", parts));
			}
			Show(child, indent);
		}
	}
}
