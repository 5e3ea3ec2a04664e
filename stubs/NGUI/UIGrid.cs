// Stand-in for NGUI (Unity UI plug-in): UIGrid, lays its active children out in cells (sorted as asked) by setting their local positions.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>
    /// repositionNow is a plain field here, so setting it on a disabled grid does nothing until the
    /// grid is enabled. NGUI's setter also enables the grid.
    /// </summary>
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    public List<Transform> GetChildList()
    {
        return ActiveChildren(transform, sorting);
    }

    internal static List<Transform> ActiveChildren(Transform parent, Sorting sorting)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < parent.childCount; ++i)
        {
            Transform t = parent.GetChild(i);
            if (t.gameObject.activeSelf) list.Add(t);
        }
        // Names compare ordinally here, so "B" sorts before "a". NGUI's SortByName uses the
        // culture-aware string.Compare, which puts "a" first.
        if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        return list;
    }

    public void AddChild(Transform trans)
    {
        if (trans == null) return;
        trans.parent = transform;
        ResetPosition(GetChildList());
    }

    public bool RemoveChild(Transform t)
    {
        List<Transform> list = GetChildList();
        if (!list.Remove(t)) return false;
        ResetPosition(list);
        return true;
    }

    public void Reposition()
    {
        repositionNow = false;
        ResetPosition(GetChildList());
    }

    void ResetPosition(List<Transform> list)
    {
        int x = 0, y = 0, maxX = 0, maxY = 0;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            maxX = Mathf.Max(maxX, x);
            maxY = Mathf.Max(maxY, y);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        if (pivot == UIWidget.Pivot.TopLeft) return;
        Vector2 po = UIWidget.PivotOffset(pivot);
        float fx, fy;
        if (arrangement == Arrangement.Horizontal)
        {
            fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
            fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y);
        }
        else
        {
            fx = Mathf.Lerp(0f, maxY * cellWidth, po.x);
            fy = Mathf.Lerp(-maxX * cellHeight, 0f, po.y);
        }
        foreach (Transform t in list)
        {
            Vector3 p = t.localPosition;
            t.localPosition = new Vector3(p.x - fx, p.y - fy, p.z);
        }
    }
}
