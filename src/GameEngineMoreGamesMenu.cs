public class GameEngineMoreGamesMenu : Menu {
}
