// Stand-in for NGUI (Unity UI plug-in): UI2DSprite, a widget showing a Unity Sprite; it holds the sprite.
using UnityEngine;

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D;
}
