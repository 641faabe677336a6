// Stand-in for DOTween's Tween: one running animation of a value, advanced by DOTweenComponent each frame.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        public TweenCallback onPlay;
        public TweenCallback onComplete;

        internal float delay;
        internal Ease ease = Ease.OutQuad;

        readonly UnityEngine.Object target;
        readonly float duration;
        // Reads the start value when the tween starts (after its delay) and returns the setter of eased progress.
        readonly Func<Action<float>> startup;
        Action<float> apply;
        float elapsed;
        bool started, completed;
        internal bool done;

        internal Tween(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            DOTweenComponent.Add(this);
        }

        internal void Step(float dt)
        {
            if (done) return;
            if (target == null) { done = true; return; }
            elapsed += dt;
            if (elapsed < delay) return;
            if (!Start()) return;
            float p = duration > 0f ? Math.Min(1f, (elapsed - delay) / duration) : 1f;
            apply(EaseCurve.Evaluate(ease, p));
            if (p >= 1f) Finish();
        }

        bool Start()
        {
            if (started) return true;
            started = true;
            apply = startup();
            onPlay?.Invoke();
            return !done; // onPlay may have killed it
        }

        void Finish()
        {
            if (done) return;
            done = completed = true;
            onComplete?.Invoke();
        }

        public void Complete()
        {
            if (done) return;
            if (target == null) { done = true; return; }
            if (!Start()) return;
            apply(1f);
            Finish();
        }

        public bool IsComplete() => completed;
    }
}
