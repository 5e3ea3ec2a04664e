// Stand-in for NGUI (Unity UI plug-in): UILabel, a text widget; it holds its text, font, gradient and overflow mode, and sizes itself from an estimate of the printed text.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    public Font trueTypeFont;
    public int fontSize = 16;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

    string mText = "";
    Overflow mOverflow = Overflow.ShrinkContent;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; Fit(); }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set { mOverflow = value; Fit(); }
    }

    // Size of the text as it would print: no font is rasterised, each character counts half the
    // font size wide, and lines wrap at the widget width unless the label resizes freely.
    public Vector2 printedSize
    {
        get
        {
            float cw = fontSize * 0.5f, w = 0f;
            int rows = 0;
            foreach (string line in mText.Split('\n'))
            {
                float lw = line.Length * cw;
                if (mOverflow != Overflow.ResizeFreely && width > 0 && lw > width)
                {
                    rows += Mathf.CeilToInt(lw / width);
                    w = width;
                }
                else
                {
                    rows++;
                    w = Mathf.Max(w, lw);
                }
            }
            return new Vector2(w, rows * fontSize);
        }
    }

    protected override void OnResize() { Fit(); }

    void Fit()
    {
        if (mOverflow == Overflow.ShrinkContent || mOverflow == Overflow.ClampContent) return;
        Vector2 size = printedSize;
        if (mOverflow == Overflow.ResizeFreely) width = Mathf.CeilToInt(size.x);
        height = Mathf.CeilToInt(size.y);
    }
}
