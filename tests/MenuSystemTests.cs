using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The menu system through src's own menus, on the smallest scenes that hold them.
public class MenuSystemTests : EngineTest
{
	GameObject canvas;
	MenuManager manager;

	// A MenuManager and an inactive canvas to build menus under; Fill and activation come in Start.
	void Scene(System.Type managerType = null)
	{
		Scenes.Register();
		manager = (MenuManager)Scenes.Node("MenuManager", null, managerType ?? typeof(MenuManager)).GetComponent<MenuManager>();
		canvas = new GameObject("Canvas");
		canvas.SetActive(false);
	}

	static T Menu<T>(string name, Transform parent) where T : GameEngineMenu
	{
		GameObject go = Scenes.Node(name, parent, typeof(T), typeof(Animator), typeof(CanvasGroup));
		go.GetComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("MenuAnimator");
		return go.GetComponent<T>();
	}

	// A prefab: built under an inactive holder, filled, marked as an asset.
	static T Prefab<T>(string name, System.Action<T> build = null) where T : GameEngineMenu
	{
		GameObject holder = new GameObject("Prefabs");
		holder.SetActive(false);
		T menu = Menu<T>(name, holder.transform);
		if (build != null)
		{
			build(menu);
		}
		Scenes.Fill(menu.gameObject);
		return Scenes.Prefab(menu);
	}

	void Start(GameEngineMenu first)
	{
		Scenes.Fill(canvas);
		manager.firstMenu = first;
		canvas.SetActive(true);
		Engine.RunUntilIdle();
	}

	static GameObject Selected
	{
		get { return GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject; }
	}

	[Fact]
	public void DialogShowsLabelledButtonsAndClosesOnItsFlag()
	{
		Scene();
		MenuOptions options = Menu<MenuOptions>("MenuOptions", canvas.transform);
		options.prefabDialog = Prefab<Dialog>("Dialog");
		Start(options);

		// cancel / reset: two labelled buttons, the left one selected, the menu below locked
		options.ResetGameProgress();
		Engine.RunUntilIdle();
		Dialog dialog = (Dialog)manager.CurrentMenu;
		Assert.NotSame(options.prefabDialog, dialog);
		Assert.True(dialog.panelButtonLeft.activeSelf);
		Assert.True(dialog.panelButtonRight.activeSelf);
		Assert.False(dialog.panelButtonMiddle.activeSelf);
		Assert.Same(dialog.panelButtonLeft, Selected);
		Assert.False(options.GetComponent<CanvasGroup>().interactable);

		// close is the left button: popped, no callback, destroyed once closed
		dialog.OnCloseClicked();
		Assert.Same(options, manager.CurrentMenu);
		Assert.True(options.GetComponent<CanvasGroup>().interactable);
		Engine.RunUntilIdle();
		Assert.True(dialog == null);

	}

	[Fact]
	public void DialogImageAndTextStaysOpenWhenTold()
	{
		Scene();
		Menu below = Menu<Menu>("Below", canvas.transform);
		DialogImageAndText prefab = Prefab<DialogImageAndText>("DialogImageAndText");
		Start(below);

		DialogImageAndText dialog = Object.Instantiate(prefab.gameObject).GetComponent<DialogImageAndText>();
		int clicks = 0;
		dialog.onRightButton = () => clicks++;
		dialog.onLeftButton = () => clicks += 10;
		dialog.closeOnRightButtonClicked = false;
		manager.PushMenu(dialog);
		Engine.RunUntilIdle();

		dialog.OnRightButtonClicked();
		Engine.RunUntilIdle();
		Assert.Equal(1, clicks);
		Assert.Same(dialog, manager.CurrentMenu);
		Assert.True(dialog.gameObject.activeSelf);

		dialog.OnLeftButtonClicked();
		Engine.RunUntilIdle();
		Assert.Equal(11, clicks);
		Assert.Same(below, manager.CurrentMenu);
		Assert.True(dialog == null);
	}

