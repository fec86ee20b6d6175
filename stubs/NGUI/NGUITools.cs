// Stand-in for NGUI (UI library): NGUITools, helpers to make and clear children of UI objects.
using UnityEngine;

/// <summary>
/// Makes and destroys children of UI objects.
/// </summary>
public static class NGUITools
{
    /// <summary>
    /// A new empty object under the parent.
    /// </summary>
    public static GameObject AddChild(GameObject parent)
    {
        return Place(new GameObject(), parent);
    }

    /// <summary>
    /// A copy of the prefab (named "X(Clone)") under the parent.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        return Place(Object.Instantiate(prefab), parent);
    }

    /// <summary>
    /// Puts the child under the parent at its origin, unrotated, at scale 1, on the parent's layer.
    /// </summary>
    static GameObject Place(GameObject go, GameObject parent)
    {
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>
    /// Destroys all children; they leave the parent at once (the destroy itself happens at the end of the frame).
    /// </summary>
    public static void DestroyChildren(Transform t)
    {
        while (t.childCount > 0)
        {
            GameObject child = t.GetChild(0).gameObject;
            child.SetActive(false);
            child.transform.parent = null;
            Object.Destroy(child);
        }
    }
}
