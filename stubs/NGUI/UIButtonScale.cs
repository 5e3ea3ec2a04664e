// Stand-in for NGUI (Unity UI plug-in): UIButtonScale, scales its target while pressed.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);

    Vector3 mScale;
    bool mStarted;

    void OnPress(bool isPressed)
    {
        if (!enabled) return;
        Transform t = tweenTarget != null ? tweenTarget : transform;
        if (!mStarted) { mStarted = true; mScale = t.localScale; }
        t.localScale = isPressed ? new Vector3(mScale.x * pressed.x, mScale.y * pressed.y, mScale.z * pressed.z) : mScale;
    }
}
