// Stand-in for NGUI (Unity UI plug-in): UIViewport, fits a camera's view rectangle to two UI corners; it holds its source camera.
using UnityEngine;

public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
}
