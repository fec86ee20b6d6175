// Stand-in for NGUI (UI library): the controls UIWidgetContainer, UIButtonColor, UIButton, UIToggle, UIToggledObjects,
// UIProgressBar, UISlider, UIScrollBar and UIInput. They hold their values; a click (UICamera.Click) toggles a UIToggle.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the controls that work on widgets.
/// </summary>
public class UIWidgetContainer : MonoBehaviour
{
}

/// <summary>
/// A button that tints its widget; defaultColor is its color when neither hovered nor pressed.
/// </summary>
public class UIButtonColor : UIWidgetContainer
{
    public Color defaultColor { get; set; } = Color.white;
}

/// <summary>
/// A button; normalSprite is the sprite it shows when not pressed, set on the UISprite of its object.
/// </summary>
public class UIButton : UIButtonColor
{
    string mNormalSprite;

    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            GetComponent<UISprite>().spriteName = value;
        }
    }
}

/// <summary>
/// A check box: a click flips its value. Toggles of the same non-zero group are exclusive (tabs): setting one on sets the
/// others of that group off, and a click does not set it off. Before it starts, value is startsActive, the state that it
/// takes (and tells) when it starts.
/// </summary>
public class UIToggle : UIWidgetContainer
{
    public int group;
    public bool startsActive;
    bool mValue;
    bool mStarted;

    /// <summary>
    /// Told of each change of value (UIToggledObjects listens here).
    /// </summary>
    internal event Action<bool> changed;

    public bool value
    {
        get { return mStarted ? mValue : startsActive; }
        set
        {
            if (!mStarted)
            {
                startsActive = value;
            }
            else if (group == 0 || value)
            {
                Set(value);
            }
        }
    }

    void Start()
    {
        mValue = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    void Set(bool state)
    {
        if (state != mValue)
        {
            if (group != 0 && state)
            {
                foreach (UIToggle other in FindObjectsOfType<UIToggle>())
                {
                    if (other != this && other.group == group)
                    {
                        other.Set(false);
                    }
                }
            }
            mValue = state;
            if (changed != null)
            {
                changed(state);
            }
        }
    }

    void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }
}

/// <summary>
/// Shows the objects of activate while the UIToggle of its object is on, and hides them when it goes off.
/// </summary>
public class UIToggledObjects : MonoBehaviour
{
    public List<GameObject> activate = new List<GameObject>();

    void Awake()
    {
        GetComponent<UIToggle>().changed += Toggle;
    }

    void Toggle(bool state)
    {
        if (activate == null)
        {
            return;
        }
        foreach (GameObject go in activate)
        {
            if (go != null)
            {
                go.SetActive(state);
            }
        }
    }
}

/// <summary>
/// A progress bar: its value runs from 0 to 1.
/// </summary>
public class UIProgressBar : UIWidgetContainer
{
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}

/// <summary>
/// A slider: a progress bar that the player can drag.
/// </summary>
public class UISlider : UIProgressBar
{
}

/// <summary>
/// The scroll bar of a scroll view.
/// </summary>
public class UIScrollBar : UISlider
{
}

/// <summary>
/// A text input field: value is its text (typed with UICamera.Type).
/// </summary>
public class UIInput : MonoBehaviour
{
    string mValue = "";

    public string value
    {
        get { return mValue; }
        set { mValue = value ?? ""; }
    }
}
