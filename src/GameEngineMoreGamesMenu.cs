// The maker's cross-promotion page of its other games is not rebuilt: here an empty page with a close button.
public class GameEngineMoreGamesMenu : Menu {
}
