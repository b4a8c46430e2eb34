// Stand-in for DOTween (DG.Tweening): the shortcut extension methods the scripts call
// (Transform, RectTransform, Graphic) and DOPause and DOKill on a target.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float[] V3(Vector3 v) => new[] { v.x, v.y, v.z };
        static Vector3 V3(float[] a) => new Vector3(a[0], a[1], a[2]);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, () => V3(t.localScale), a => t.localScale = V3(a), V3(endValue), duration);

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>
        /// The snapping argument is ignored in this stub, unlike DOTween, which rounds the values
        /// to whole numbers when it is true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            new Tweener(t, () => V3(t.localPosition), a => t.localPosition = V3(a), V3(endValue), duration);

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            new Tweener(t, () => new[] { t.localPosition.x },
                a => { var p = t.localPosition; p.x = a[0]; t.localPosition = p; }, new[] { endValue }, duration);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            new Tweener(t, () => new[] { t.localPosition.y },
                a => { var p = t.localPosition; p.y = a[0]; t.localPosition = p; }, new[] { endValue }, duration);

        /// <summary>
        /// Euler angles are interpolated one component at a time here, so 350 to 10 degrees turns
        /// 340 degrees back, while DOTween's Fast mode takes the shortest way.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            new Tweener(t, () => V3(t.localEulerAngles), a => t.localRotation = Quaternion.Euler(V3(a)), V3(endValue), duration);

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            new Tweener(t, () => new[] { t.sizeDelta.x, t.sizeDelta.y },
                a => t.sizeDelta = new Vector2(a[0], a[1]), new[] { endValue.x, endValue.y }, duration);

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            new Tweener(g, () => new[] { g.color.r, g.color.g, g.color.b, g.color.a },
                a => g.color = new Color(a[0], a[1], a[2], a[3]), new[] { endValue.r, endValue.g, endValue.b, endValue.a }, duration);

        // Pauses every playing tween of this target (and sequences that drive one); returns how many.
        public static int DOPause(this Component target) => DOTween.PauseTarget(target);

        // Kills every tween of this target (and sequences that drive one); returns how many.
        public static int DOKill(this Component target) => DOTween.KillTarget(target);
    }
}
