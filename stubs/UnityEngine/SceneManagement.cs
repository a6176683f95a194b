// Stand-in for Unity's SceneManager and Scene (UnityEngine.SceneManagement), for running the game's scripts outside Unity.
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Only the name and build index are kept in this stub; Unity's Scene also has path, isLoaded,
	/// rootCount and more.
	/// </summary>
	public struct Scene
	{
		readonly string m_Name;
		readonly int m_BuildIndex;

		internal Scene(string name, int buildIndex)
		{
			m_Name = name;
			m_BuildIndex = buildIndex;
		}

		public string name { get { return m_Name; } }
		public int buildIndex { get { return m_BuildIndex; } }
	}

	public class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene(Engine.activeSceneName, Engine.activeSceneIndex); }

		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }

		public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadSceneAsync(sceneName); }
	}
}
