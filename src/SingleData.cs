/*
 * A generic subclass of GameEngineSingleton<T> that adds nothing; T must be a MonoBehaviour.
 */
using UnityEngine;

public class SingleData<T> : GameEngineSingleton<T> where T : MonoBehaviour
{
}
