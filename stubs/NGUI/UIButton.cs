// Stand-in for NGUI (Unity UI plug-in): UIButton; a click runs its onClick list with UIButton.current set, and its sprite follows the enabled state.
using System.Collections.Generic;
using UnityEngine;

// A button's object holds the collider that takes its touches, as every button of the game's scenes and prefabs does.
[RequireComponent(typeof(BoxCollider))]
public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public GameObject tweenTarget;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1f);
    public float duration = 0.2f;

    string mNormalSprite;
    bool mIsEnabled = true;
    bool mColorCached;
    Color mDefaultColor;

    public string normalSprite
    {
        get { return mNormalSprite; }
        set { mNormalSprite = value; if (mIsEnabled) SetSprite(value); }
    }

    public bool isEnabled
    {
        get { return enabled && mIsEnabled; }
        set
        {
            if (mIsEnabled == value) return;
            mIsEnabled = value;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            SetSprite(value ? mNormalSprite : disabledSprite);
        }
    }

    void SetSprite(string sp)
    {
        if (string.IsNullOrEmpty(sp)) return;
        UISprite sprite = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>();
        if (sprite != null) sprite.spriteName = sp;
    }

    // The target widget takes the pressed colour at once while pressed (no fade over duration).
    void OnPress(bool isPressed)
    {
        if (!isEnabled) return;
        UIWidget w = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UIWidget>();
        if (w != null)
        {
            if (!mColorCached) { mColorCached = true; mDefaultColor = w.color; }
            w.color = isPressed ? pressed : mDefaultColor;
        }
        SetSprite(isPressed ? pressedSprite : mNormalSprite);
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }
}
