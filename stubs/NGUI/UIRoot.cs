// Stand-in for NGUI (Unity UI plug-in): UIRoot, the top of a UI hierarchy; it holds the manual (design) resolution.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 1280;
    public int manualHeight = 720;
}
