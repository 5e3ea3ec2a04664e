// Stand-in for NGUI (Unity UI plug-in): UISprite, a widget showing one sprite of an atlas; it holds the atlas and the sprite name.
using UnityEngine;

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;

    public Texture mainTexture
    {
        get { return atlas != null && atlas.spriteMaterial != null ? atlas.spriteMaterial.mainTexture : null; }
    }
}
