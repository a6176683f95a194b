/*
 * Exercises small Photon demo components and helpers inside EngineTest. Each test adds components
 * to fresh GameObjects, runs frames with Engine.RunFrame, and reads back what the engine records:
 * GUI.labels, Gizmos.drawn, the log, the active scene and the quit flag. InputToEvent.goPointedAt
 * is static and shared by every test, so Dispose clears it before the base teardown.
 */
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.DemoParticle;
using ExitGames.Client.GUI;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class PhotonUtilitiesTests : EngineTest
{
	public override void Dispose()
	{
		// Clearing the static field keeps this test's Player or Wall object from being pointed at
		// in the next test's frames.
		InputToEvent.goPointedAt = null;
		base.Dispose();
	}

	[Fact]
	public void JoiningARoomSpawnsEachPrefabAroundTheSpawnPoint()
	{
		// The loaded prefab carries a GameEngineBuildSettings component, which is how its clones
		// are found again by FindObjectsOfType.
		GameObject prefab = Resources.Load<GameObject>("GameEngineBuildSettings");
		OnJoinedInstantiate spawner = new GameObject("Spawner").AddComponent<OnJoinedInstantiate>();
		spawner.PrefabsToInstantiate = new[] { prefab, prefab };
		spawner.SpawnPosition = new GameObject("Spawn").transform;
		spawner.SpawnPosition.position = new Vector3(10, 3, -4);
		// SendMessage reaches OnJoinedRoom by name, the same way an engine message would reach it.
		spawner.gameObject.SendMessage("OnJoinedRoom");

		GameEngineBuildSettings[] spawned = Object.FindObjectsOfType<GameEngineBuildSettings>();
		Assert.Equal(2, spawned.Length);
		foreach (GameEngineBuildSettings clone in spawned)
		{
			Vector3 position = clone.transform.position;
			// Each clone keeps the spawn point's height and lies 2 units from it horizontally: a
			// clone at (12, 3, -4) gives (12 - 10, -4 + 4) = (2, 0), with magnitude 2.
			Assert.Equal(3f, position.y, 3);
			Assert.Equal(2f, new Vector2(position.x - 10, position.z + 4).magnitude, 3);
		}

		// Without a spawn point they land around (0, 1, 0).
		spawner.SpawnPosition = null;
		spawner.PrefabsToInstantiate = new[] { prefab };
		// The two earlier clones still exist, so Contains only needs one clone at y 1 on the
		// radius-2 ring around the origin.
		spawner.OnJoinedRoom();
		spawned = Object.FindObjectsOfType<GameEngineBuildSettings>();
		Assert.Contains(spawned, clone => clone.transform.position.y == 1f && Mathf.Abs(new Vector2(clone.transform.position.x, clone.transform.position.z).magnitude - 2) < 0.001f);
	}

	[Fact]
	public void PointedAtObjectShowsItsViewNextToTheMouse()
	{
		PointedAtGameObjectInfo info = new GameObject("Info").AddComponent<PointedAtGameObjectInfo>();
		// Adding PointedAtGameObjectInfo also brings an InputToEvent onto the same object.
		Assert.True(info.GetComponent<InputToEvent>() != null);
		PhotonView view = new GameObject("Player").AddComponent<PhotonView>();
		view.viewID = 1001;
		view.ownerId = 2;
		InputToEvent.goPointedAt = view.gameObject;
		Engine.mousePosition = new Vector3(100, 100, 0);
		Assert.Equal(new[] { "ViewID 1001 owner: 2" }, LabelsOfAFrame());
		// The label sits beside the mouse: x = 100 + 5 = 105, and y flips bottom-up mouse
		// coordinates to top-down GUI ones, Screen.height - 100 - 15, in a 300 by 30 box.
		Assert.Equal(new Rect(105, Screen.height - 115, 300, 30), GUI.labels[0].Key);

		view.viewID = 5;
		view.isSceneView = true;
		view.isMine = true;
		// A scene view shows "scene" where the owner id was, and isMine appends "mine".
		Assert.Equal(new[] { "ViewID 5 scene mine" }, LabelsOfAFrame());

		// Nothing pointed at, or an object without a view: no label.
		InputToEvent.goPointedAt = new GameObject("Wall");
		Assert.Empty(LabelsOfAFrame());
		InputToEvent.goPointedAt = null;
		Assert.Empty(LabelsOfAFrame());
	}

	static List<string> LabelsOfAFrame()
	{
		// Clearing first means only this frame's labels are returned, as their texts in draw
		// order.
		GUI.labels.Clear();
		Engine.RunFrame();
		return GUI.labels.ConvertAll(label => label.Value);
	}

	[Fact]
	public void ScoresAreSetAndAddedUpInThePlayersProperties()
	{
		PhotonPlayer player = new PhotonPlayer();
		Assert.Equal(0, player.GetScore());
		player.SetScore(5);
		player.AddScore(3);
		Assert.Equal(8, player.GetScore());
		// The score lives in customProperties under PunPlayerScores.PlayerScoreProp. A fresh
		// player reads 0, SetScore replaces the value and AddScore adds to it: 5 + 3 = 8.
		Assert.Equal(8, player.customProperties[PunPlayerScores.PlayerScoreProp]);
	}

	[Fact]
	public void TimeKeeperFiresAfterItsIntervalOrWhenForcedUnlessDisabled()
	{
		TimeKeeper keeper = new TimeKeeper(10000);
		Assert.False(keeper.ShouldExecute);
		// the interval has passed: its clock started 20 s ago
		typeof(TimeKeeper).GetField("lastExecutionTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(keeper, System.Environment.TickCount - 20000);
		Assert.True(keeper.ShouldExecute);
		// Reset restarts the clock, so the interval has not passed again.
		keeper.Reset();
		Assert.False(keeper.ShouldExecute);

		keeper.ShouldExecute = true;
		Assert.True(keeper.ShouldExecute);
		keeper.IsEnabled = false;
		// Disabling wins over forcing: ShouldExecute reads false even though it was just set true.
		Assert.False(keeper.ShouldExecute);
		keeper.IsEnabled = true;
		// After re-enabling, Reset leaves nothing pending, so ShouldExecute reads false.
		keeper.Reset();
		Assert.False(keeper.ShouldExecute);
	}

	[Fact]
	public void GizmoDrawerDrawsSpheresByRadiusAndCubesBySize()
	{
		GizmoTypeDrawer.Draw(Vector3.one, GizmoType.WireSphere, Color.red, 2);
		GizmoTypeDrawer.Draw(Vector3.zero, GizmoType.Cube, Color.green, 2);
		Assert.Equal(Color.green, Gizmos.color);
		Assert.Equal(2, Gizmos.drawn.Count);
		Assert.Equal("WireSphere", Gizmos.drawn[0].shape);
		Assert.Equal(Vector3.one, Gizmos.drawn[0].center);
		// For spheres the size argument is a diameter, so 2 is recorded as radius 2 / 2 = 1. Cubes
		// use it as the edge on every axis, giving (2, 2, 2). Gizmos.color keeps the last draw's
		// colour.
		Assert.Equal(1f, Gizmos.drawn[0].radius);
		Assert.Equal(Color.red, Gizmos.drawn[0].color);
		Assert.Equal("Cube", Gizmos.drawn[1].shape);
		Assert.Equal(new Vector3(2, 2, 2), Gizmos.drawn[1].size);
	}

	[Fact]
	public void ClickLoadsTheSceneOrOpensTheAddress()
	{
		bool built = false;
		// The registered builder runs when the scene named Level is loaded and sets built.
		Engine.RegisterScene("Level", () => built = true);
		OnClickLoadSomething loader = new GameObject("Button").AddComponent<OnClickLoadSomething>();
		loader.ResourceTypeToLoad = OnClickLoadSomething.ResourceTypeOption.Scene;
		loader.ResourceToLoad = "Level";
		loader.OnClick();
		// One frame is run before checking, so the scene load has a frame to take effect.
		Engine.RunFrame();
		Assert.True(built);
		Assert.Equal("Level", SceneManagerHelper.ActiveSceneName);

		loader = new GameObject("Link").AddComponent<OnClickLoadSomething>();
		loader.ResourceTypeToLoad = OnClickLoadSomething.ResourceTypeOption.Web;
		loader.ResourceToLoad = "http://127.0.0.1/page";
		loader.OnClick();
		// A web resource only shows up as a logged message containing the address, and the active
		// scene stays Level.
		Assert.Contains(log, message => message.Contains("http://127.0.0.1/page"));
		Assert.Equal("Level", SceneManagerHelper.ActiveSceneName);
	}

	[Fact]
	public void EscapeQuits()
	{
		new GameObject("Quit").AddComponent<QuitOnEscapeOrBack>();
		// Two idle frames without a key press must not request quitting.
		Engine.RunFrames(2);
		Assert.False(Engine.quitRequested);
		Engine.TapKey(KeyCode.Escape);
		// The frame after TapKey sees Escape and requests the quit.
		Engine.RunFrame();
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void StartDeletesTheWholeObjectAndRuntimeDestroysEditorOnlyObjects()
	{
		GameObject temporary = new GameObject("Temporary");
		temporary.AddComponent<OnStartDelete>();
		GameObject editorOnly = new GameObject("EditorOnly");
		editorOnly.AddComponent<DestroyIfRuntime>();
		// DestroyIfRuntime removes its object as soon as it is added, before any frame. Unity's
		// overloaded == makes the destroyed object compare equal to null.
		Assert.True(editorOnly == null);
		Engine.RunFrame();
		// OnStartDelete acts on the first frame and destroys its whole GameObject, not only
		// itself.
		Assert.True(temporary == null);
	}
}
