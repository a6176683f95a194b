/*
 * Declares a class-only marker attribute with no members, and wraps Unity's SceneManager to read
 * the active scene's name and build index.
 */
using UnityEngine.SceneManagement;

[System.AttributeUsage(System.AttributeTargets.Class, Inherited = true)]
public class SceneLoadShouldDestroyInstance : System.Attribute
{

}
public class SceneManagerHelper
{
    public static string ActiveSceneName
    {
        get
        {
            return SceneManager.GetActiveScene().name;
        }
    }
    public static int ActiveSceneBuildIndex
    {
        get
        {
            return SceneManager.GetActiveScene().buildIndex;
        }
    }
}
