/// <summary>
/// Two tutorial states with explicit values 1 and 2, so 0 names no member.
/// </summary>
public enum TutorialState {
	GameModeTut = 1,
	GameplayTut = 2
}