	[Fact]
	public void MenusShowPushPopAndGoBackThroughTheirAnimators()
	{
		Scene(typeof(MenuManagerMainScene));
		MenuMain main = Menu<MenuMain>("MenuMain", canvas.transform);
		MenuOptions options = Menu<MenuOptions>("MenuOptions", canvas.transform);
		GameEngineMoreGamesMenu moreGames = Menu<GameEngineMoreGamesMenu>("MenuMoreGames", canvas.transform);
		main.menuMoreGames = moreGames;
		main.backToMenus = new Menu[] { options };
		options.gameObject.SetActive(false);
		moreGames.gameObject.SetActive(false);
		// back from a match: MenuMain hands over to the menu it was left from at once
		GameEngineSingleton<PlayerProfile>.Instance.returnToMenuAfterGame = "MenuOptions";
		Start(main);
		Assert.Same(options, manager.CurrentMenu);
		Assert.False(main.gameObject.activeSelf);
		Assert.True(options.gameObject.activeSelf);
		Assert.Equal(options.colorActiveSettingsButton, GameEngineSingleton<GameEngineAudio>.Instance.muteAllAudio ? options.imageSoundOff.color : options.imageSoundOn.color);

		// back: the main menu again; options runs its close animation, then is switched off
		options.OnBackClicked();
		Assert.Same(main, manager.CurrentMenu);
		Assert.True(options.gameObject.activeSelf);
		Engine.RunUntilIdle();
		Assert.False(options.gameObject.activeSelf);
		Assert.True(main.gameObject.activeSelf);

		// more games on top: the main menu stays open, locked
		main.OnMoreGamesClicked();
		Engine.RunUntilIdle();
		Assert.Same(moreGames, manager.CurrentMenu);
		Assert.True(main.gameObject.activeSelf);
		Assert.False(main.GetComponent<CanvasGroup>().interactable);

		manager.PopMenu();
		Assert.Same(main, manager.CurrentMenu);
		Assert.True(main.GetComponent<CanvasGroup>().interactable);
		Assert.True(main.menuPopedInThisFrame);
		Engine.RunUntilIdle();
		Assert.False(main.menuPopedInThisFrame);
		Assert.False(moreGames.gameObject.activeSelf);
	}

	[Fact]
	public void KeyHandlerFiresOnlyForTheSelectedInteractableTopMenu()
	{
		Scene();
		Menu menu = Menu<Menu>("Menu", canvas.transform);
		GameObject back = Scenes.Node("Back", menu.transform, typeof(Button), typeof(GameEngineKeyHandler));
		GameEngineKeyHandler handler = back.GetComponent<GameEngineKeyHandler>();
		handler.keys = new string[] { "UICancel" };
		int fired = 0;
		handler.onKeyDown = new UnityEvent();
		handler.onKeyDown.AddListener(() => fired++);
		// the dialog's own Escape: its close button, which is the left one
		Dialog prefab = Prefab<Dialog>("Dialog", d =>
		{
			GameEngineKeyHandler close = Scenes.Node("Close", d.transform, typeof(GameEngineKeyHandler)).GetComponent<GameEngineKeyHandler>();
			close.keys = new string[] { "UICancel" };
			close.onlyIfSelected = false;
			close.onKeyDown = new UnityEvent();
			close.onKeyDown.AddPersistentListener(d.OnCloseClicked);
			d.onCloseIsLeft = true;
		});
		Start(menu);

		Press();
		Assert.Equal(0, fired);
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = back;
		Press();
		Assert.Equal(1, fired);

		menu.GetComponent<CanvasGroup>().interactable = false;
		Press();
		Assert.Equal(1, fired);
		menu.GetComponent<CanvasGroup>().interactable = true;

		// under a dialog: not top-level; Escape closes the dialog, and no handler of this menu that
		// comes after it in the frame takes the same key
		Dialog dialog = Object.Instantiate(prefab.gameObject).GetComponent<Dialog>();
		manager.PushMenu(dialog);
		Engine.RunUntilIdle();
		menu.GetComponent<CanvasGroup>().interactable = true;
		GameEngineKeyHandler later = Scenes.Node("Later", menu.transform, typeof(GameEngineKeyHandler)).GetComponent<GameEngineKeyHandler>();
		later.keys = new string[] { "UICancel" };
		later.onlyIfSelected = false;
		int firedLater = 0;
		later.onKeyDown = new UnityEvent();
		later.onKeyDown.AddListener(() => firedLater++);
		Press();
		Assert.Same(menu, manager.CurrentMenu);
		Assert.Equal(1, fired);
		Assert.Equal(0, firedLater);
		Engine.RunUntilIdle();
		Press();
		Assert.Equal(2, fired);
		Assert.Equal(1, firedLater);
	}

