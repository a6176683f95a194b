/*
 * Tracks persistent achievement counters and unlocks reward items when their conditions are met,
 * keeping all state in the GameEngineStorage property list. Each counter is stored under the name
 * of its RewardConditionType. AccountForReward increments a counter, then CheckForEarnedReward
 * compares every locked item's conditions against the totals, measuring perGame conditions from
 * the baselines StartNewGame records. RewardItem exposes its unlocked, active, video, liked and
 * rated flags as properties that read and write per-item keys built from the asset name, and
 * several setters unlock the item directly. RewardManager gathers the items from PlayerProfile's
 * definitions in Awake and reacts to storage resets and purchases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RewardCondition
{
    /// <summary>
    /// The enum name is the storage key of a shared counter, so every condition of this type reads
    /// the same total.
    /// </summary>
    public RewardConditionType rewardConditionType;
    public bool				perGame;
    public int				valueRequired;
	/// <summary>
	/// Baseline subtracted from valueCurrent for perGame conditions; RewardManager fills it in
	/// rather than the inspector.
	/// </summary>
	[ReadOnlyAttribute]
    public int				valueOnGameStart;

    public int valueCurrent {
        get {
            return GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(rewardConditionType.ToString(), 0);
        }
    }

}

[Serializable]
public class RewardItem : ScriptableObject
{
	[Header("Reward Definition")]
	public bool 			isRewardable;
	public Sprite 			rewardSprite;
	public string 			rewardText;
	public string 			rewardDescription;
	public int              rewardUnlockableByVideos;
	public bool 			rewardIsActivatable;
	public bool 			rewardActivatedOnUnlock;
	public string			rewardGroupTag;
	public Color 			rewardNodeColorOverride;
	/// <summary>
	/// Set by RewardManager on unlock but never written to storage here.
	/// </summary>
	public bool				justUnlocked;
	public bool 			alwaysUnlocked;
    public bool             isAmazonUnlocked;

	public RewardCondition[] conditions;

	private bool 			unlocked_;
	private bool			active_;

	/// <summary>
	/// alwaysUnlocked wins in the getter, while the setter stores only the backing value, so
	/// clearing unlocked does not lock such items.
	/// </summary>
	public bool unlocked {
		get {
			return (alwaysUnlocked || unlocked_);
		}
		set {
			unlocked_ = value;
			GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("ItemUnlocked_"+this.name, value);
		}
	}

	public bool active {
		get {
			return active_;
		}
		set {
			active_ = value;
			GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("ItemActive_"+this.name, value);
		}
	}

    /// <summary>
    /// Example: 3 videos required and 5 watched gives -2, which is clamped to 0.
    /// </summary>
    public int videosToWatchLeft {
        get {
            int videosWatched=GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt("ItemVideos_"+this.name, 0);
            int videosToWatch = this.rewardUnlockableByVideos - videosWatched;
            if (videosToWatch < 0)
                videosToWatch = 0;

            return videosToWatch;
        }
    }

    public int videosWatched {
        get {
            return GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt("ItemVideos_"+this.name, 0);
        }
        set {
            GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt("ItemVideos_"+this.name, value);

            // A threshold of 0 marks the item as not unlockable by videos, so watching videos
            // never unlocks it.
            if (value >= this.rewardUnlockableByVideos && (this.rewardUnlockableByVideos > 0))
            {
                unlocked=true;
            }
        }
    }

    public bool likedFacebook {
        get {
            return GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("ItemFacebook_"+this.name, false);
        }
        set {
            // Storing true also unlocks the item; storing false does not lock it again. The
            // twitter and rated setters below follow the same rule.
            GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("ItemFacebook_"+this.name, value);
            if (value)
            {
                unlocked=true;
            }
        }
    }

    public bool likedTwitter {
        get {
            return GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("ItemTwitter_"+this.name, false);
        }
        set {
            GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("ItemTwitter_"+this.name, value);
            if (value)
            {
                unlocked=true;
            }
        }
    }

    public bool rated {
        get {
            return GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("ItemRate_"+this.name, false);
        }
        set {
            GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("ItemRate_"+this.name, value);
            if (value)
            {
                unlocked=true;
            }
        }
    }

	public void UpdateFromStorage()
	{
		// Assigning through the properties writes the values just read straight back to storage.
		unlocked = GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("ItemUnlocked_"+this.name, false);
		active = GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("ItemActive_"+this.name, false);
	}

    public bool unlockableByFacebook {
        get {
            // Only the first condition decides each of these three checks.
            return (conditions != null) && (conditions.Length >0) && (conditions[0].rewardConditionType == RewardConditionType.LikeFacebook);
        }
    }

    public bool unlockableByTwitter {
        get {
            return (conditions != null) && (conditions.Length >0) && (conditions[0].rewardConditionType == RewardConditionType.LikeTwitter);
        }
    }

    public bool unlockableByRating {
        get {
            return (conditions != null) && (conditions.Length >0) && (conditions[0].rewardConditionType == RewardConditionType.RateApp);
        }
    }
}

public class RewardManager : GameEngineSingleton<RewardManager>
{
	private PlayerProfile playerProfile;

	public List<RewardItem> 	rewardItems;

    /// <summary>
    /// Persisted flag raised by RewardUnlocked; nothing here clears it.
    /// </summary>
    public bool isNewRewardAvailable {
		get
		{
			return GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("NewRewardAvailable", false);
		}
		set
		{
			GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("NewRewardAvailable", value);
		}
	}

	/// <summary>
	/// PlayerProfile's instance must already hold its definitions. Items are filtered by
	/// AddRewardItem, and those with one particular rewardText are then removed before the event
	/// handlers are attached.
	/// </summary>
	void Awake()
	{
		rewardItems = new List<RewardItem>();

		playerProfile=GameEngineSingleton<PlayerProfile>.Instance;
		foreach (GameModeDefinition gameModeDefinition in playerProfile.gameModeDefinitions)
		{
			AddRewardItem(gameModeDefinition);
		}
		foreach (BallDefinition ballDefinition in playerProfile.ballDefinitions)
		{
			AddRewardItem(ballDefinition);
		}
        foreach (DunkDefinition dunkDefinition in playerProfile.dunkDefinitions)
        {
            AddRewardItem(dunkDefinition);
        }
		Debug.Log("this.rewardItems.length = " + rewardItems.Count);
		for(int i=0;i<this.rewardItems.Count;i++)
		{
			if(this.rewardItems[i].rewardText=="更衣室")
			{
				this.rewardItems.Remove(this.rewardItems[i]);

			}
		}
		foreach (RewardItem item in this.rewardItems)
		{
			Debug.Log(item.rewardText);
		}
        GameEngineInAppPurchase.productPurchasedEvent += OnProductPurchased;
		GameEngineStorage.onResetStorage+=OnResetStorage;
	}

	/// <summary>
	/// Items that are not rewardable or have no conditions are never added, which lets the later
	/// loops enumerate conditions without a null test.
	/// </summary>
	void AddRewardItem(RewardItem rewardItem)
	{
		if (!rewardItem.isRewardable) {
			return;
		}

		if (rewardItem.conditions == null) {
			return;
		}
        
		rewardItem.UpdateFromStorage();

		foreach (RewardCondition condition in rewardItem.conditions) {
			// A perGame condition counts from the stored total until StartNewGame takes a
			// snapshot, so an earlier game's count is not taken for this one.
			condition.valueOnGameStart=condition.perGame ? condition.valueCurrent : 0;
		}
		
		rewardItems.Add(rewardItem);
	}

    /// <summary>
    /// Reloads each item's flags from storage and zeroes every baseline, so perGame conditions
    /// count from the stored totals.
    /// </summary>
    public void OnResetStorage(GameEnginePropertyList plist, GameEnginePropertyList old)
    {
        foreach (RewardItem rewardItem in rewardItems)
        {
            if (!rewardItem.isRewardable) {
                break;
            }
            
            if (rewardItem.conditions == null) {
                break;
            }
            
            rewardItem.UpdateFromStorage();
            
            foreach (RewardCondition condition in rewardItem.conditions) {
                condition.valueOnGameStart=0;
            }
        }
    }
	
	/// <summary>
	/// Call at the start of each game to make each perGame baseline the current total. Example:
	/// with 10 dunks stored, a condition needing 3 per game unlocks once the total reaches 13.
	/// </summary>
	public void StartNewGame()
	{
		foreach (RewardItem rewardItem in rewardItems)
		{
			foreach (RewardCondition condition in rewardItem.conditions) {
				if (condition.perGame) {
					condition.valueOnGameStart = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(condition.rewardConditionType.ToString(), 0);
				} else {
					condition.valueOnGameStart=0;
				}
			}
		}
	}
	
	public void AccountForReward(RewardConditionType type)
	{
		// The counter is incremented before the check, so the check already sees the new count.
		GameEngineSingleton<GameEngineStorage>.Instance.plist.addInt(type.ToString(), 1);

		CheckForEarnedReward();
	}

    /// <summary>
    /// Raw stored total, not offset by any baseline.
    /// </summary>
    public int RewardCount(RewardConditionType type)
    {
        return GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(type.ToString(), 0);
    }

	public void CheckForEarnedReward()
	{
		foreach (RewardItem rewardItem in rewardItems)
		{
			// Conditions are alternatives: the first one met unlocks the item and the remaining
			// ones are skipped.
			if (rewardItem.unlocked) continue;

			foreach (RewardCondition condition in rewardItem.conditions) {
                int countTotal = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(condition.rewardConditionType.ToString(), 0);
				if (condition.perGame) {
					if ((countTotal-condition.valueOnGameStart) >= condition.valueRequired)
					{
						RewardUnlocked(rewardItem);
                        break;
					}
					
				} else {
                    if ((countTotal)  >= condition.valueRequired)
					{
						RewardUnlocked(rewardItem);
                        break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Items whose rewardText is one of the listed strings return here and stay locked through this
	/// path. Otherwise the flags are set and the event is raised before the final save, so handlers
	/// run before storage is written.
	/// </summary>
	public void RewardUnlocked(RewardItem rewardItem)
	{
		if(rewardItem.rewardText=="花之力量"||rewardItem.rewardText=="360°战斧式扣篮"||rewardItem.rewardText=="旋风"||rewardItem.rewardText=="花之力量")
		{
			return;
		}
		Debug.Log("Reward Unlocked: " + rewardItem.name);
		
		rewardItem.unlocked = true;
		rewardItem.justUnlocked = true;
		isNewRewardAvailable = true;
		if (rewardItem.rewardActivatedOnUnlock) {
			rewardItem.active = true;
		}
		if (OnRewardItemUnlocked != null) OnRewardItemUnlocked(rewardItem);

		GameEngineSingleton<GameEngineStorage>.Instance.Save();
	}

	/// <summary>
	/// Raised once for each item that passes the text check in RewardUnlocked.
	/// </summary>
	public static event Action<RewardItem> OnRewardItemUnlocked;

	/// <summary>
	/// Plural labels shown after a count. Types without a case here, including the liked and rated
	/// types, give an empty string.
	/// </summary>
	public string GetRewardConditionTypeText(RewardConditionType type)
	{
		switch (type) {
		case RewardConditionType.GamesPlayed:
			return "比赛场数";
		case RewardConditionType.GamesWon:
			return "比赛赢了";
		case RewardConditionType.Dunks:
			return "扣篮";
		case RewardConditionType.ThreePointers:
			return "三分球";
		case RewardConditionType.Points:
			return "得分";
		case RewardConditionType.ThrowsOnBasket:
			return "投篮";
		case RewardConditionType.FreeThrowsTries:
			return "罚球次数";
		case RewardConditionType.FreeThrowsCompleted:
			return "罚球得分";
		case RewardConditionType.FoulsPerformed:
			return "犯规行为";
		case RewardConditionType.FoulsReceived:
			return "收到犯规";
		case RewardConditionType.SeasonsWon:
			return "赢得赛季冠军";
		case RewardConditionType.TutorialStarted:
			return "开始教程";
		case RewardConditionType.QuickgameStarted:
			return "开始快速游戏";
		}
		return string.Empty;
	}

	/// <summary>
	/// Phrases for a requirement of 1, which GetUnlockTextForRewardItem uses instead of a count.
	/// </summary>
	public string GetRewardConditionTypeTextSingle(RewardConditionType type)
	{
		switch (type) {
		case RewardConditionType.GamesPlayed:
			return "开始一场比赛";
		case RewardConditionType.GamesWon:
			return "赢得一场比赛";
		case RewardConditionType.Dunks:
			return "扣篮一次";
		case RewardConditionType.ThreePointers:
			return "投入三分球一次";
		case RewardConditionType.Points:
			return "得分";
		case RewardConditionType.ThrowsOnBasket:
			return "投到篮筐里";
		case RewardConditionType.FreeThrowsTries:
			return "得到一个罚球";
		case RewardConditionType.FreeThrowsCompleted:
			return "罚球得分";
		case RewardConditionType.FoulsPerformed:
			return "执行犯规";
		case RewardConditionType.FoulsReceived:
			return "收到犯规";
		case RewardConditionType.SeasonsWon:
			return "赢得一场赛季比赛";
		case RewardConditionType.TutorialStarted:
			return "玩一场教程模式";
		case RewardConditionType.QuickgameStarted:
			return "玩一场快速游戏";
		case RewardConditionType.LikeFacebook:
			return string.Empty;
		case RewardConditionType.LikeTwitter:
			return string.Empty;
		case RewardConditionType.RateApp:
			return string.Empty;
		}
		return string.Empty;
	}

	/// <summary>
	/// Only the first condition is described. When more than 1 is required it reads as current /
	/// required plus the label, e.g. "3 / 10 " and the label; otherwise it is a one-shot phrase.
	/// For perGame conditions the current value is counted from the game start.
	/// </summary>
	public string GetUnlockTextForRewardItem(RewardItem rewardItem)
	{
		string result = string.Empty;
		foreach(RewardCondition condition in rewardItem.conditions)
		{
			string description = string.Empty;
			if (condition.valueRequired > 1) {
				
				description = GetRewardConditionTypeText(condition.rewardConditionType);
				
				result += string.Empty  + (condition.valueCurrent - condition.valueOnGameStart) + " / " + condition.valueRequired + " " + description;
			} else {
				description = GetRewardConditionTypeTextSingle(condition.rewardConditionType);
				
				result += description;
			}

			break;
		}
		return result;
	}

	/// <summary>
	/// Percentage that can exceed 100 before unlock; only the last condition's value survives the
	/// loop. Example: 10 required, total 13 and baseline 10 give 30.
	/// </summary>
	public float GetUnlockProgressForRewardItem(RewardItem rewardItem)
	{
		if (rewardItem.unlocked)
			return 100;

		float progress=0;

		foreach(RewardCondition condition in rewardItem.conditions)
		{
			progress =  (100.0f / condition.valueRequired) * (condition.valueCurrent - condition.valueOnGameStart);
		}

		return progress;
	}

    public void OnProductPurchased(string productId)
    {
        int productIndex = GameEngineSingleton<GameEngineInAppPurchase>.Instance.GetProductIndex(productId);

        // Product index 0 unlocks every locked item through RewardUnlocked, so the text check,
        // event and save all apply once per item.
        if (productIndex == 0)
        {
            foreach (RewardItem rewardItem in rewardItems)
            {
                if (rewardItem.unlocked) continue;

                RewardUnlocked(rewardItem);
            }
        }
    }
}
