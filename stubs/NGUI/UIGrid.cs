// Stand-in for NGUI's UIGrid, written from this project's callers.
using UnityEngine;

/// <summary>Lays its active children out in cells, row by row (maxPerLine cells a row; 0 = one row).</summary>
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine = 0;

    public void Reposition()
    {
        int x = 0, y = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf) continue;
            child.localPosition = new Vector3(cellWidth * x, 0f - cellHeight * y, child.localPosition.z);
            if (maxPerLine > 0 && ++x >= maxPerLine) { x = 0; y++; }
            else if (maxPerLine <= 0) x++;
        }
    }
}
