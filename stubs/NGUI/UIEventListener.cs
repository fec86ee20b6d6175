// Stand-in for NGUI (UI library): UIEventListener (delegates called on NGUI's events of an object) and UICamera, the
// part of NGUI that turns touches into events. Here there is no screen: the player (or a test) names the object that is
// clicked, pressed or typed into, and UICamera sends the events to its scripts as NGUI does.
using System.Reflection;
using UnityEngine;

/// <summary>
/// Calls its delegates when its object is clicked or pressed.
/// </summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;

    void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null)
        {
            onPress(gameObject, isPressed);
        }
    }

    /// <summary>
    /// The listener of the object, added if it has none.
    /// </summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }
}

/// <summary>
/// Touch input of NGUI, driven by the player: each event is sent, as a message, to every script of the touched object
/// (UIEventListener, UIToggle, the game's own scripts with OnPress/OnClick), if the object is active.
/// </summary>
public static class UICamera
{
    /// <summary>
    /// A tap: press, release, click.
    /// </summary>
    public static void Click(GameObject go)
    {
        Press(go, true);
        Press(go, false);
    }

    /// <summary>
    /// Touch down (true) or up (false) on the object; OnPress(pressed), and on release OnClick, as a release over the
    /// pressed object is a click in NGUI. A long press is Press(go, true), frames, Press(go, false).
    /// </summary>
    public static void Press(GameObject go, bool pressed)
    {
        go = Hit(go);
        Notify(go, "OnPress", pressed);
        if (!pressed)
        {
            Notify(go, "OnClick", null);
        }
    }

    /// <summary>
    /// The object that a touch on the object lands on: NGUI draws children over their parent, so an active child with an
    /// enabled collider (a mask over a button) takes the touch, the last drawn and deepest one; else the object itself.
    /// Siblings drawn after the object are over it too: an active one with an enabled collider (a mask over its row, or
    /// over this object alone) takes it.
    /// </summary>
    static GameObject Hit(GameObject go)
    {
        Transform parent = go.transform.parent;
        for (int i = parent == null ? -1 : parent.childCount - 1; i > go.transform.GetSiblingIndex(); i--)
        {
            GameObject sibling = parent.GetChild(i).gameObject;
            if (sibling.activeSelf && System.Array.Exists(sibling.GetComponents<Collider>(), c => c.enabled && (c.over == null || c.over == go)))
            {
                return sibling;
            }
        }
        return Under(go);
    }

    static GameObject Under(GameObject go)
    {
        for (int i = go.transform.childCount - 1; i >= 0; i--)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            if (child.activeSelf)
            {
                GameObject hit = Under(child);
                if (hit != child || System.Array.Exists(child.GetComponents<Collider>(), c => c.enabled && c.over == null))
                {
                    return hit;
                }
            }
        }
        return go;
    }

    /// <summary>
    /// Types the text into the UIInput of the object (its value becomes the text).
    /// </summary>
    public static void Type(GameObject go, string text)
    {
        go.GetComponent<UIInput>().value = text;
    }

    /// <summary>
    /// Sends a message as GameObject.SendMessage does: to each script of the active object that has a method of that
    /// name, with the value where the method takes one, without where it takes none (a null value: only the latter).
    /// </summary>
    internal static void Notify(GameObject go, string method, object value)
    {
        if (go == null || !go.activeInHierarchy)
        {
            return;
        }
        foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
        {
            if (script == null)
            {
                continue;
            }
            MethodInfo m = FindMethod(script.GetType(), method, value);
            if (m == null)
            {
                continue;
            }
            try
            {
                m.Invoke(script, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    static MethodInfo FindMethod(System.Type type, string name, object value)
    {
        MethodInfo none = null;
        for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name != name || m.IsGenericMethodDefinition)
                {
                    continue;
                }
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value))
                {
                    return m;
                }
                if (ps.Length == 0 && none == null)
                {
                    none = m;
                }
            }
        }
        return none;
    }
}
