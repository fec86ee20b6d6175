// Stand-in for NGUI (UI library): UIGrid (lays out its children in cells), UIScrollView, SpringPanel (moves a scroll
// view to a place over frames) and UICenterOnChild. There is no clipping or dragging: scroll views only move.
using System;
using UnityEngine;

/// <summary>
/// Lays out its active children in cells of cellWidth x cellHeight, left to right, maxPerLine to a row (0: one row),
/// rows going down.
/// </summary>
public class UIGrid : UIWidgetContainer
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;

    bool mReposition;

    /// <summary>
    /// Asks for a Reposition on the next Update.
    /// </summary>
    public bool repositionNow
    {
        set { mReposition = value; }
    }

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (mReposition)
        {
            mReposition = false;
            Reposition();
        }
    }

    /// <summary>
    /// Makes the transform a child of the grid and lays the children out again.
    /// </summary>
    public void AddChild(Transform trans)
    {
        if (trans != null)
        {
            trans.parent = transform;
            Reposition();
        }
    }

    public void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            int x = maxPerLine > 0 ? i % maxPerLine : i;
            int y = maxPerLine > 0 ? i / maxPerLine : 0;
            child.localPosition = new Vector3(x * cellWidth, -y * cellHeight, child.localPosition.z);
            i++;
        }
    }
}

/// <summary>
/// A scrolled list. It scrolls horizontally (NGUI's default movement); moving it moves its object.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    public bool restrictWithinPanel = true;

    /// <summary>
    /// Called when a SpringPanel has brought the view to its place.
    /// </summary>
    public OnDragNotification onStoppedMoving;

    Vector3 mStartPosition;

    void Awake()
    {
        mStartPosition = transform.localPosition;
    }

    public virtual bool canMoveHorizontally
    {
        get { return true; }
    }

    public virtual bool canMoveVertically
    {
        get { return false; }
    }

    public virtual void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
    }

    /// <summary>
    /// Back to the start of the list: the place where the view began.
    /// </summary>
    public void ResetPosition()
    {
        transform.localPosition = mStartPosition;
    }
}

/// <summary>
/// Moves its object's localPosition towards a target, faster the greater the strength, then tells the scroll view.
/// </summary>
public class SpringPanel : MonoBehaviour
{
    Vector3 mTarget;
    float mStrength = 10f;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null)
        {
            sp = go.AddComponent<SpringPanel>();
        }
        sp.mTarget = pos;
        sp.mStrength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        float step = 1f - (float)Math.Exp(-mStrength * Time.deltaTime);
        Vector3 pos = transform.localPosition;
        pos += (mTarget - pos) * step;
        if ((mTarget - pos).sqrMagnitude < 0.01f)
        {
            transform.localPosition = mTarget;
            enabled = false;
            UIScrollView view = GetComponent<UIScrollView>();
            if (view.onStoppedMoving != null)
            {
                view.onStoppedMoving();
            }
        }
        else
        {
            transform.localPosition = pos;
        }
    }
}

/// <summary>
/// Would center the scroll view on the child nearest its middle after a drag; there is no dragging here.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
}
