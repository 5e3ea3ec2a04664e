// Stand-in for NGUI (Unity UI plug-in): UIBasicSprite, the base of the sprite widgets; it holds flip and fill amount.
using UnityEngine;

public class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    public Flip flip = Flip.Nothing;

    float mFillAmount = 1f;
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}
