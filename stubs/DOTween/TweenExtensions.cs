// Stand-in for DOTween (DG.Tweening): Kill, Pause and Play, which do nothing on a null tween.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // A killed tween never moves again; complete = true first jumps to the end and fires OnComplete.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed)
            {
                return;
            }
            if (complete)
            {
                t.Complete();
            }
            else
            {
                t.killed = true;
            }
        }

        public static void Pause(this Tween t)
        {
            if (t != null)
            {
                t.playing = false;
            }
        }

        public static void Play(this Tween t)
        {
            if (t != null)
            {
                t.playing = true;
            }
        }
    }
}
