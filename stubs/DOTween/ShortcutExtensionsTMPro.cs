// Stand-in for DOTween's TextMeshPro shortcut (DG.Tweening): DOFade on a TMP_Text's colour alpha.
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensionsTMPro
    {
        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
            => ShortcutExtensions.To(target, () => target.color.a, a => SetAlpha(target, a), endValue, duration);

        private static void SetAlpha(TMP_Text target, float alpha)
        {
            Color color = target.color;
            color.a = alpha;
            target.color = color;
        }
    }
}
