// Stand-in for NGUI (Unity UI plug-in): UIWrapContent, recycles a few children along a scroll view, moving those that leave the view to the other end and reporting their new index.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public int minIndex;
    public int maxIndex;
    public OnInitializeItem onInitializeItem;

    readonly List<Transform> mChildren = new List<Transform>();
    UIPanel mPanel;
    UIScrollView mScroll;
    bool mHorizontal;
    bool mFirstTime = true;
    Vector2 mLastOffset;

    void Start()
    {
        SortBasedOnScrollMovement();
        WrapContent();
        mFirstTime = false;
    }

    // The panel's clip offset moving stands for NGUI's clip-move callback.
    void LateUpdate()
    {
        // There is no culling here, so every child stays active. NGUI's cullContent option hides
        // the children that fall outside the panel.
        if (mPanel != null && mPanel.clipOffset != mLastOffset) WrapContent();
    }

    bool CacheScrollView()
    {
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
        if (mScroll == null) return false;
        mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
        return true;
    }

    public void SortBasedOnScrollMovement()
    {
        if (!CacheScrollView()) return;
        mChildren.Clear();
        mChildren.AddRange(UIGrid.ActiveChildren(transform, mHorizontal ? UIGrid.Sorting.Horizontal : UIGrid.Sorting.Vertical));
        for (int i = 0; i < mChildren.Count; ++i)
        {
            Transform t = mChildren[i];
            t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
            UpdateItem(t, i);
        }
    }

    public void WrapContent()
    {
        if (mPanel == null && !CacheScrollView()) return;
        mLastOffset = mPanel.clipOffset;
        Vector2 vc = mPanel.viewCenter;
        Vector3 center = transform.InverseTransformPoint(mPanel.transform.TransformPoint(new Vector3(vc.x, vc.y, 0f)));
        float extents = itemSize * mChildren.Count * 0.5f, ext2 = extents * 2f;
        for (int i = 0; i < mChildren.Count; ++i)
        {
            Transform t = mChildren[i];
            Vector3 pos = t.localPosition;
            float distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
            float shift = distance < -extents ? ext2 : distance > extents ? -ext2 : 0f;
            if (shift == 0f)
            {
                if (mFirstTime) UpdateItem(t, i);
                continue;
            }
            if (mHorizontal) pos.x += shift; else pos.y += shift;
            int realIndex = Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize);
            // Items that would leave the index range stay where they are. NGUI's version also sets
            // the scroll view's restrictWithinPanel when any item is out of range.
            if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
            {
                t.localPosition = pos;
                UpdateItem(t, i);
            }
        }
    }

    void UpdateItem(Transform item, int index)
    {
        if (onInitializeItem == null) return;
        int realIndex = Mathf.RoundToInt((mHorizontal ? item.localPosition.x : item.localPosition.y) / itemSize);
        onInitializeItem(item.gameObject, index, realIndex);
    }
}
