// Stand-in for NGUI (UI library): the tweens UITweener, TweenAlpha, TweenPosition and TweenScale. While enabled a tween
// moves its factor from 0 to 1 (forward) or 1 to 0 (reverse) over its duration, frame by frame, and sets its value;
// at the end it disables itself.
using UnityEngine;

/// <summary>
/// Base of the tweens: plays once, forward or in reverse, over duration seconds.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    float duration = 1f;
    float mFactor;
    bool mForward = true;

    void Update()
    {
        mFactor += (mForward ? 1f : -1f) * Time.deltaTime / duration;
        if (mFactor >= 1f || mFactor <= 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            OnUpdate(mFactor);
            enabled = false;
        }
        else
        {
            OnUpdate(mFactor);
        }
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    void Play(bool forward)
    {
        mForward = forward;
        enabled = true;
    }

    /// <summary>
    /// Puts the tween at the start of its direction (factor 0 forward, 1 in reverse) and sets that value.
    /// </summary>
    public void ResetToBeginning()
    {
        mFactor = mForward ? 0f : 1f;
        OnUpdate(mFactor);
    }

    /// <summary>
    /// Sets the value at the factor (0: from, 1: to).
    /// </summary>
    protected abstract void OnUpdate(float factor);
}

/// <summary>
/// Tweens the alpha of the widget or panel of its object.
/// </summary>
public class TweenAlpha : UITweener
{
    float from = 1f;
    float to = 1f;

    protected override void OnUpdate(float factor)
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect != null)
        {
            rect.alpha = from + (to - from) * factor;
        }
    }
}

/// <summary>
/// Tweens the localPosition of its object.
/// </summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = from + (to - from) * factor;
    }
}

/// <summary>
/// Tweens the localScale of its object.
/// </summary>
public class TweenScale : UITweener
{
    Vector3 from = Vector3.one;
    Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor)
    {
        transform.localScale = from + (to - from) * factor;
    }
}
