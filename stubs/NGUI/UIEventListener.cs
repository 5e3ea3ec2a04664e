// Stand-in for NGUI (Unity UI plug-in): UIEventListener, turns the press and click messages on its object into a delegate call.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void BoolDelegate(GameObject go, bool state);

    public delegate void VoidDelegate(GameObject go);

    public BoolDelegate onPress;
    public VoidDelegate onClick;

    // The listener of that object, added when it has none.
    public static UIEventListener Get(GameObject go) => go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null) onPress(gameObject, isPressed);
    }
}
