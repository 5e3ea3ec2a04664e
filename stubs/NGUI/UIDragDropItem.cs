// Stand-in for NGUI (Unity UI plug-in): UIDragDropItem; on the drag messages (OnDragStart, OnDrag, OnDragEnd) it lifts itself (or a clone) under UIDragDropRoot, follows the drag and is dropped on UICamera.hoveredObject.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    public enum Restriction { None, Horizontal, Vertical, PressAndHold }

    /// <summary>
    /// restriction is stored but never read here. In NGUI it decides whether a drag starts at all,
    /// judged by the drag's direction or by a press held long enough.
    /// </summary>
    public Restriction restriction = Restriction.None;
    public bool cloneOnDrag;
    public bool interactable = true;

    protected Transform mTrans;
    protected Transform mParent;
    protected Collider mCollider;
    protected Collider2D mCollider2D;
    protected UIButton mButton;
    protected UIGrid mGrid;
    protected UITable mTable;
    protected bool mDragging;

    UIDragDropItem mDragged;

    protected virtual void Awake()
    {
        mTrans = transform;
        mCollider = GetComponent<Collider>();
        mCollider2D = GetComponent<Collider2D>();
        mButton = GetComponent<UIButton>();
    }

    protected virtual void OnDragStart()
    {
        if (!interactable || !enabled || mDragged != null) return;
        if (!cloneOnDrag)
        {
            mDragging = true;
            mDragged = this;
            OnDragDropStart();
            return;
        }
        GameObject clone = NGUITools.AddChild(mTrans.parent.gameObject, gameObject);
        clone.transform.localPosition = mTrans.localPosition;
        clone.transform.localRotation = mTrans.localRotation;
        clone.transform.localScale = mTrans.localScale;
        UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
        if (item == null) return;
        item.interactable = true;
        item.mDragging = true;
        mDragged = item;
        item.OnClone(gameObject);
        item.OnDragDropStart();
    }

    protected virtual void OnDrag(Vector2 delta)
    {
        if (interactable && mDragged != null && mDragged.mDragging) mDragged.OnDragDropMove(delta);
    }

    protected virtual void OnDragEnd()
    {
        UIDragDropItem item = mDragged;
        mDragged = null;
        if (item == null || !item.mDragging) return;
        item.mDragging = false;
        item.OnDragDropRelease(UICamera.hoveredObject);
    }

    // Called on a fresh clone with the item it was cloned from.
    protected virtual void OnClone(GameObject original) { }

    protected virtual void OnDragDropStart()
    {
        if (mButton != null) mButton.isEnabled = false;
        else if (mCollider != null) mCollider.enabled = false;
        else if (mCollider2D != null) mCollider2D.enabled = false;
        mParent = mTrans.parent;
        FindLayout();
        if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;
        Vector3 pos = mTrans.localPosition;
        mTrans.localPosition = new Vector3(pos.x, pos.y, 0f);
        Relayout();
    }

    protected virtual void OnDragDropMove(Vector2 delta)
    {
        mTrans.localPosition += new Vector3(delta.x, delta.y, 0f);
    }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
        if (cloneOnDrag)
        {
            NGUITools.Destroy(gameObject);
            return;
        }
        if (mButton != null) mButton.isEnabled = true;
        else if (mCollider != null) mCollider.enabled = true;
        else if (mCollider2D != null) mCollider2D.enabled = true;
        UIDragDropContainer container = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
        if (container != null)
        {
            mTrans.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
            Vector3 pos = mTrans.localPosition;
            mTrans.localPosition = new Vector3(pos.x, pos.y, 0f);
        }
        else mTrans.parent = mParent;
        mParent = mTrans.parent;
        FindLayout();
        Relayout();
    }

    void FindLayout()
    {
        mGrid = mParent != null ? NGUITools.FindInParents<UIGrid>(mParent.gameObject) : null;
        mTable = mParent != null ? NGUITools.FindInParents<UITable>(mParent.gameObject) : null;
    }

    void Relayout()
    {
        if (mTable != null) mTable.repositionNow = true;
        if (mGrid != null) mGrid.repositionNow = true;
    }
}
