// Stand-in for NGUI (Unity UI plug-in): NGUITools, helpers on the object hierarchy (add a child from a prefab, find in parents, set layers, find a camera, destroy).
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(this GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; ++i) SetLayer(t.GetChild(i).gameObject, layer);
    }

    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (UICamera uic in UICamera.list)
        {
            Camera cam = uic.GetComponent<Camera>();
            if (cam != null && (cam.cullingMask & mask) != 0) return cam;
        }
        foreach (Camera cam in Object.FindObjectsOfType<Camera>())
            if ((cam.cullingMask & mask) != 0) return cam;
        return null;
    }

    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        if (obj is GameObject go) go.transform.parent = null;
        // Destroy here always uses Object.Destroy, while NGUI's NGUITools.Destroy calls
        // Object.DestroyImmediate when the application is not playing.
        Object.Destroy(obj);
    }
}
