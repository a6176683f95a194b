using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

// Plays the host's part, a phone with a touch screen and keys: loads the scenes, runs the frames, takes the player's
// taps and keys and prints what the screen shows.
public static class Program
{
	// The keys the game's controls map
	static readonly ICollection<KeyCode> keys = ((Dictionary<string, KeyCode>)typeof(GameEngineInput).GetField("buttons", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Values;

	static readonly MethodInfo scrollTarget = typeof(GameEngineSnapScrollView).GetMethod("TargetPosition", BindingFlags.NonPublic | BindingFlags.Instance);

	public static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		Scenes.Register();
		Engine.touchScreen = true;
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
			string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words[0] == "quit")
			{
				break;
			}
			// as Unity does, a handler's exception is logged and the app goes on
			try
			{
				Run(words);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			// until no menu animation or scroll runs (the match's figures never rest) and no download is under way
			for (int i = 0; i < 600 && (Engine.Busy(a => a.GetComponent<Stick>() == null) || Scrolling() || WWW.downloads > 0); i++)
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
		string arg = words.Length > 2 ? words[2] : null;
		switch (words[0])
		{
		case "tap":
			Selectable target = Reach<Selectable>(words.Length > 1 ? words[1] : null);
			if (target != null)
			{
				Tap(target);
			}
			break;
		case "type":
			InputField field = Reach<InputField>(words.Length > 1 ? words[1] : null);
			if (field != null)
			{
				// the keyboard's text, then done: the field lets go and its edit ends
				Tap(field);
				field.text = arg;
				EventSystem.current.SetSelectedGameObject(null);
			}
			break;
		case "slide":
			float value = 0;
			Slider slider = Reach<Slider>(arg != null && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? words[1] : null);
			if (slider != null)
			{
				Tap(slider);
				slider.value = value;
			}
			break;
		case "key":
			KeyCode key;
			int frames = 1;
			if (words.Length < 2 || !Enum.TryParse(words[1], out key) || !keys.Contains(key) || (arg != null && !int.TryParse(arg, out frames)))
			{
				Console.WriteLine("usage: key <" + string.Join("|", keys) + "> [frames]");
				return;
			}
			// held for the frames, then let go, so the next press is a new one
			Engine.PressKey(key);
			Engine.RunFrames(Math.Max(frames, 1));
			Engine.ReleaseKey(key);
			break;
		case "frames":
			int n;
			Engine.RunFrames(words.Length > 1 && int.TryParse(words[1], out n) ? n : 1);
			break;
		case "show":
			Show();
			break;
		default:
			Console.WriteLine("commands: tap <object>, type <field> [text], slide <slider> <value>, key <key> [frames], frames <n>, show, quit");
			break;
		}
	}

	// A finger's touch selects what it lands on, as a pointer down does, and clicks it.
	static void Tap(Selectable target)
	{
		EventSystem.current.SetSelectedGameObject(target.gameObject);
		ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
	}

	// The one shown T that path names and a finger reaches; else says why there is none. A path is names from the
	// object up through its parents, each as show prints it (Row#2 for the second of siblings sharing a name).
	static T Reach<T>(string path) where T : Selectable
	{
		if (path == null)
		{
			Console.WriteLine("usage: tap <object>, type <field> [text], slide <slider> <value>");
			return null;
		}
		List<Transform> found = new List<Transform>();
		foreach (Transform root in Screens())
		{
			Collect(root, found);
		}
		string[] names = path.Split('/');
		found.RemoveAll(t => !Matches(t, names));
		List<T> reached = found.ConvertAll(t => t.GetComponent<T>()).FindAll(s => s != null && Refusal(s) == null);
		if (reached.Count == 1)
		{
			return reached[0];
		}
		if (reached.Count > 1)
		{
			Console.WriteLine("which " + path + "? " + string.Join(", ", reached.ConvertAll(s => Path(s.transform))));
		}
		else if (found.Count == 0)
		{
			Console.WriteLine("no " + path + " on the screen");
		}
		else
		{
			T s = found[0].GetComponent<T>();
			Console.WriteLine(path + (s == null ? " is no " + (typeof(T) == typeof(Selectable) ? "button" : typeof(T).Name) : " is " + Refusal(s)));
		}
		return null;
	}

	static void Collect(Transform t, List<Transform> shown)
	{
		shown.Add(t);
		foreach (Transform child in t)
		{
			if (Shown(child))
			{
				Collect(child, shown);
			}
		}
	}

	// Active, and on the page its snap scroll view stands at
	static bool Shown(Transform t)
	{
		GameEngineSnapScrollView view = t.parent != null && t.parent.parent != null ? t.parent.parent.GetComponent<GameEngineSnapScrollView>() : null;
		if (!t.gameObject.activeSelf || view == null || view.content != t.parent)
		{
			return t.gameObject.activeSelf;
		}
		List<Transform> pages = new List<Transform>();
		foreach (Transform page in t.parent)
		{
			if (page.gameObject.activeSelf)
			{
				pages.Add(page);
			}
		}
		return pages.IndexOf(t) == (int)Math.Round(view.horizontalNormalizedPosition * Math.Max(pages.Count - 1, 0));
	}

	// A snap scroll view still on its way to its page
	static bool Scrolling()
	{
		foreach (GameEngineSnapScrollView view in UnityEngine.Object.FindObjectsOfType<GameEngineSnapScrollView>())
		{
			if (view.horizontalNormalizedPosition != (float)scrollTarget.Invoke(view, null))
			{
				return true;
			}
		}
		return false;
	}

	// Why a finger can't use it, or null: switched off (itself or its CanvasGroups), or under the dialog on top.
	static string Refusal(Selectable s)
	{
		GameEngineMenuManager manager = GameEngineMenuManager.globalMenuManager();
		Dialog dialog = manager != null ? manager.CurrentMenu as Dialog : null;
		if (!s.IsActive() || !s.IsInteractable())
		{
			return "off";
		}
		return dialog != null && !s.transform.IsChildOf(dialog.transform) ? "under the dialog" : null;
	}

	static bool Matches(Transform t, string[] names)
	{
		int i = names.Length - 1;
		if (!Named(t, names[i]))
		{
			return false;
		}
		for (t = t.parent, i--; t != null && i >= 0; t = t.parent)
		{
			if (Named(t, names[i]))
			{
				i--;
			}
		}
		return i < 0;
	}

	static bool Named(Transform t, string name)
	{
		return name == t.name || name == Label(t);
	}

	// Siblings that share a name are told apart by their place among the shown ones: Row#1, Row#2.
	static string Label(Transform t)
	{
		int count = 0, index = 0;
		if (t.parent == null)
		{
			return t.name;
		}
		foreach (Transform sibling in t.parent)
		{
			if (sibling.gameObject.activeSelf && sibling.name == t.name)
			{
				count++;
				index = sibling == t ? count : index;
			}
		}
		return count > 1 ? t.name + "#" + index : t.name;
	}

	static string Path(Transform t)
	{
		return t.parent == null ? Label(t) : Path(t.parent) + "/" + Label(t);
	}

	// What is drawn on the screen: each Canvas that no other holds, in the order they came
	static List<Transform> Screens()
	{
		List<Transform> roots = new List<Transform>();
		foreach (Canvas canvas in UnityEngine.Object.FindObjectsOfType<Canvas>())
		{
			if (canvas.transform.parent == null || canvas.transform.parent.GetComponentInParent<Canvas>() == null)
			{
				roots.Add(canvas.transform);
			}
		}
		return roots;
	}

	static void Show()
	{
		Console.WriteLine("scene " + Engine.activeSceneName);
		foreach (Transform root in Screens())
		{
			List<string> lines = new List<string>();
			Show(root, "", lines, root.GetComponent<GameEngineMenu>() == null);
			lines.ForEach(Console.WriteLine);
		}
		Game game = UnityEngine.Object.FindObjectOfType<Game>();
		if (game != null && game.ball != null)
		{
			ShowCourt(game);
		}
	}

	// The shown objects as a tree: each one that shows something or holds one that does, a menu as [name].
	static void Show(Transform t, string indent, List<string> lines, bool skip = false)
	{
		List<string> parts = Parts(t);
		int at = lines.Count;
		string inner = skip ? indent : indent + "  ";
		foreach (Transform child in t)
		{
			if (Shown(child))
			{
				Show(child, inner, lines);
			}
		}
		if (!skip && (parts.Count > 0 || lines.Count > at))
		{
			string name = t.GetComponent<GameEngineMenu>() != null ? "[" + Label(t) + "]" : Label(t);
			lines.Insert(at, indent + name + (parts.Count > 0 ? ": " + string.Join(" ", parts) : ""));
		}
	}

	static List<string> Parts(Transform t)
	{
		List<string> parts = new List<string>();
		Text text = t.GetComponent<Text>();
		if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
		{
			parts.Add("\"" + text.text + "\"");
		}
		Image image = t.GetComponent<Image>();
		Selectable selectable = t.GetComponent<Selectable>();
		if (image != null && image.enabled && image.color != Color.white)
		{
			parts.Add(Colour(image.color));
		}
		else if (image != null && image.enabled && selectable == null)
		{
			parts.Add("image");
		}
		if (selectable == null)
		{
			return parts;
		}
		InputField field = selectable as InputField;
		Slider slider = selectable as Slider;
		parts.Add(field != null ? "field \"" + field.text + "\"" : slider != null ? "slider " + Number(slider.value) : selectable is Button ? "button" : "list");
		string refusal = Refusal(selectable);
		if (refusal != null)
		{
			parts.Add("(" + refusal + ")");
		}
		if (EventSystem.current.currentSelectedGameObject == t.gameObject)
		{
			parts.Add("selected");
		}
		return parts;
	}

	// The court as the camera shows it: the score, the ball, and each figure with its kit and markers.
	static void ShowCourt(Game game)
	{
		PlayerProfile profile = GameEngineSingleton<PlayerProfile>.Instance;
		Console.WriteLine("[Court] " + profile.selectedTeam1.nameTeam + " " + game.stat_score[1] + " : " + game.stat_score[2] + " " + profile.selectedTeam2.nameTeam);
		Console.WriteLine("  Ball: at " + Position(game.ball.transform.position));
		foreach (Stick stick in UnityEngine.Object.FindObjectsOfType<Stick>())
		{
			List<string> parts = new List<string> { "at " + Position(stick.transform.position) };
			GameEngineAnimatedCharacterMeshUVColorizer colorizer = stick.animatedCharacter.GetComponent<GameEngineAnimatedCharacterMeshUVColorizer>();
			if (stick.team != Game.Team.NotSet && colorizer != null)
			{
				foreach (string part in new[] { "Shirt", "Pants" })
				{
					int index = colorizer.GetPartIndex(part);
					parts.Add(part.ToLower() + " " + Colour(colorizer.colorTexture.GetPixel(index, colorizer.partSides[index])));
				}
			}
			if (game.hasBall == stick.KI)
			{
				parts.Add("holds the ball");
			}
			if (stick.control.GetComponent<SpriteRenderer>().enabled)
			{
				parts.Add("control marker");
			}
			Console.WriteLine("  " + stick.name + ": " + string.Join(", ", parts));
		}
	}

	static string Colour(Color c)
	{
		return "colour(" + Number(c.r) + "," + Number(c.g) + "," + Number(c.b) + (c.a < 1 ? "," + Number(c.a) : "") + ")";
	}

	static string Position(Vector3 p)
	{
		return "(" + Number(p.x) + ", " + Number(p.y) + ", " + Number(p.z) + ")";
	}

	static string Number(float f)
	{
		return f.ToString("0.##", CultureInfo.InvariantCulture);
	}
}
