// Stand-in for the Echo FX shader-effects asset (global EchoFXEvent): a timed effect on an
// EchoGameObject that waits its delay, calls its start callback, moves the dissolve mix over its
// time on the frame loop, then calls its done callback.
using System;
using System.Collections;
using UnityEngine;

public class EchoFXEvent
{
    static int poolSize;
    static bool poolCanGrow;

    EchoGameObject target;
    float fromMix;
    float toMix;
    float time;
    Action eventStart;
    Action<bool> eventDone;

    public static void PoolAlloc(int count, bool canGrow)
    {
        poolSize = count;
        poolCanGrow = canGrow;
    }

    public static EchoFXEvent Dissolve_echoShader(EchoGameObject target, float fromMix, float toMix, float time)
        => new EchoFXEvent { target = target, fromMix = fromMix, toMix = toMix, time = time };

    public void StartDelay(float delay, Action<bool> done)
    {
        if (done != null)
            eventDone = done;
        target.StartCoroutine(run(delay));
    }

    public void SetEventStart(Action start) { eventStart = start; }

    public void SetEventDone(Action<bool> done) { eventDone = done; }

    IEnumerator run(float delay)
    {
        if (delay > 0f)
            yield return new WaitForSeconds(delay);
        if (eventStart != null)
            eventStart();
        for (float t = 0f; t < time; t += Time.deltaTime)
        {
            target.dissolveMix = Mathf.Lerp(fromMix, toMix, t / time);
            yield return null;
        }
        target.dissolveMix = toMix;
        if (eventDone != null)
            eventDone(false);
    }
}
