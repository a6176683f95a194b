/*
 * Draws a label beside the mouse with the view ID, scene flag and owner of the PhotonView on
 * InputToEvent.goPointedAt, when both exist.
 */
using UnityEngine;


[RequireComponent(typeof(InputToEvent))]
public class PointedAtGameObjectInfo : MonoBehaviour
{
    void OnGUI()
    {
        if (InputToEvent.goPointedAt != null)
        {
            PhotonView view = InputToEvent.goPointedAt.GetPhotonView();
            if (view != null)
              {
                // Subtracting the mouse y from Screen.height converts to GUI coordinates.
                GUI.Label(new Rect(Input.mousePosition.x + 5, Screen.height - Input.mousePosition.y - 15, 300, 30), string.Format("ViewID {0} {1}{2}", view.viewID, (view.isSceneView) ? "scene " : string.Empty, (view.isMine) ? "mine" : "owner: " + view.ownerId));
              }
        }
    }
}
