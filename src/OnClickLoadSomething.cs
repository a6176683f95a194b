/*
 * Button handler whose OnClick either opens ResourceToLoad as a URL or loads it as a scene by
 * name, depending on the chosen ResourceTypeToLoad.
 */
using UnityEngine;

public class OnClickLoadSomething : MonoBehaviour
{
    public ResourceTypeOption ResourceTypeToLoad;

    public string ResourceToLoad;

    public void OnClick()
    {
        switch(ResourceTypeToLoad)
        {
            case ResourceTypeOption.Web:
                Application.OpenURL(ResourceToLoad);
                break;
            case ResourceTypeOption.Scene:
                UnityEngine.SceneManagement.SceneManager.LoadScene(ResourceToLoad);
                break;
        }
    }

    public enum ResourceTypeOption: byte
    {
        Scene,
        Web
    }
}
