/// <summary>
/// Who holds a castle when a match starts: a player (one of the start castles) or nobody.
/// </summary>
public enum CastleStartType
{
    Neutral,
    Player
}
