// Stand-in for NGUI (Unity UI plug-in): UICamera, the event source of NGUI; no input is read, the hovered object is whatever was set.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static GameObject hoveredObject;

    internal static readonly List<UICamera> list = new List<UICamera>();

    void OnEnable() { list.Add(this); }

    void OnDisable() { list.Remove(this); }
}
