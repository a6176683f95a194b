/*
 * When the room is joined, each listed prefab is instantiated over the Photon network by name, on
 * a random horizontal ring around SpawnPosition.
 */
using UnityEngine;

public class OnJoinedInstantiate : MonoBehaviour
{
    public Transform SpawnPosition;

    public GameObject[] PrefabsToInstantiate;

    public float PositionOffset = 2f;

    public void OnJoinedRoom()
    {
        if (PrefabsToInstantiate != null)
        {
            foreach (GameObject o in PrefabsToInstantiate)
            {
                Debug.Log("Instantiating: " + o.name);

                // Falls back to one unit above the world origin when no SpawnPosition is assigned.
                Vector3 spawnPos = Vector3.up;
                if (SpawnPosition != null)
                {
                    spawnPos = SpawnPosition.position;
                }

                Vector3 randomOffset = Random.insideUnitSphere;
                // Zeroing y and normalizing puts the offset on the horizontal unit circle, so each
                // spawn lands PositionOffset units away.
                randomOffset.y = 0;
                randomOffset = randomOffset.normalized;
                Vector3 spawnLocation = spawnPos + this.PositionOffset * randomOffset;

                PhotonNetwork.Instantiate(o.name, spawnLocation, Quaternion.identity, 0);
            }
        }
    }
}
