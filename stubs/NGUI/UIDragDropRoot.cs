// Stand-in for NGUI (Unity UI plug-in): UIDragDropRoot, the object that dragged items are put under while enabled.
using UnityEngine;

public class UIDragDropRoot : MonoBehaviour
{
    public static Transform root;

    void OnEnable() { root = transform; }

    void OnDisable()
    {
        if (root == transform) root = null;
    }
}
