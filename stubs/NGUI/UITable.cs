// Stand-in for NGUI (Unity UI plug-in): UITable, lays its active children out in rows and columns sized by each child's widgets.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public enum Direction { Down, Up }

    public int columns;
    public Direction direction = Direction.Down;
    public UIGrid.Sorting sorting = UIGrid.Sorting.None;
    public Vector2 padding = Vector2.zero;
    /// <summary>
    /// repositionNow is a plain field here, as in UIGrid. Unlike NGUI's setter, setting it does not
    /// enable a disabled table.
    /// </summary>
    public bool repositionNow;

    void Start() { Reposition(); }

    void LateUpdate()
    {
        if (repositionNow) Reposition();
    }

    public void Reposition()
    {
        repositionNow = false;
        List<Transform> list = UIGrid.ActiveChildren(transform, sorting);
        int n = list.Count, cols = columns > 0 ? columns : Mathf.Max(1, n), rows = (n + cols - 1) / cols;
        Vector2[] mins = new Vector2[n], maxs = new Vector2[n];
        float[] colW = new float[cols], rowH = new float[rows];
        for (int i = 0; i < n; ++i)
        {
            UIWidget.CalculateBounds(list[i], list[i], out mins[i], out maxs[i]);
            colW[i % cols] = Mathf.Max(colW[i % cols], maxs[i].x - mins[i].x);
            rowH[i / cols] = Mathf.Max(rowH[i / cols], maxs[i].y - mins[i].y);
        }
        float y = 0f;
        for (int r = 0; r < rows; ++r)
        {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < n; ++c)
            {
                int i = r * cols + c;
                Transform t = list[i];
                float py = direction == Direction.Down ? -(y + padding.y) - maxs[i].y : y + padding.y - mins[i].y;
                t.localPosition = new Vector3(x + padding.x - mins[i].x, py, t.localPosition.z);
                x += colW[c] + padding.x * 2f;
            }
            y += rowH[r] + padding.y * 2f;
        }
    }
}
