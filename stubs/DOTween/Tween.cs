// Stand-in for DOTween (DG.Tweening): tweens, sequences, their settings and the per-frame runner.
// Values are carried as float arrays (one entry per animated component); see Shortcuts.cs.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Linear, OutQuad, InCirc, OutCirc, InOutCirc, InOutCubic, InOutExpo, InOutBounce, InOutElastic }
    public enum LoopType { Yoyo, Incremental }
    public enum UpdateType { Normal }
    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal bool playing = true, killed, sequenced, started, backwards, unscaled, autoKill = true;
        internal float delay, delayLeft, duration, amplitude = 1.70158f, period;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        internal Tween() { DOTween.tweens.Add(this); }

        // A destroyed Unity object compares == null; a tween with no target (a Sequence) never is gone.
        internal bool TargetGone => !ReferenceEquals(target, null) && target == null;

        // Runs dt seconds; returns the time left over if the tween completed in this call, else -1.
        internal float Update(float dt)
        {
            if (killed || !playing) return -1;
            if (delayLeft > 0)
            {
                if (dt < delayLeft) { delayLeft -= dt; return -1; }
                dt -= delayLeft; delayLeft = 0;
            }
            if (!started) { started = true; Startup(); }
            return Advance(dt);
        }

        internal abstract void Startup();
        internal abstract float Advance(float dt);

        internal void Complete()
        {
            playing = false;
            if (autoKill && !sequenced) killed = true;
            try { onComplete?.Invoke(); }
            catch (Exception e) { UnityEngine.Debug.LogException(e); }
        }

        // Goes back to the start value (once it has one) and plays forward.
        public virtual void Restart(bool includeDelay = true)
        {
            if (killed) return;
            playing = true; backwards = false;
            delayLeft = includeDelay ? delay : 0;
        }

        // Plays from the current position back to the start value and stops there.
        public virtual void PlayBackwards()
        {
            if (killed) return;
            if (!started) { playing = false; return; }   // not started yet: already at the start
            backwards = true; playing = true;
        }
    }

    public class Tweener : Tween
    {
        readonly Func<float[]> get;
        readonly Action<float[]> set;
        float[] from, to;
        float pos;
        int loopsDone;

        internal Tweener(UnityEngine.Object target, Func<float[]> get, Action<float[]> set, float[] to, float duration)
        {
            this.target = target; this.get = get; this.set = set; this.to = to; this.duration = duration;
        }

        internal override void Startup() { from = get(); }

        internal override float Advance(float dt)
        {
            if (backwards)
            {
                pos -= dt;
                if (pos <= 0)
                {
                    pos = 0; Apply(); playing = false; backwards = false;
                    if (autoKill && !sequenced) killed = true;
                }
                else Apply();
                return -1;
            }
            pos += dt;
            while (pos >= duration)
            {
                if (loops > 0 && loopsDone + 1 >= loops)
                {
                    float left = pos - duration;
                    pos = duration; Apply(); Complete();
                    return left;
                }
                if (duration <= 0) { pos = 0; break; }
                pos -= duration; loopsDone++;
            }
            Apply();
            return -1;
        }

        void Apply()
        {
            if (TargetGone) return;
            float x = duration > 0 ? pos / duration : 1;
            if (loopType == LoopType.Yoyo && loopsDone % 2 == 1) x = 1 - x;
            float e = EaseCurves.Evaluate(ease, x, duration, amplitude, period);
            int k = loopType == LoopType.Incremental ? loopsDone : 0;
            var v = new float[from.Length];
            for (int i = 0; i < v.Length; i++)
                v[i] = from[i] * (1 - e) + to[i] * e + (to[i] - from[i]) * k;
            set(v);
        }

        public override void Restart(bool includeDelay = true)
        {
            if (killed) return;
            base.Restart(includeDelay);
            pos = 0; loopsDone = 0;
            if (started) Apply();
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int index;

        internal Sequence() { }

        public Sequence Append(Tween t)
        {
            if (t == null || t.killed || t.sequenced) return this;
            t.sequenced = true; t.playing = true;
            items.Add(t);
            return this;
        }

        internal bool Drives(UnityEngine.Object obj) => items.Exists(t => ReferenceEquals(t.target, obj));

        internal override void Startup() { }

        /// <summary>
        /// Items run one after another, each starting with the time the one before left over. The
        /// sequence's loops, ease and PlayBackwards are not applied, and Restart does not rewind
        /// it. In DOTween a sequence loops, eases, rewinds and plays backwards like a single tween.
        /// </summary>
        internal override float Advance(float dt)
        {
            while (index < items.Count)
            {
                var t = items[index];
                if (t.TargetGone) t.killed = true;
                float left = t.killed ? dt : t.Update(dt);
                if (left < 0) return -1;
                index++; dt = left;
            }
            Complete();
            return dt;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        // Host hook, not DOTween API: the engine calls this once per frame, after coroutines.
        // Tweens created during the step are in the list but not in the snapshot: they start next step.
        public static void EngineStep(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed || t.sequenced) continue;
                if (t.TargetGone) { t.killed = true; continue; }
                t.Update(t.unscaled ? unscaledDeltaTime : deltaTime);
            }
            tweens.RemoveAll(t => t.killed || t.sequenced);
        }

        // Host hook, not DOTween API: drops every tween (the host cleared the scene).
        public static void EngineReset()
        {
            foreach (var t in tweens) t.killed = true;
            tweens.Clear();
        }

        // The live tweens of this target, with the sequences that drive one.
        static List<Tween> Of(UnityEngine.Object obj) =>
            tweens.FindAll(t => !t.killed && !t.sequenced && (ReferenceEquals(t.target, obj) || (t is Sequence s && s.Drives(obj))));

        internal static int PauseTarget(UnityEngine.Object obj)
        {
            var playing = Of(obj).FindAll(t => t.playing);
            foreach (var t in playing) t.playing = false;
            return playing.Count;
        }

        internal static int KillTarget(UnityEngine.Object obj)
        {
            var all = Of(obj);
            foreach (var t in all) t.killed = true;
            return all.Count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        { t.ease = ease; t.amplitude = amplitude; t.period = period; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        { if (!t.started) t.delayLeft = delay; t.delay = delay; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween { t.autoKill = autoKill; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T Pause<T>(this T t) where T : Tween { if (!t.killed) t.playing = false; return t; }
    }

    public static class TweenExtensions
    {
        // A killed tween is dropped without completing.
        public static void Kill(this Tween t) { t.killed = true; }
    }
}
