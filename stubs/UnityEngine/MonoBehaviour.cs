// Stand-in for the Unity engine (headless player): MonoBehaviour, coroutines and script attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) { HeadlessPlayer.invokes.Add(new HeadlessPlayer.PendingInvoke { target = this, method = methodName, at = Time.time + time }); }
        public void CancelInvoke(string methodName) { HeadlessPlayer.invokes.RemoveAll(inv => inv.target == this && inv.method == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            HeadlessPlayer.coroutines.Add(c);
            c.Resume();
            return c;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal float resumeAt;
        internal int resumeFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; _stack.Push(routine); }

        // Runs the routine up to its next yield: null waits a frame, WaitForSeconds waits that
        // long, a nested IEnumerator runs first.
        internal void Resume()
        {
            while (!done)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { HeadlessPlayer.Exception(e); done = true; return; }
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) done = true;
                    continue;
                }
                object y = top.Current;
                // Only a nested IEnumerator is run to completion. A yielded Coroutine is handled
                // like null here: it sets only the next frame to resume, and the Coroutine is not
                // waited on as Unity waits for it to finish.
                if (y is IEnumerator) { _stack.Push((IEnumerator)y); continue; }
                resumeFrame = HeadlessPlayer.frameCount + 1;
                resumeAt = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : 0;
                return;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    /// <summary>
    /// The bounds are ignored here, while Unity's RangeAttribute keeps min and max as fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute { }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
