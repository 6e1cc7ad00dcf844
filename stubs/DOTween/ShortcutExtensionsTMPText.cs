// Stand-in for DOTween (DG.Tweening): the TextMeshPro shortcut DOColor.
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOColor(this TMP_Text target, Color endValue, float duration)
        {
            Color start = Color.white;
            return new Tweener(duration, target, () => start = target.color,
                p => target.color = Color.LerpUnclamped(start, endValue, p));
        }
    }
}
