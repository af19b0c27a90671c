using UnityEngine;

/// <summary>
/// Turns the human's taps in a match into castle selection and attacks, and sets the camera zoom.
/// A tap on a castle reaches CastleTap with the castle's id.
/// </summary>
public class HudInputController : MonoBehaviour
{
    public CastleSelectionController _CastleSelectionController = new CastleSelectionController();

    /// <summary>
    /// Sets the match camera's distance.
    /// </summary>
    public void UpdateZoom(float zoom)
    {
        GameController.Instance.rtsCamera.Distance = zoom;
    }

    /// <summary>
    /// A tap on an own castle selects it, or deselects it when already selected. A tap on another
    /// player's castle while castles are selected attacks it from them; with nothing selected it
    /// does nothing.
    /// </summary>
    public void CastleTap(int CastleId)
    {
        GameController gc = GameController.Instance;
        if (gc.GameState != GameState.Started)
            return;
        CastleController castle = gc.SelectedLevel.GetCastle(CastleId);
        if (castle == null || !castle.IsInitialized)
            return;

        if (castle.Owner == gc.RealPlayer)
        {
            if (_CastleSelectionController.IsSelected(castle))
            {
                _CastleSelectionController.Deselect(castle);
            }
            else
            {
                _CastleSelectionController.Select(castle);
                Singleton<TutorialManager>.Instance.HandleGameEvents(GameEventType.CastleSelected);
            }
        }
        else if (_CastleSelectionController.SelectedCastles.Count > 0 && gc.SelectedLevel.AttackAllowed)
        {
            gc.SelectedLevel.StartAttack(gc.RealPlayer, castle, _CastleSelectionController.SelectedCastles);
            _CastleSelectionController.Clear();
        }
    }
}
