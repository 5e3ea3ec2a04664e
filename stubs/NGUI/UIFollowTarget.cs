// Stand-in for NGUI (Unity UI plug-in): UIFollowTarget, keeps a UI element over a 3D object; it holds the target and the game camera.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
    public Camera gameCamera;
}
