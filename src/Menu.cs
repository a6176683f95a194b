/// <summary>
/// A subclass of GameEngineMenu that adds nothing, so all of its behaviour comes from the base
/// class.
/// </summary>
public class Menu : GameEngineMenu {
}
