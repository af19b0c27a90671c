/// <summary>
/// Kind of a player. Ai comes first, so a new PlayerController (the neutral player) is never
/// taken for the human.
/// </summary>
public enum PlayerType
{
    Ai,
    Player
}
