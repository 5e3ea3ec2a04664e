// Stand-in for NGUI (Unity UI plug-in): UIAtlas, a sprite sheet kept on a prefab; it holds its material.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
}
