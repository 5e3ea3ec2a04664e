// Stand-in for NGUI (Unity UI plug-in): TweenTransform, moves (and turns) its object from one transform's place to another's.
using UnityEngine;

public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;
    public bool includeRotation;

    bool mCached;
    Vector3 mPos;
    Quaternion mRot;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (to == null) return;
        if (!mCached)
        {
            // Without a start transform the tween starts where the object stood.
            mCached = true;
            mPos = transform.position;
            mRot = transform.rotation;
        }
        Vector3 p0 = from != null ? from.position : mPos;
        Quaternion r0 = from != null ? from.rotation : mRot;
        transform.position = p0 * (1f - factor) + to.position * factor;
        if (includeRotation) transform.rotation = Quaternion.Slerp(r0, to.rotation, factor);
    }

    public static TweenTransform Begin(GameObject go, float duration, Transform from, Transform to)
    {
        TweenTransform comp = Begin<TweenTransform>(go, duration);
        comp.from = from;
        comp.to = to;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
