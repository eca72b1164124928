/// <summary>
/// Names top-level UI states from Loading 0 to Menu 4, with Total 5; Playing is an alias equal to
/// InGame, 3.
/// </summary>
public enum ActualUIState
{
    None = -1,
    Loading,
    Intro,
    HomeScreen,
    InGame,
    Menu,

    Total,
    Playing = InGame
}
