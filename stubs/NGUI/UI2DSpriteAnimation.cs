// Stand-in for NGUI (Unity UI plug-in): UI2DSpriteAnimation, steps the UI2DSprite on its object through its frames at the frame rate.
using UnityEngine;

public class UI2DSpriteAnimation : MonoBehaviour
{
    public int framerate = 20;
    public bool ignoreTimeScale = true;
    public bool loop = true;
    public Sprite[] frames;

    int mIndex;
    float mUpdate;

    public bool isPlaying { get { return enabled; } }

    void Start() { Play(); }

    void Update()
    {
        if (frames == null || frames.Length == 0) { enabled = false; return; }
        if (framerate == 0) return;
        float time = ignoreTimeScale ? RealTime.time : Time.time;
        if (time < mUpdate) return;
        mUpdate = time + 1f / Mathf.Abs(framerate);
        int next = framerate > 0 ? mIndex + 1 : mIndex - 1;
        if (!loop && (next < 0 || next >= frames.Length)) { enabled = false; return; }
        mIndex = (next % frames.Length + frames.Length) % frames.Length;
        UpdateSprite();
    }

    public void Play()
    {
        if (frames == null || frames.Length == 0) return;
        if (!enabled && !loop)
        {
            int next = framerate > 0 ? mIndex + 1 : mIndex - 1;
            if (next < 0 || next >= frames.Length) mIndex = framerate < 0 ? frames.Length - 1 : 0;
        }
        enabled = true;
        UpdateSprite();
    }

    public void Pause() { enabled = false; }

    public void ResetToBeginning()
    {
        mIndex = framerate < 0 && frames != null ? frames.Length - 1 : 0;
        UpdateSprite();
    }

    void UpdateSprite()
    {
        // Only a UI2DSprite is driven here. NGUI's version also drives a SpriteRenderer, and it
        // disables itself when it finds neither.
        UI2DSprite sprite = GetComponent<UI2DSprite>();
        if (sprite != null && frames != null && mIndex < frames.Length) sprite.sprite2D = frames[mIndex];
    }
}
