// Stand-in for Unity's engine (UnityEngine.Collider2D): collides nothing.
namespace UnityEngine
{
    public class Collider2D : Behaviour { }
}
