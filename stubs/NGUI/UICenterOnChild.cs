// Stand-in for NGUI (Unity UI plug-in): UICenterOnChild, moves the parent scroll view so that a child sits in the middle of the view (at once, no spring); on start, the child nearest the middle.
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

    // As NGUI's Start (Recenter): once started, it centres on its child nearest the middle of the scroll view's view.
    void Start()
    {
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (sv == null) return;
        Transform closest = null;
        float nearest = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            float distance = ((Vector2)sv.transform.InverseTransformPoint(child.position) - sv.panel.viewCenter).sqrMagnitude;
            if (child.gameObject.activeInHierarchy && distance < nearest)
                (closest, nearest) = (child, distance);
        }
        if (closest != null) CenterOn(closest);
    }
}
