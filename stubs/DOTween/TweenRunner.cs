// Stand-in for DOTween (DG.Tweening): the runner that the engine's frame loop calls once per frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenRunner
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            tweens.Add(tween);
        }

        // Advances every live tween by the scaled frame time; tweens created by callbacks during this
        // update are not in the copy and start on the next one.
        internal static void Update()
        {
            float deltaTime = Time.deltaTime;
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.killed)
                {
                    tween.Update(deltaTime);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static int KillAll()
        {
            int count = 0;
            foreach (Tween tween in tweens)
            {
                if (!tween.killed)
                {
                    tween.killed = true;
                    count++;
                }
            }
            tweens.Clear();
            return count;
        }
    }
}
