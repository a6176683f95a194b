/*
 * Gives every test class the same setup: a new temporary data folder passed through the
 * UNITY_PERSISTENT_DATA_PATH environment variable, an Engine.Reset before and after each test, and
 * a listener on Application.logMessageReceived. Parallel runs are turned off for the whole
 * assembly because this setup changes process-wide state (an environment variable, the static
 * engine and a static log event) that concurrent tests would share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh engine with its own persistentDataPath, and keeps what is logged.
public abstract class EngineTest : IDisposable
{
	protected readonly string dataPath;
	protected readonly List<string> log = new List<string>();
	protected readonly List<string> errors = new List<string>();

	protected EngineTest()
	{
		dataPath = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		// Set before Engine.Reset, so anything the reset reads from this variable already sees
		// this test's folder.
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
		Engine.Reset();
		Application.logMessageReceived += OnLog;
	}

	public virtual void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		Engine.Reset();
		// A folder that cannot be removed is left behind rather than failing a test that has
		// already finished.
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
		// The ".cloud" file sits next to the folder, not inside it, so the recursive delete does
		// not reach it; File.Delete does nothing when the file is absent.
		File.Delete(dataPath + ".cloud");
	}

	void OnLog(string message, string stack, LogType type)
	{
		log.Add(message);
		// Only Error and Exception entries, each joined with its stack, go to errors; every other
		// type, Assert included, goes only to log.
		if (type == LogType.Error || type == LogType.Exception)
			errors.Add(message + "\n" + stack);
	}

	protected static PlayerProfile Profile => GameEngineSingleton<PlayerProfile>.Instance;
	protected static GameEnginePropertyList Plist => GameEngineSingleton<GameEngineStorage>.Instance.plist;

	/// <summary>
	/// Gives null when no definition has that name.
	/// </summary>
	protected static GameModeDefinition Mode(string name) => Profile.gameModeDefinitions.Find(m => m.name == name);
	protected static SeasonDefinition Season(string name) => Profile.seasonDefinitions.Find(s => s.name == name);
}
