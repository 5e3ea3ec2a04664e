// Stand-in for NGUI (Unity UI plug-in): UIDragDropContainer, marks where dragged items may be dropped and what they are put under.
using UnityEngine;

public class UIDragDropContainer : MonoBehaviour
{
    public Transform reparentTarget;
}
