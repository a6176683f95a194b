/*
 * Only defines the property key constant; the component has no behavior.
 */
using UnityEngine;

public class PunPlayerScores : MonoBehaviour
{
    public const string PlayerScoreProp = "score";
}