	void Press()
	{
		Engine.TapKey(KeyCode.Escape);
		Engine.RunFrame();
		Engine.RunFrame();
	}

	[Fact]
	public void SnapScrollViewPagesThroughScrollTest()
	{
		GameObject root = new GameObject("ScrollTest");
		root.SetActive(false);
		GameEngineSnapScrollView view = Scenes.Node("ScrollView", root.transform, typeof(GameEngineSnapScrollView), typeof(Selectable)).GetComponent<GameEngineSnapScrollView>();
		scrolltest test = root.AddComponent<scrolltest>();
		test.scrollViewSnap = view;
		GameObject holder = new GameObject("Prefabs");
		holder.SetActive(false);
		PanelTeamNode node = Scenes.Node("PanelTeamNode", holder.transform, typeof(PanelTeamNode)).GetComponent<PanelTeamNode>();
		Scenes.Fill(node.gameObject);
		test.prefabTeamNode = Scenes.Prefab(node);
		Scenes.Fill(root);
		test.content = view.content;
		root.SetActive(true);
		Assert.Equal(0, test.pageChangeCount);

		test.Fill(5);
		view.RebuildContent();
		test.ScrollToPage(3);
		Assert.Equal("1: Count 4/5", test.labelActivePage.text);
		Assert.Equal(0.75f, view.horizontalNormalizedPosition, 3);

		// clamped to the last page; a slow scroll glides there
		test.ScrollToPageSlow(9);
		Assert.Equal("2: Count 5/5", test.labelActivePage.text);
		Assert.True(view.horizontalNormalizedPosition < 1f);
		Engine.RunSeconds(1f);
		Assert.Equal(1f, view.horizontalNormalizedPosition, 3);

		// only active children are pages
		view.content.GetChild(0).gameObject.SetActive(false);
		view.RebuildContent();
		view.ScrollToNode(view.content.GetChild(2), true);
		Assert.Equal("3: Count 3/5", test.labelActivePage.text);

		// the selected carousel turns one page per key
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = view.gameObject;
		Engine.TapKey(KeyCode.LeftArrow);
		Engine.RunFrame();
		Assert.Equal("4: Count 2/5", test.labelActivePage.text);
		Engine.RunFrame();
		Engine.TapKey(KeyCode.RightArrow);
		Engine.RunFrame();
		Assert.Equal("5: Count 3/5", test.labelActivePage.text);

		// a page that goes keeps the page in range: the next turn left shows the page before the last
		test.ScrollToPage(3);
		view.content.GetChild(4).gameObject.SetActive(false);
		view.RebuildContent();
		Engine.RunFrame();
		Engine.TapKey(KeyCode.LeftArrow);
		Engine.RunFrame();
		Assert.Equal("7: Count 3/5", test.labelActivePage.text);

		// EnsureVisible brings the node's page into view without announcing it
		view.EnsureVisible(view.content.GetChild(1), false, false);
		Engine.RunSeconds(1f);
		Assert.Equal(0f, view.horizontalNormalizedPosition, 3);
		Assert.Equal("7: Count 3/5", test.labelActivePage.text);

		// no pages: the page is null
		List<Transform> pages = new List<Transform>();
		view.onPageChange -= test.OnPageChanged;
		view.onPageChange += (index, page) => pages.Add(page);
		test.Fill(0);
		view.RebuildContent();
		view.ScrollTo(0, false);
		Assert.Equal(new Transform[] { null }, pages);
	}

}
