/*
 * Checks RewardManager's unlock rules on the shipped reward items. Conditions are counted with
 * AccountForReward, and per-game counts restart at StartNewGame. Each unlock raises the static
 * OnRewardItemUnlocked event. The constructor subscribes a stored handler that collects those
 * events, and Dispose removes it so later tests don't feed this list. Engine.Reset followed by a
 * fresh singleton lookup shows what survives in storage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Shipped reward items: GameModePartyMode (3 games played), BallFire (3 three-pointers in one game),
// DunkSpin (10 dunks, or else a season won).
public class RewardManagerTests : EngineTest
{
	RewardManager rewards;
	readonly List<RewardItem> unlockEvents = new List<RewardItem>();
	/// <summary>
	/// Holds the subscribed handler so that Dispose removes exactly this instance from the static
	/// event.
	/// </summary>
	readonly Action<RewardItem> onUnlocked;

	public RewardManagerTests()
	{
		rewards = GameEngineSingleton<RewardManager>.Instance;
		onUnlocked = unlockEvents.Add;
		RewardManager.OnRewardItemUnlocked += onUnlocked;
	}

	public override void Dispose()
	{
		RewardManager.OnRewardItemUnlocked -= onUnlocked;
		base.Dispose();
	}

	/// <summary>
	/// Returns null when no item has the given name.
	/// </summary>
	RewardItem Item(string name) => rewards.rewardItems.Find(i => i.name == name);

	void Count(RewardConditionType type, int times)
	{
		for (int i = 0; i < times; i++)
			rewards.AccountForReward(type);
	}

	/// <summary>
	/// Builds an extra rewardable ball with a single condition. Its name is "Ball" plus the
	/// required count, for example "Ball1".
	/// </summary>
	static RewardItem NewItem(string text, RewardConditionType type, int required)
	{
		BallDefinition item = ScriptableObject.CreateInstance<BallDefinition>();
		item.name = "Ball" + required;
		item.isRewardable = true;
		item.rewardText = text;
		item.conditions = new[] { new RewardCondition { rewardConditionType = type, valueRequired = required } };
		return item;
	}

	[Fact]
	public void PlayingThreeGamesUnlocksPartyModeAndTheUnlockIsKept()
	{
		Assert.Equal(new[] { "GameModePartyMode", "BallFire", "DunkSpin" }, rewards.rewardItems.ConvertAll(i => i.name));
		Count(RewardConditionType.GamesPlayed, 2);
		Assert.False(Item("GameModePartyMode").unlocked);

		rewards.AccountForReward(RewardConditionType.GamesPlayed);

		RewardItem party = Item("GameModePartyMode");
		Assert.True(party.unlocked);
		// justUnlocked and isNewRewardAvailable mark the fresh unlock, and exactly one event was
		// raised for it.
		Assert.True(party.justUnlocked);
		Assert.True(rewards.isNewRewardAvailable);
		Assert.Equal(new[] { party }, unlockEvents);

		// After the reset the unlock and the lifetime count of 3 come back from storage, while
		// BallFire stays locked.
		Engine.Reset();
		rewards = GameEngineSingleton<RewardManager>.Instance;
		Assert.True(Item("GameModePartyMode").unlocked);
		Assert.False(Item("BallFire").unlocked);
		Assert.Equal(3, rewards.RewardCount(RewardConditionType.GamesPlayed));
	}

	[Fact]
	public void PerGameConditionsCountFromTheGameStartAndLifetimeOnesAreAlternatives()
	{
		// These two three-pointers come before StartNewGame and don't count, so the per-game total
		// reaches 3 only with the fifth one overall.
		Count(RewardConditionType.ThreePointers, 2);
		rewards.StartNewGame();
		Count(RewardConditionType.ThreePointers, 2);
		Assert.False(Item("BallFire").unlocked);
		rewards.AccountForReward(RewardConditionType.ThreePointers);
		Assert.True(Item("BallFire").unlocked);
		// Unlocking BallFire does not make it active, unlike DunkSpin.
		Assert.False(Item("BallFire").active);

		// 10 dunks in all: a new game does not restart the count; the unlock activates the dunk
		Count(RewardConditionType.Dunks, 9);
		rewards.StartNewGame();
		Assert.False(Item("DunkSpin").unlocked);
		// Dunks are lifetime counts: 9 before StartNewGame plus this one make 10.
		rewards.AccountForReward(RewardConditionType.Dunks);
		Assert.True(Item("DunkSpin").unlocked);
		Assert.True(Item("DunkSpin").active);
		// Exactly two events were raised, for BallFire and DunkSpin.
		Assert.Equal(2, unlockEvents.Count);
	}

	[Fact]
	public void ProductZeroUnlocksAllButTheItemsKeptLocked()
	{
		// This added item stays locked although its one-game requirement is met, both after
		// counting and after the purchase.
		RewardItem kept = NewItem("旋风", RewardConditionType.GamesPlayed, 1);
		rewards.rewardItems.Add(kept);
		rewards.AccountForReward(RewardConditionType.GamesPlayed);
		Assert.False(kept.unlocked);

		// An unknown product identifier unlocks nothing and raises no event.
		rewards.OnProductPurchased("no.such.product");
		Assert.Empty(unlockEvents);

		// The first configured in-app product unlocks every item except the kept one, raising one
		// event for each of the three shipped items.
		rewards.OnProductPurchased(GameEngine.buildConfiguration.inAppProducts[0].identifier);

		Assert.Equal(3, unlockEvents.Count);
		Assert.All(rewards.rewardItems, i => Assert.Equal(i != kept, i.unlocked));
	}

	[Fact]
	public void UnlockTextsAndProgressDescribeTheConditions()
	{
		rewards.AccountForReward(RewardConditionType.GamesPlayed);
		Count(RewardConditionType.Dunks, 4);

		Assert.Equal("1 / 3 比赛场数", rewards.GetUnlockTextForRewardItem(Item("GameModePartyMode")));
		// The text shows count / required followed by a condition label, and progress is count *
		// 100 / required: 1 * 100 / 3 ≈ 33.333.
		Assert.Equal(100f / 3f, rewards.GetUnlockProgressForRewardItem(Item("GameModePartyMode")), 3);
		Assert.Equal("4 / 10 扣篮", rewards.GetUnlockTextForRewardItem(Item("DunkSpin")));
		// the last alternative (a season won, none yet) gives the progress; meeting it unlocks
		Assert.Equal(0f, rewards.GetUnlockProgressForRewardItem(Item("DunkSpin")));
		// A season-won condition needing one win shows a sentence instead of counts.
		Assert.Equal("赢得一场赛季比赛", rewards.GetUnlockTextForRewardItem(NewItem("x", RewardConditionType.SeasonsWon, 1)));
		// RateApp has no label, so its text is empty.
		Assert.Equal(string.Empty, rewards.GetRewardConditionTypeText(RewardConditionType.RateApp));

		rewards.AccountForReward(RewardConditionType.SeasonsWon);
		// One season won meets the alternative, so progress is 100 despite only 4 dunks.
		Assert.Equal(100f, rewards.GetUnlockProgressForRewardItem(Item("DunkSpin")));

		// a per-game condition counts from the game start, and from the app start before a game
		rewards.StartNewGame();
		Count(RewardConditionType.ThreePointers, 2);
		rewards.StartNewGame();
		Count(RewardConditionType.ThreePointers, 2);
		Assert.Equal("2 / 3 三分球", rewards.GetUnlockTextForRewardItem(Item("BallFire")));
		// Only the two three-pointers since the last StartNewGame count: 2 * 100 / 3 ≈ 66.667.
		Assert.Equal(200f / 3f, rewards.GetUnlockProgressForRewardItem(Item("BallFire")), 3);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		Engine.Reset();
		rewards = GameEngineSingleton<RewardManager>.Instance;
		// After saving and reloading, the per-game count starts again from zero.
		Assert.Equal(0f, rewards.GetUnlockProgressForRewardItem(Item("BallFire")));
	}
}
