// Stand-in for UnityEngine (Unity's engine API): Behaviour and MonoBehaviour (scripts, their coroutines and
// invokes), run by the main loop in Engine.cs.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        internal bool awoken;
        internal bool onEnabled;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (value != enabledValue)
                {
                    enabledValue = value;
                    Engine.Refresh(this);
                }
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && gameObject.activeInHierarchy; } }
    }

    /// <summary>
    /// Base of scripts. The engine calls their private Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate,
    /// OnDisable and OnDestroy by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the routine up to its first yield now, then on each frame as it asks.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        /// <summary>Starts the coroutine method of that name (no argument).</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            return StartCoroutine(routine);
        }

        /// <summary>Calls the method of that name after time seconds, then every repeatRate seconds.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
    }

    /// <summary>Base of what a coroutine may yield to wait.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine; yielding it waits until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object waitFor;
        internal float resumeAt;
        internal int resumeFrame;

        internal Coroutine()
        {
        }
    }

    /// <summary>Makes a coroutine wait the given seconds of game time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Makes a coroutine wait until the end of the frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
