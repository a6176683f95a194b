using System;
using UnityEngine;

[Prefab]
public class GameEngineCamera : GameEngineSingleton<GameEngineCamera>
{
    private float hFOVInRads;

    public float designTimeVerticalFieldOfView = 60;
    public int designTimeWidth = 1136;
    public int designTimeHeight = 640;

    public void Awake()
    {
    }

    /// <summary>
    /// Keeps the design-time horizontal view fixed and derives the vertical one from the device
    /// aspect, so wider screens get a smaller vertical angle.
    /// </summary>
    public void UpdateCameraFOV_VerticalMinus(Camera camera = null)
    {

        // recalculate aspect based on the original design time, for instance on a 3.5" screen
        var designAspect = (float)designTimeWidth / (float)designTimeHeight;
        // vertical field of view
        var VFOVInRads = designTimeVerticalFieldOfView * Mathf.Deg2Rad;
        // horizontal field of view 
        hFOVInRads = 2f * Mathf.Atan(Mathf.Tan(VFOVInRads / 2) * designAspect);

        // compute the aspect for the current device
        var aspect = (float)Screen.width / (float)Screen.height;
        // compute a new vertical field of view taking hFOV as fixed
        var newVFOVInRads = 2 * Mathf.Atan(Mathf.Tan(hFOVInRads / 2) / aspect);

        Debug.Log("GameEngineCamera: Screen resolution change. Recomputing aspect ratio (" + aspect + ") and field of view (" + (newVFOVInRads * Mathf.Rad2Deg) + ")");
        Debug.Log("GameEngineCamera: Orientation " + Screen.orientation + " w/h: " + Screen.width + "/" + Screen.height);

        // With no camera given, every loaded Camera gets the new angle.
        if (camera == null)
        {
            UnityEngine.Object[] cameras = UnityEngine.Object.FindObjectsOfType(typeof(Camera));

            for (int i = 0; i < cameras.Length; i++)
            {
                var singleCamera = (Camera)cameras[i];
                singleCamera.fieldOfView = newVFOVInRads * Mathf.Rad2Deg;
            }
        }
        else
        {
            camera.fieldOfView = newVFOVInRads * Mathf.Rad2Deg;
        }
    }
}
