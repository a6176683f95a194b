/// <summary>
/// Calls Application.Quit on the frame Escape goes down; the editor ignores that call.
/// </summary>
public class QuitOnEscapeOrBack : UnityEngine.MonoBehaviour
{
    void Update()
    {
        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
        {
            UnityEngine.Application.Quit();
        }
    }
}
