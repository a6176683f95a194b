/// <summary>
/// Reward condition kinds, numbered from 0 (GamesPlayed) to 15 (RateApp) in declaration order.
/// </summary>
public enum RewardConditionType {
	GamesPlayed,
	GamesWon,
	Dunks,
	ThreePointers,
	Points,
	ThrowsOnBasket,
	FreeThrowsTries,
	FreeThrowsCompleted,
	FoulsPerformed,
	FoulsReceived,
	SeasonsWon,
	TutorialStarted,
	QuickgameStarted,
	LikeFacebook,
	LikeTwitter,
	RateApp
}
