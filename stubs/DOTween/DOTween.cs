// Stand-in for the DOTween tween library: tweens and sequences that run on the headless player's
// time, updated each frame by a hidden DontDestroyOnLoad MonoBehaviour.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub has only these six ease types; DOTween defines many more, such as InQuad and
    /// InOutSine.
    /// </summary>
    public enum Ease { Unset, Linear, OutQuad, InBack, OutBack, InOutExpo }

    /// <summary>
    /// DOTween also has LoopType.Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object target, id;
        internal float duration;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool killed, started, completed, nested, yoyo;
        internal float elapsed;

        // Moves the tween to position t (seconds within one loop).
        internal abstract void Goto(float t);
        // Back to the start of a loop.
        internal virtual void Rewind() { }

        // The target is a Unity object that was destroyed: the tween ends without calling back.
        internal virtual bool TargetGone() { UnityEngine.Object o = target as UnityEngine.Object; return !ReferenceEquals(o, null) && o == null; }

        // Advances by dt; returns true once the tween is over (completed or killed).
        internal bool Advance(float dt)
        {
            if (killed) return true;
            if (TargetGone()) { killed = true; return true; }
            float before = elapsed;
            elapsed += dt;
            if (duration <= 0)
            {
                Goto(0);
                return Finish();
            }
            int loopBefore = (int)(before / duration);
            int loop = (int)(elapsed / duration);
            if (loops > 0 && elapsed >= duration * loops)
            {
                for (int l = loopBefore; l < loops - 1 && !killed; l++) { Goto(duration); Rewind(); }
                if (killed) return true;
                Goto(duration);
                return killed || Finish();
            }
            for (int l = loopBefore; l < loop && !killed; l++) { Goto(duration); Rewind(); }
            // A yoyo loop runs every second loop backwards.
            if (!killed) Goto(yoyo && loop % 2 == 1 ? (loop + 1) * duration - elapsed : elapsed - loop * duration);
            return killed;
        }

        bool Finish()
        {
            completed = true;
            killed = true;
            if (onComplete != null) Callback(onComplete);
            return true;
        }

        internal static void Callback(TweenCallback cb)
        {
            try { cb(); }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        internal float Eased(float t)
        {
            float p = duration <= 0 ? 1 : Mathf.Clamp01(t / duration);
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InBack: return p * p * ((s + 1) * p - s);
                case Ease.OutBack: p -= 1; return p * p * ((s + 1) * p + s) + 1;
                case Ease.InOutExpo:
                    if (p <= 0 || p >= 1) return p;
                    return p < 0.5f ? (float)Math.Pow(2, 20 * p - 10) / 2 : (2 - (float)Math.Pow(2, -20 * p + 10)) / 2;
                default: return -p * (p - 2);
            }
        }
    }

    // A tween of one value: the start is read when the tween first runs, as DOTween does.
    public sealed class Tweener : Tween
    {
        readonly Func<Action<float>> _startup;
        Action<float> _apply;

        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            _startup = startup;
        }

        internal override void Goto(float t)
        {
            if (!started) { started = true; _apply = _startup(); }
            _apply(Eased(t));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<float> _at = new List<float>();
        readonly List<Tween> _tweens = new List<Tween>();
        readonly List<TweenCallback> _callbacks = new List<TweenCallback>();
        float _position;

        /// <summary>
        /// A sequence's ease is never used here: Goto moves nested tweens by raw time, so SetEase
        /// on a Sequence changes nothing. In DOTween, a sequence's ease is applied across its whole
        /// timeline.
        /// </summary>
        internal Sequence() { ease = Ease.Linear; }

        internal void Add(Tween t, TweenCallback cb, float length)
        {
            _at.Add(duration);
            _tweens.Add(t);
            _callbacks.Add(cb);
            duration += length;
        }

        internal override bool TargetGone()
        {
            foreach (Tween t in _tweens) if (t != null && t.TargetGone()) return true;
            return false;
        }

        // Each nested tween runs when the playhead reaches it; callbacks fire as it passes them.
        internal override void Goto(float t)
        {
            float from = _position;
            _position = t;
            for (int i = 0; i < _tweens.Count && !killed; i++)
            {
                float start = _at[i];
                Tween tw = _tweens[i];
                if (tw == null)
                {
                    if (_callbacks[i] != null && from <= start && t >= start && !(from == start && from > 0)) Callback(_callbacks[i]);
                    continue;
                }
                if (tw.completed || t < start || tw.killed && !tw.completed) continue;
                float local = Math.Min(t - start, tw.duration);
                tw.Goto(local);
                if (local >= tw.duration && !tw.completed)
                {
                    tw.completed = true;
                    if (tw.onComplete != null) Callback(tw.onComplete);
                }
            }
        }

        internal override void Rewind()
        {
            _position = 0;
            for (int i = _tweens.Count - 1; i >= 0; i--)
            {
                Tween tw = _tweens[i];
                if (tw == null) continue;
                if (tw.started) tw.Goto(0);
                tw.completed = false;
                tw.Rewind();
            }
        }
    }

    // Updates the tweens every frame from a hidden object that survives scene loads.
    class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Update(Time.deltaTime); }
    }

    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();
        static DOTweenComponent _runner;

        static DOTween() { HeadlessPlayer.OnReset += () => { _tweens.Clear(); _runner = null; }; }

        internal static T Add<T>(T t) where T : Tween
        {
            if (_runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<DOTweenComponent>();
            }
            _tweens.Add(t);
            return t;
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in _tweens.ToArray())
                if (!t.nested && t.Advance(dt)) _tweens.Remove(t);
            _tweens.RemoveAll(t => t.killed || t.nested);
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in _tweens.ToArray())
                if (!t.killed && !t.nested && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId))) { t.Kill(complete); n++; }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            int n = 0;
            foreach (Tween t in _tweens.ToArray()) if (!t.killed && !t.nested) { t.Kill(complete); n++; }
            return n;
        }

        // Kills every tween without calling back.
        public static void Clear(bool destroy = false)
        {
            // The destroy argument is ignored here. In DOTween, Clear(true) also destroys its
            // manager object.
            foreach (Tween t in _tweens) t.killed = true;
            _tweens.Clear();
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t.killed) return;
            if (complete && t.loops > 0)
            {
                t.Goto(t.duration);
                t.killed = true;
                if (t.onComplete != null) Tween.Callback(t.onComplete);
            }
            t.killed = true;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.yoyo = loopType == LoopType.Yoyo; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }

        public static Sequence Append(this Sequence s, Tween t)
        {
            t.nested = true;
            s.Add(t, null, Math.Max(0, t.loops) * t.duration);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(null, callback, 0); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.Add(null, null, interval); return s; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(object target, float duration, Func<Action<float>> startup) { return DOTween.Add(new Tweener(target, duration, startup)); }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () => { Vector3 a = t.position; return p => t.position = Vector3.Lerp(a, endValue, p); });
        }

        // Only the one axis is tweened; the others keep whatever they are at each step.
        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
        {
            return To(t, duration, () => { float a = t.position.x; return p => { Vector3 v = t.position; v.x = Mathf.Lerp(a, endValue, p); t.position = v; }; });
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            return To(t, duration, () => { float a = t.position.y; return p => { Vector3 v = t.position; v.y = Mathf.Lerp(a, endValue, p); t.position = v; }; });
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () => { Vector3 a = t.localPosition; return p => t.localPosition = Vector3.Lerp(a, endValue, p); });
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () => { Vector3 a = t.localScale; return p => t.localScale = Vector3.Lerp(a, endValue, p); });
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration) { return t.DOScale(new Vector3(endValue, endValue, endValue), duration); }

        public static Tweener DOScaleX(this Transform t, float endValue, float duration)
        {
            return To(t, duration, () => { float a = t.localScale.x; return p => { Vector3 v = t.localScale; v.x = Mathf.Lerp(a, endValue, p); t.localScale = v; }; });
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) { return t.DORotateQuaternion(Quaternion.Euler(endValue), duration); }

        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration)
        {
            return To(t, duration, () => { Quaternion a = t.rotation; return p => t.rotation = Quaternion.Lerp(a, endValue, p); });
        }

        // Moves to endValue while hopping numJumps times jumpPower high.
        public static Sequence DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Tweener jump = To(t, duration, () =>
            {
                Vector3 a = t.position;
                return p =>
                {
                    float hop = p * numJumps % 1;
                    t.position = Vector3.Lerp(a, endValue, p) + new Vector3(0, jumpPower * 4 * hop * (1 - hop), 0);
                };
            });
            jump.ease = Ease.Linear;
            Sequence s = DOTween.Sequence();
            s.Append(jump);
            return s;
        }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration)
        {
            return To(r, duration, () => { Color a = r.color; return p => r.color = Color.Lerp(a, endValue, p); });
        }

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect s, float endValue, float duration)
        {
            return To(s, duration, () => { float a = s.horizontalNormalizedPosition; return p => s.horizontalNormalizedPosition = Mathf.Lerp(a, endValue, p); });
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect s, float endValue, float duration)
        {
            return To(s, duration, () => { float a = s.verticalNormalizedPosition; return p => s.verticalNormalizedPosition = Mathf.Lerp(a, endValue, p); });
        }
    }
}
