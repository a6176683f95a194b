/*
 * Fills one reward entry from a RewardItem and reads the unlock text and progress from
 * RewardManager. The two buttons change the item directly. When a rewarded video finishes, one
 * more watch is counted, storage is saved and the entry is redrawn. The on/off button flips active
 * and hands the item to the owning MenuReward, so rewardMenu must be assigned before that button
 * is used.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of the rewards menu: the item, how to unlock it, a video button while videos can
/// unlock it and an on/off button once it is unlocked and can be switched.
/// </summary>
public class NodeRewardItem : MonoBehaviour
{
	public Image imageReward;
	public Text labelRewardText;
	public Text labelRewardDescription;
	public Text labelUnlockText;
	public Slider sliderProgress;
	public Image imageLocked;

	public Button buttonWatchVideo;
	public Text labelWatchVideo;

	public Button buttonRewardOnOffState;
	public Text labelRewardOnOffState;

	public Button buttonForFocusNavigation;

	[HideInInspector]
	public RewardItem rewardItem;

	[HideInInspector]
	public MenuReward rewardMenu;

	/// <summary>
	/// Call this before the other methods, because they all read rewardItem. If the item has no
	/// sprite, the image keeps its current sprite.
	/// </summary>
	public void SetRewardItem(RewardItem item)
	{
		rewardItem = item;
		RewardManager rewardManager = GameEngineSingleton<RewardManager>.Instance;

		if (item.rewardSprite != null) {
			imageReward.sprite = item.rewardSprite;
		}
		labelRewardText.text = item.rewardText;
		labelRewardDescription.text = item.rewardDescription;
		imageLocked.gameObject.SetActive(!item.unlocked);
		labelUnlockText.text = item.unlocked ? string.Empty : rewardManager.GetUnlockTextForRewardItem(item);
		sliderProgress.value = rewardManager.GetUnlockProgressForRewardItem(item);

		// The button shows only while the item is locked and still needs videos. With 0 videos
		// left it hides, but its label is still rewritten.
		buttonWatchVideo.gameObject.SetActive(!item.unlocked && item.videosToWatchLeft > 0);
		labelWatchVideo.text = "观看 " + item.videosToWatchLeft + "个视频";

		buttonRewardOnOffState.gameObject.SetActive(item.unlocked && item.rewardIsActivatable);
		UpdateActiveState();
	}

	public void UpdateActiveState()
	{
		labelRewardOnOffState.text = rewardItem.active ? "开启" : "关闭";
	}

	public void OnWatchVideoClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		GameEngineSingleton<GameEngineAds>.Instance.ShowRewardedVideo(OnRewardedVideoComplete);
	}

	/// <summary>
	/// Calling SetRewardItem again redraws the lock, the progress and which buttons show after the
	/// extra watch, so a last video hides the button.
	/// </summary>
	public void OnRewardedVideoComplete()
	{
		rewardItem.videosWatched++;
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		SetRewardItem(rewardItem);
	}

	public void OnRewardOnOffStateClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		rewardItem.active = !rewardItem.active;
		rewardMenu.UpdateItemActiveState(rewardItem);
	}
}
