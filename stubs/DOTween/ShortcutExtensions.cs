// Stand-in for DOTween's shortcut extensions: DO* tweens on transforms, UI graphics, canvas groups, sprites and cameras.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here and in every other shortcut that takes it, whereas DOTween
        /// rounds the tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Make.V3(t, () => t.position, v => t.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Make.F(t, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), endValue, duration);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Make.F(t, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), endValue, duration);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Make.V3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Make.F(t, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), endValue, duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Make.V3(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        public static Tweener DOScaleX(this Transform t, float endValue, float duration) =>
            Make.F(t, () => t.localScale.x, x => t.localScale = new Vector3(x, t.localScale.y, t.localScale.z), endValue, duration);

        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            Make.F(t, () => t.localScale.y, y => t.localScale = new Vector3(t.localScale.x, y, t.localScale.z), endValue, duration);

        public static Tweener DOScaleZ(this Transform t, float endValue, float duration) =>
            Make.F(t, () => t.localScale.z, z => t.localScale = new Vector3(t.localScale.x, t.localScale.y, z), endValue, duration);

        // Fast turns each angle the short way; LocalAxisAdd adds the angles to the local rotation.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                ValueTween<Vector3> add = Make.V3(t, () => t.localRotation.eulerAngles, v => t.localRotation = Quaternion.Euler(v), endValue, duration);
                add.relative = true;
                return add;
            }
            ValueTween<Vector3> tw = Make.V3(t, () => t.rotation.eulerAngles, v => t.rotation = Quaternion.Euler(v), endValue, duration);
            tw.fix = (s, e) => tw.relative ? e : new Vector3(Near(s.x, e.x), Near(s.y, e.y), Near(s.z, e.z));
            return tw;
        }

        private static float Near(float from, float to) => from + ((to - from) % 360f + 540f) % 360f - 180f;

        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration) =>
            Make.Add(new ValueTween<Quaternion> { get = () => t.rotation, set = q => t.rotation = q, end = endValue, lerp = Quaternion.Slerp }, t, duration);

        /// <summary>
        /// vibrato and randomness are ignored here and in the other shakes: each frame takes a
        /// fresh uniform offset. DOTween uses both values to shape the shake.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            Make.Shake(t, () => t.localPosition, v => t.localPosition = v, duration, strength, fadeOut);

        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true) =>
            Make.Shake(t, () => t.localScale, v => t.localScale = v, duration, strength, fadeOut);

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            Make.F(t, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), endValue, duration);

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            Make.F(t, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), endValue, duration);

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            Make.V2(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration);

        public static Tweener DOShakeAnchorPos(this RectTransform t, float duration, float strength = 100f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            Make.Shake(t, () => t.anchoredPosition, v => t.anchoredPosition = v, duration, strength, fadeOut);

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            Make.F(g, () => g.color.a, a => g.color = WithAlpha(g.color, a), endValue, duration);

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            Make.C(g, () => g.color, c => g.color = c, endValue, duration);

        public static Tweener DOScale(this TMP_Text t, float endValue, float duration) =>
            Make.V3(t, () => t.transform.localScale, v => t.transform.localScale = v, Vector3.one * endValue, duration);

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
            Make.F(g, () => g.alpha, a => g.alpha = a, endValue, duration);

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) =>
            Make.F(r, () => r.color.a, a => r.color = WithAlpha(r.color, a), endValue, duration);

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration) =>
            Make.C(r, () => r.color, c => r.color = c, endValue, duration);

        public static Tweener DOOrthoSize(this Camera c, float endValue, float duration) =>
            Make.F(c, () => c.orthographicSize, s => c.orthographicSize = s, endValue, duration);

        public static Tweener DORect(this Camera c, Rect endValue, float duration) =>
            Make.Add(new ValueTween<Rect>
            {
                get = () => c.rect,
                set = r => c.rect = r,
                end = endValue,
                lerp = (a, b, k) => new Rect(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k, a.width + (b.width - a.width) * k, a.height + (b.height - a.height) * k)
            }, c, duration);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static int DORestart(this Component target)
        {
            var found = TweenManager.WithTarget(target);
            found.ForEach(TweenManager.Restart);
            return found.Count;
        }

        private static Color WithAlpha(Color c, float a) => new Color(c.r, c.g, c.b, a);
    }
}
