using System.Collections.Generic;

/// <summary>
/// The castles the human has selected for the next attack. Each selected castle shows its
/// selection glow.
/// </summary>
[System.Serializable]
public class CastleSelectionController
{
    /// <summary>
    /// Selected castles in the order they were tapped.
    /// </summary>
    public List<CastleController> SelectedCastles = new List<CastleController>();

    public bool IsSelected(CastleController castle)
    {
        return SelectedCastles.Contains(castle);
    }

    public void Select(CastleController castle)
    {
        if (!SelectedCastles.Contains(castle))
        {
            SelectedCastles.Add(castle);
            castle.CastleView.ShowHudSelection();
        }
    }

    public void Deselect(CastleController castle)
    {
        if (SelectedCastles.Remove(castle))
        {
            castle.CastleView.HideHudSelection();
        }
    }

    public void Clear()
    {
        for (int i = 0; i < SelectedCastles.Count; i++)
        {
            SelectedCastles[i].CastleView.HideHudSelection();
        }
        SelectedCastles.Clear();
    }
}
