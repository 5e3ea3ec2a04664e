// Stand-in for NGUI (Unity UI plug-in): UIWidget, the base of what NGUI draws; it holds colour, alpha, depth, size and pivot, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public int depth;
    int mWidth = 100, mHeight = 100;
    public int width { get { return mWidth; } set { if (mWidth != value) { mWidth = value; OnResize(); } } }
    public int height { get { return mHeight; } set { if (mHeight != value) { mHeight = value; OnResize(); } } }

    protected virtual void OnResize() { }
    public Pivot pivot = Pivot.Center;

    public float alpha { get { return color.a; } set { color.a = Mathf.Clamp01(value); } }

    // Anchors are not kept by the stand-in, so there is nothing to re-resolve.
    public void ResetAnchors() { }

    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
    }

    // 0..1 offset of the pivot inside the rectangle (x from the left, y from the bottom).
    internal static Vector2 PivotOffset(Pivot p)
    {
        int i = (int)p;
        return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
    }

    // Bounds, in the space of 'relativeTo', of the active widgets under 'content' (translation only).
    internal static bool CalculateBounds(Transform relativeTo, Transform content, out Vector2 min, out Vector2 max)
    {
        min = new Vector2(float.MaxValue, float.MaxValue);
        max = new Vector2(float.MinValue, float.MinValue);
        bool any = false;
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
        {
            Vector2 po = PivotOffset(w.pivot);
            Vector3 c = relativeTo.InverseTransformPoint(w.transform.position);
            float x0 = c.x - po.x * w.width, y0 = c.y - po.y * w.height;
            min = Vector2.Min(min, new Vector2(x0, y0));
            max = Vector2.Max(max, new Vector2(x0 + w.width, y0 + w.height));
            any = true;
        }
        if (!any) { min = Vector2.zero; max = Vector2.zero; }
        return any;
    }
}
