// Stand-in for NGUI (Unity UI plug-in): UIScrollView, moves its content under the clip region of its UIPanel; bounds come from the widgets' sizes.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement = Movement.Horizontal;

    UIPanel mPanel;
    internal UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }
    internal bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
    internal bool canMoveVertically { get { return movement != Movement.Horizontal; } }

    public bool shouldMoveHorizontally
    {
        get { Vector2 b0, b1, v0, v1; GetRects(out b0, out b1, out v0, out v1); return Mathf.RoundToInt((b1.x - b0.x) - (v1.x - v0.x)) > 0; }
    }

    public bool shouldMoveVertically
    {
        get { Vector2 b0, b1, v0, v1; GetRects(out b0, out b1, out v0, out v1); return Mathf.RoundToInt((b1.y - b0.y) - (v1.y - v0.y)) > 0; }
    }

    // Content bounds and visible region, both in this transform's space.
    bool GetRects(out Vector2 bMin, out Vector2 bMax, out Vector2 vMin, out Vector2 vMax)
    {
        bool any = UIWidget.CalculateBounds(transform, transform, out bMin, out bMax);
        Vector2 half = panel.GetViewSize() * 0.5f, c = panel.viewCenter;
        vMin = c - half;
        vMax = c + half;
        return any;
    }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        panel.clipOffset -= new Vector2(relative.x, relative.y);
    }

    // x: 0 shows the left edge, 1 the right; y: 0 shows the top, 1 the bottom.
    public void SetDragAmount(float x, float y, bool updateScrollbars = false)
    {
        Vector2 b0, b1, v0, v1;
        if (!GetRects(out b0, out b1, out v0, out v1)) return;
        float vw = v1.x - v0.x, vh = v1.y - v0.y;
        Vector2 c = panel.viewCenter, target = c;
        if (canMoveHorizontally) target.x = b0.x + vw * 0.5f + x * Mathf.Max(0f, b1.x - b0.x - vw);
        if (canMoveVertically) target.y = b1.y - vh * 0.5f - y * Mathf.Max(0f, b1.y - b0.y - vh);
        MoveRelative(new Vector3(c.x - target.x, c.y - target.y, 0f));
    }

    public void ResetPosition()
    {
        SetDragAmount(0f, 0f);
    }

    public bool RestrictWithinBounds(bool instant)
    {
        Vector2 b0, b1, v0, v1;
        if (!GetRects(out b0, out b1, out v0, out v1)) return false;
        Vector3 offset = Vector3.zero;
        if (canMoveHorizontally) offset.x = Constrain(b0.x, b1.x, v0.x, v1.x);
        if (canMoveVertically) offset.y = -Constrain(-b1.y, -b0.y, -v1.y, -v0.y);
        if (Mathf.Abs(offset.x) < 0.01f && Mathf.Abs(offset.y) < 0.01f) return false;
        MoveRelative(offset);
        return true;
    }

    // Move of the content that keeps the view inside it (or it inside the view when smaller), on one axis.
    static float Constrain(float bMin, float bMax, float vMin, float vMax)
    {
        if (bMax - bMin > vMax - vMin)
        {
            if (bMin > vMin) return vMin - bMin;
            if (bMax < vMax) return vMax - bMax;
        }
        else
        {
            if (bMin < vMin) return vMin - bMin;
            if (bMax > vMax) return vMax - bMax;
        }
        return 0f;
    }

    // Nothing keeps momentum here: a press has nothing to stop, a release snaps back inside the bounds.
    public void Press(bool pressed)
    {
        if (!pressed) RestrictWithinBounds(false);
    }

    // One unit of scroll moves the view by a quarter of its size along the scroll axis.
    public void Scroll(float delta)
    {
        if (!enabled) return;
        Vector2 size = panel.GetViewSize() * 0.25f * delta;
        if (movement == Movement.Horizontal) MoveRelative(new Vector3(-size.x, 0f, 0f));
        else if (movement == Movement.Vertical) MoveRelative(new Vector3(0f, -size.y, 0f));
        else return;
        RestrictWithinBounds(true);
    }
}
