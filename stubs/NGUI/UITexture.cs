// Stand-in for NGUI (Unity UI plug-in): UITexture, a widget showing a whole texture; it holds the texture and its UV rectangle.
using UnityEngine;

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mainTexture != null)
        {
            width = Mathf.RoundToInt(mainTexture.width * uvRect.width);
            height = Mathf.RoundToInt(mainTexture.height * uvRect.height);
        }
    }
}
