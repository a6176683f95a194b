/*
 * A serializable reward item describing a dunk animation and its settings, with a use counter
 * persisted through the storage singleton's plist.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class DunkDefinition : RewardItem {
	[Header("Dunk data")]
	public int dunkNo;
	public string dunkName;
	public AnimationClip animationClip;
	public bool hangOnBasket;
	public float rotate;
	public float rotateTime;
	public float timeScale;
	public bool isStandard;
	
	public int dunkUsedCount {
		get {
			// Key is the inherited name plus "Count", so an item named X reads XCount; a missing
			// key reads as 0.
			return GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt (name + "Count", 0);
		}
	
		set {
			GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt (name + "Count", value);
		}
	}
}
