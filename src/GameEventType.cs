/// <summary>
/// Match events that drive the tutorial steps of <see cref="TutorialManager"/>.
/// </summary>
public enum GameEventType
{
    GameStarted,
    GameEnded,
    CastleSelected,
    CastleCaptured,
    AttackStarted
}
