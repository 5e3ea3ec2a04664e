// Stand-in for NGUI (Unity UI plug-in): UICenterOnChild, moves the parent scroll view so that a child sits in the middle of the view (at once, no spring).
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    public void CenterOn(Transform target)
    {
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (sv == null || target == null) return;
        Vector3 p = sv.transform.InverseTransformPoint(target.position);
        Vector2 c = sv.panel.viewCenter;
        Vector3 offset = new Vector3(sv.canMoveHorizontally ? p.x - c.x : 0f, sv.canMoveVertically ? p.y - c.y : 0f, 0f);
        sv.MoveRelative(-offset);
        if (onCenter != null) onCenter(target.gameObject);
    }
}
