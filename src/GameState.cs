/// <summary>
/// State of the match: Idle on the map and after a match ends, Started while it runs, Paused
/// while the pause menu is open.
/// </summary>
public enum GameState
{
    Idle,
    Started,
    Paused
}
