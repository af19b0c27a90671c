// Stand-in for NGUI's NGUITools, written from this project's callers.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Instantiates the prefab as a child of parent (local position zero, scale one, parent's layer).</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        go.name = prefab.name;
        if (parent != null)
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

    /// <summary>Destroys the object; a GameObject leaves its parent at once, so grids stop counting it.</summary>
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.SetParent(null, false);
        Object.Destroy(obj);
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    /// <summary>The first active camera that draws the layer, or null.</summary>
    public static Camera FindCameraForLayer(int layer)
    {
        foreach (Camera cam in Object.FindObjectsOfType<Camera>())
            if ((cam.cullingMask & 1 << layer) != 0) return cam;
        return null;
    }
}
