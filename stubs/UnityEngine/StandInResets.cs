// Stand-in helper for Unity's engine state (UnityEngine statics of the audio, quality, Java bridge, event system, gizmo and GUI stand-ins), for running the game's scripts outside Unity.
namespace UnityEngine
{
	// Puts the statics of these stand-ins back to how a fresh start has them; Engine.Reset calls it.
	internal static class StandInResets
	{
		internal static void ResetAll()
		{
			AudioListener.volume = 1;
			AudioListener.pause = false;
			QualitySettings.vSyncCount = 1;
			QualitySettings.level = 2;
			AndroidJavaClass.registry.Clear();
			EventSystems.EventSystem.systems.Clear();
			Gizmos.color = Color.white;
			Gizmos.drawn.Clear();
			GUI.labels.Clear();
			RenderTexture.active = null;
			Physics.gravity = new Vector3(0, -9.81f, 0);
			Physics.ignored.Clear();
			global::AppStore.Reset();
			global::ScreenRecorder.Reset();
		}
	}
}
