// Stand-in for NGUI (Unity UI plug-in): UIDragScrollView, passes presses on an item to the scroll view it belongs to.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void Start()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
    }

    void OnPress(bool pressed)
    {
        if (scrollView != null && enabled) scrollView.Press(pressed);
    }
}
