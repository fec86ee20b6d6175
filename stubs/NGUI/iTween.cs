// Stand-in for iTween (tweening library): ValueTo, MoveTo and RotateBy with their Hashtable arguments. Each call adds an
// iTween component to the target, which runs the tween over frames (after "delay"), sends "onupdate" each frame and
// "oncomplete" at the end (to "onupdatetarget"/"oncompletetarget", else the target, with "onupdateparams"/
// "oncompleteparams"), then removes itself. Paths are followed in straight lines from point to point.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A running tween on its object.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeOutQuad,
        easeOutCubic,
        easeOutExpo,
        linear
    }

    enum Kind
    {
        Value,
        Move,
        Rotate
    }

    Kind kind;
    Hashtable args;
    EaseType ease = EaseType.easeOutExpo;
    float delay;
    float time;
    float elapsed;
    bool begun;
    bool done;
    float fromValue;
    float toValue;
    List<Vector3> points;
    Vector3 startAngles;
    Vector3 byAngles;

    /// <summary>
    /// Tweens a number from "from" to "to"; "onupdate" gets the number each frame.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Value, args);
    }

    /// <summary>
    /// Moves the target (world position) to "position", or to "x"/"y"/"z", or along "path".
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Move, args);
    }

    /// <summary>
    /// Turns the target by "x"/"y"/"z" whole turns (local angles).
    /// </summary>
    public static void RotateBy(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Rotate, args);
    }

    static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        // Each call adds another iTween, and earlier tweens on the target keep running, whereas
        // iTween stops an older tween of the same kind.
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.delay = Number("delay", 0f, args);
        if (args.Contains("easetype"))
        {
            // Only an EaseType value passes this cast, and a name given as a string throws here,
            // whereas iTween also accepts the name.
            tween.ease = (EaseType)args["easetype"];
        }
    }

    static float Number(string key, float otherwise, Hashtable args)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : otherwise;
    }

    void Update()
    {
        if (done)
        {
            return;
        }
        if (delay > 0f)
        {
            delay -= Time.deltaTime;
            return;
        }
        if (!begun)
        {
            begun = true;
            Begin();
        }
        elapsed += Time.deltaTime;
        float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        Apply(Ease(t));
        if (t >= 1f)
        {
            done = true;
            enabled = false;
            Destroy(this);
            if (args.Contains("oncomplete"))
            {
                UICamera.Notify(Target("oncompletetarget"), (string)args["oncomplete"], args["oncompleteparams"]);
            }
        }
    }

    /// <summary>
    /// Takes the start values (when the delay is over) and the time: "time" seconds, or the distance over "speed".
    /// </summary>
    void Begin()
    {
        float distance = 0f;
        switch (kind)
        {
            case Kind.Value:
                fromValue = Number("from", 0f, args);
                toValue = Number("to", 0f, args);
                distance = Math.Abs(toValue - fromValue);
                break;
            case Kind.Move:
                Vector3 start = transform.position;
                points = new List<Vector3> { start };
                if (args.Contains("path"))
                {
                    // Only a Vector3[] path is read here, whereas iTween also takes a Transform[]
                    // path.
                    points.AddRange((Vector3[])args["path"]);
                }
                else
                {
                    Vector3 end = args.Contains("position") ? PositionOf(args["position"]) : start;
                    end = new Vector3(Number("x", end.x, args), Number("y", end.y, args), Number("z", end.z, args));
                    points.Add(end);
                }
                for (int i = 1; i < points.Count; i++)
                {
                    distance += Vector3.Distance(points[i - 1], points[i]);
                }
                break;
            case Kind.Rotate:
                startAngles = transform.localEulerAngles;
                byAngles = new Vector3(Number("x", 0f, args), Number("y", 0f, args), Number("z", 0f, args)) * 360f;
                distance = byAngles.magnitude;
                break;
        }
        time = args.Contains("speed") ? distance / Number("speed", 1f, args) : Number("time", 1f, args);
    }

    static Vector3 PositionOf(object position)
    {
        Transform t = position as Transform;
        return t != null ? t.position : (Vector3)position;
    }

    void Apply(float e)
    {
        switch (kind)
        {
            case Kind.Value:
                float v = fromValue + (toValue - fromValue) * e;
                if (args.Contains("onupdate"))
                {
                    UICamera.Notify(Target("onupdatetarget"), (string)args["onupdate"], v);
                }
                return;
            case Kind.Move:
                transform.position = PointAt(e);
                break;
            case Kind.Rotate:
                transform.localEulerAngles = startAngles + byAngles * e;
                break;
        }
        if (args.Contains("onupdate"))
        {
            UICamera.Notify(Target("onupdatetarget"), (string)args["onupdate"], args["onupdateparams"]);
        }
    }

    /// <summary>
    /// The point at the fraction e of the path's length.
    /// </summary>
    Vector3 PointAt(float e)
    {
        float total = 0f;
        for (int i = 1; i < points.Count; i++)
        {
            total += Vector3.Distance(points[i - 1], points[i]);
        }
        float left = total * e;
        for (int i = 1; i < points.Count; i++)
        {
            float length = Vector3.Distance(points[i - 1], points[i]);
            if (left <= length && length > 0f)
            {
                return points[i - 1] + (points[i] - points[i - 1]) * (left / length);
            }
            left -= length;
        }
        return points[points.Count - 1];
    }

    GameObject Target(string key)
    {
        return args.Contains(key) ? (GameObject)args[key] : gameObject;
    }

    float Ease(float t)
    {
        if (t >= 1f)
        {
            return 1f;
        }
        switch (ease)
        {
            case EaseType.easeOutQuad:
                return 1f - (1f - t) * (1f - t);
            case EaseType.easeOutCubic:
                return 1f - (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeOutExpo:
                return 1f - (float)Math.Pow(2.0, -10.0 * t);
            default:
                return t;
        }
    }
}
