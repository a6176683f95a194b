using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The built Menu scene, driven the way a player's clicks drive it.
public abstract class MenuSceneTest : EngineTest
{
	protected AndroidSdkPlugin sdk;

	// starts the game at its menu (again after Restart)
	protected void StartMenu()
	{
		Scenes.Register();
		sdk = new AndroidSdkPlugin();
		string javaClass = (string)typeof(UnityCallSDK).GetField("SDK_JAVA_CLASS", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		AndroidJavaClass.Register(javaClass, sdk);
		Engine.LoadScene("Menu");
		Engine.RunUntilIdle();
	}

	// the app is closed and opened again: only what was saved to persistentDataPath is left
	protected void Restart()
	{
		Engine.Reset();
		StartMenu();
	}

	protected MenuManagerMainScene Manager {
		get { return GameObject.Find("MenuManager").GetComponent<MenuManagerMainScene>(); }
	}

	protected GameEngineMenu Current {
		get { return Manager.CurrentMenu; }
	}

	protected T Get<T>(string name) where T : Component
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, name + " is not active");
		return go.GetComponent<T>();
	}

	// clicks the button at path (below the named active object) and lets the menus settle
	protected void Click(string objectName, string path)
	{
		Transform button = Get<Transform>(objectName).Find(path);
		Assert.True(button != null && button.gameObject.activeInHierarchy, objectName + "/" + path + " is not shown");
		button.GetComponent<Button>().onClick.Invoke();
		Engine.RunUntilIdle();
	}

	protected void Click(GameObject button)
	{
		Click(button.transform);
	}

	protected void Click(Component button)
	{
		Assert.True(button.gameObject.activeInHierarchy, button.name + " is not shown");
		button.GetComponent<Button>().onClick.Invoke();
		Engine.RunUntilIdle();
	}

	// the dialog on top of the menus
	protected Dialog TopDialog()
	{
		Dialog dialog = Current as Dialog;
		Assert.NotNull(dialog);
		return dialog;
	}

	protected void OpenGameModes()
	{
		Click("MenuMain", "ButtonPlay");
		Assert.IsType<MenuGameMode>(Current);
	}

	protected void OpenMode(string button)
	{
		OpenGameModes();
		Click("MenuGameMode", "PanelGameModes/" + button);
	}

	protected void WaitForScene(string name, float seconds)
	{
		for (int i = 0; i < seconds * 60 && Engine.activeSceneName != name; i++) {
			Engine.RunFrame();
		}
		Assert.Equal(name, Engine.activeSceneName);
	}

	protected List<string> Texts(Transform content, string label)
	{
		List<string> texts = new List<string>();
		foreach (Transform child in content) {
			texts.Add(child.Find(label).GetComponent<Text>().text);
		}
		return texts;
	}
}
