/*
 * A serializable reward item that declares nothing beyond what it inherits.
 */
using UnityEngine;

[System.Serializable]
public class BallDefinition : RewardItem {
}
