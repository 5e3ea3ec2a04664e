// Stand-in for the Echo FX shader-effects asset (global EchoGameObject): an object whose echo
// material effects (a dissolve mix, a swapped material) are kept as state; nothing is drawn.
using UnityEngine;

public class EchoGameObject : MonoBehaviour
{
    internal float dissolveMix;
    internal bool materialSwapped;

    public void SwapMaterial()
    {
        materialSwapped = !materialSwapped;
    }
}
