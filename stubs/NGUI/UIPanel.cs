// Stand-in for NGUI (Unity UI plug-in): UIPanel, the clipping and sorting root of widgets; it holds depth, sorting, alpha and its clip region (moved by clipOffset).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public int depth;
    public int sortingOrder;
    public int startingRenderQueue = 3000;
    // Clip region in the panel's local space, before clipOffset; an empty one means the whole screen.
    public Rect baseClipRegion;
    public Vector2 clipOffset;

    float mAlpha = 1f;
    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    public Vector2 GetViewSize()
    {
        if (baseClipRegion.width > 0f && baseClipRegion.height > 0f) return new Vector2(baseClipRegion.width, baseClipRegion.height);
        return new Vector2(Screen.width, Screen.height);
    }

    // Centre of the visible region in the panel's local space.
    internal Vector2 viewCenter
    {
        get
        {
            Vector2 c = baseClipRegion.width > 0f && baseClipRegion.height > 0f
                ? new Vector2(baseClipRegion.x + baseClipRegion.width * 0.5f, baseClipRegion.y + baseClipRegion.height * 0.5f)
                : Vector2.zero;
            return c + clipOffset;
        }
    }
}
