/*
 * Hands this object's AudioListener to the GameEngineAudio singleton on Awake.
 */
using UnityEngine;

public class GameEngineAudioSetAudioListener : MonoBehaviour
{
    public void Awake()
    {
        GameEngineAudio.Instance.audioListener = GetComponent<AudioListener>();
    }
}
