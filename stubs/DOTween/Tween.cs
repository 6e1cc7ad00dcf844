// Stand-in for DOTween (DG.Tweening): Tween and Tweener, a value moved from its start to its end over scaled time.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal readonly float duration;
        internal readonly UnityEngine.Object target; // what it animates; null for DOTween.To tweens
        internal Ease ease = Ease.OutQuad;            // DOTween's default ease
        internal int loops = 1;                       // -1 = forever
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onComplete;
        internal bool playing = true;
        internal bool killed;

        readonly Action startup;
        readonly Action<float> apply;
        bool started;
        float elapsed;
        int completedLoops;

        // startup reads the start values (on the first update, as DOTween does); apply sets the value
        // for an eased position: 0..1 within a loop, plus the loops done for Incremental loops.
        internal Tween(float duration, UnityEngine.Object target, Action startup, Action<float> apply)
        {
            this.duration = duration;
            this.target = target;
            this.startup = startup;
            this.apply = apply;
            TweenRunner.Add(this);
        }

        internal void Update(float deltaTime)
        {
            // A destroyed target kills the tween silently.
            if (!ReferenceEquals(target, null) && target == null)
            {
                killed = true;
                return;
            }
            if (!playing)
            {
                return;
            }
            Start();
            elapsed += deltaTime;
            if (duration > 0f)
            {
                while (elapsed >= duration && (loops < 0 || completedLoops < loops - 1))
                {
                    elapsed -= duration;
                    completedLoops++;
                }
                if (elapsed < duration)
                {
                    apply(Position(elapsed / duration));
                    return;
                }
            }
            Complete();
        }

        // Jumps to the end of the last loop (of the current one when looping forever), kills the tween
        // and fires OnComplete unless it loops forever.
        internal void Complete()
        {
            Start();
            if (loops > 0)
            {
                completedLoops = loops - 1;
            }
            apply(Position(1f));
            killed = true;
            if (onComplete != null && loops >= 0)
            {
                onComplete();
            }
        }

        void Start()
        {
            if (!started)
            {
                started = true;
                startup?.Invoke();
            }
        }

        float Position(float t)
        {
            float eased = EaseCurves.Evaluate(ease, t);
            return loopType == LoopType.Incremental ? completedLoops + eased : eased;
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(float duration, UnityEngine.Object target, Action startup, Action<float> apply)
            : base(duration, target, startup, apply)
        {
        }
    }
}
