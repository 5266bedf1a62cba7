// Stand-in for DOTween's shortcut extensions (ShortcutExtensions, DOTweenModuleUI, DOTweenModuleSprite): DOMove,
// DOScale, DORotate, DOPunch*, DOShakePosition, DOJump, DOPath, DOBlendable*, DOFade, DOColor, DOFloat, DOAnchorPos,
// DOSizeDelta, DOPivotY, DOFillAmount and DOKill & co. on a target, as the game calls them.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static Vector3 Snap(Vector3 v)
        {
            return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
        }

        internal static Vector2 Snap(Vector2 v)
        {
            return new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y));
        }

        internal static float Snap(float v, bool snapping)
        {
            return snapping ? (float)Math.Round(v) : v;
        }

        // ---- Transform: move
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(() => target.position, x => target.position = snapping ? Snap(x) : x, endValue, duration, ValueOps.Vector3Ops).SetTarget(target);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(() => target.position.x, x =>
            {
                Vector3 p = target.position;
                p.x = Snap(x, snapping);
                target.position = p;
            }, endValue, duration, ValueOps.FloatOps).SetTarget(target);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(() => target.position.y, x =>
            {
                Vector3 p = target.position;
                p.y = Snap(x, snapping);
                target.position = p;
            }, endValue, duration, ValueOps.FloatOps).SetTarget(target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(() => target.localPosition, x => target.localPosition = snapping ? Snap(x) : x, endValue, duration, ValueOps.Vector3Ops).SetTarget(target);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(() => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = Snap(x, snapping);
                target.localPosition = p;
            }, endValue, duration, ValueOps.FloatOps).SetTarget(target);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(() => target.localPosition.y, x =>
            {
                Vector3 p = target.localPosition;
                p.y = Snap(x, snapping);
                target.localPosition = p;
            }, endValue, duration, ValueOps.FloatOps).SetTarget(target);
        }

        // ---- Transform: scale
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(() => target.localScale, x => target.localScale = x, endValue, duration, ValueOps.Vector3Ops).SetTarget(target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(() => target.localScale.x, x =>
            {
                Vector3 s = target.localScale;
                s.x = x;
                target.localScale = s;
            }, endValue, duration, ValueOps.FloatOps).SetTarget(target);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(() => target.localScale.y, x =>
            {
                Vector3 s = target.localScale;
                s.y = x;
                target.localScale = s;
            }, endValue, duration, ValueOps.FloatOps).SetTarget(target);
        }

        // ---- Transform: rotate
        static Tweener Rotate(Transform target, Vector3 endValue, float duration, RotateMode mode, bool local)
        {
            DOGetterQ getRot = local ? (DOGetterQ)(() => target.localRotation) : () => target.rotation;
            Action<Quaternion> setRot = local ? (Action<Quaternion>)(q => target.localRotation = q) : q => target.rotation = q;
            if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd)
            {
                Quaternion baseRot = Quaternion.identity;
                Tweener add = DOTween.Make(() => Vector3.zero, e => setRot(mode == RotateMode.LocalAxisAdd ? baseRot * Quaternion.Euler(e) : Quaternion.Euler(e) * baseRot), endValue, duration, ValueOps.Vector3Ops);
                ((ValueTweener<Vector3>)add).onStartup = t => baseRot = getRot();
                return add.SetTarget(target);
            }
            Tweener t0 = DOTween.Make(() => getRot().eulerAngles, e => setRot(Quaternion.Euler(e)), endValue, duration, ValueOps.Vector3Ops);
            if (mode == RotateMode.Fast)
            {
                ((ValueTweener<Vector3>)t0).onStartup = t =>
                {
                    Vector3 s = t.startValue;
                    Vector3 e = t.endValue;
                    t.endValue = new Vector3(s.x + Mathf.DeltaAngle(s.x, e.x), s.y + Mathf.DeltaAngle(s.y, e.y), s.z + Mathf.DeltaAngle(s.z, e.z));
                };
            }
            return t0.SetTarget(target);
        }

        delegate Quaternion DOGetterQ();

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, false);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, true);
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return DOTween.Make(() => target.localRotation, x => target.localRotation = x, endValue, duration, ValueOps.QuaternionOps).SetTarget(target);
        }

        // ---- Transform: punch, shake, jump
        static float PunchWave(float t, int vibrato, float elasticity, float duration)
        {
            if (t <= 0f || t >= 1f)
            {
                return 0f;
            }
            int n = Math.Max(2, (int)(vibrato * duration));
            float s = t * n;
            int i = (int)s;
            float f = s - i;
            float amp = 1f - (float)i / n;
            float sign = (i & 1) == 0 ? 1f : -elasticity;
            return sign * amp * (float)Math.Sin(Math.PI * f);
        }

        static Tweener Punch(Transform target, DOGetterV getter, Action<Vector3> setter, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            elasticity = elasticity < 0f ? 0f : (elasticity > 1f ? 1f : elasticity);
            Vector3 start = Vector3.zero;
            return DOTween.MakeFunc(duration, () => start = getter(), e => setter(start + punch * PunchWave(e, vibrato, elasticity, duration))).SetTarget(target);
        }

        delegate Vector3 DOGetterV();

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            return Punch(target, () => target.localPosition, v => target.localPosition = snapping ? Snap(v) : v, punch, duration, vibrato, elasticity);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Punch(target, () => target.localScale, v => target.localScale = v, punch, duration, vibrato, elasticity);
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Punch(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), punch, duration, vibrato, elasticity);
        }

        static Tweener Shake(object tweenTarget, DOGetterV getter, Action<Vector3> setter, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            Vector3 start = Vector3.zero;
            Vector3[] points = new Vector3[n + 1];
            return DOTween.MakeFunc(duration, () =>
            {
                start = getter();
                float angle = UnityEngine.Random.Range(0f, 360f);
                for (int i = 1; i < n; i++)
                {
                    if (i > 1)
                    {
                        angle = angle - 180f + UnityEngine.Random.Range(-randomness, randomness);
                    }
                    float amp = fadeOut ? 1f - (float)(i - 1) / (n - 1) : 1f;
                    float rad = angle * Mathf.Deg2Rad;
                    points[i] = new Vector3((float)Math.Cos(rad) * strength.x * amp, (float)Math.Sin(rad) * strength.y * amp, 0f);
                }
            }, e =>
            {
                if (e <= 0f || e >= 1f)
                {
                    setter(start);
                    return;
                }
                float s = e * n;
                int i = (int)s;
                setter(start + Vector3.LerpUnclamped(points[i], points[i + 1], s - i));
            }).SetEase(Ease.Linear).SetTarget(tweenTarget);
        }

        public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return DOShakePosition(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut);
        }

        public static Tweener DOShakePosition(this Camera target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Transform tr = target.transform;
            return Shake(target, () => tr.localPosition, v => tr.localPosition = v, duration, strength, vibrato, randomness, fadeOut);
        }

        static Sequence Jump(Transform target, DOGetterV getter, Action<Vector3> setter, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            if (numJumps < 1)
            {
                numJumps = 1;
            }
            Vector3 start = Vector3.zero;
            Tweener move = DOTween.MakeFunc(duration, () => start = getter(), e =>
            {
                Vector3 p = Vector3.LerpUnclamped(start, endValue, e);
                if (e > 0f && e < 1f)
                {
                    float f = e * numJumps;
                    f -= (float)Math.Floor(f);
                    p.y += jumpPower * 4f * f * (1f - f);
                }
                setter(p);
            }).SetEase(Ease.Linear).SetTarget(target);
            return DOTween.Sequence().Append(move).SetTarget(target).SetEase(DOTween.defaultEaseType);
        }

        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, () => target.position, v => target.position = snapping ? Snap(v) : v, endValue, jumpPower, numJumps, duration);
        }

        // ---- Transform: paths
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // gizmoColor is accepted but never used in this stub. In DOTween it sets the colour of
            // the path gizmo drawn in the editor.
            PathTweener t = new PathTweener(target, false, path, duration, pathType, pathMode, resolution);
            t.easeType = DOTween.defaultEaseType;
            return TweenManager.Add(t);
        }

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // gizmoColor is ignored here as well, while DOTween uses it to colour the local path's
            // editor gizmo.
            PathTweener t = new PathTweener(target, true, path, duration, pathType, pathMode, resolution);
            t.easeType = DOTween.defaultEaseType;
            return TweenManager.Add(t);
        }

        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 prev = Vector3.zero;
            return DOTween.Make(() => Vector3.zero, x =>
            {
                Vector3 d = x - prev;
                prev = x;
                target.localPosition = snapping ? Snap(target.localPosition + d) : target.localPosition + d;
            }, byValue, duration, ValueOps.Vector3Ops).SetTarget(target);
        }

        public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 prev = Vector3.zero;
            return DOTween.Make(() => Vector3.zero, x =>
            {
                Quaternion d = Quaternion.Euler(x - prev);
                prev = x;
                target.rotation = mode == RotateMode.LocalAxisAdd ? target.rotation * d : d * target.rotation;
            }, byValue, duration, ValueOps.Vector3Ops).SetTarget(target);
        }

        public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 prev = Vector3.zero;
            return DOTween.Make(() => Vector3.zero, x =>
            {
                Quaternion d = Quaternion.Euler(x - prev);
                prev = x;
                target.localRotation = mode == RotateMode.LocalAxisAdd ? target.localRotation * d : d * target.localRotation;
            }, byValue, duration, ValueOps.Vector3Ops).SetTarget(target);
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return DOTween.Make(() => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration, ValueOps.FloatOps).SetTarget(target);
        }

        // ---- Control by target (the tweens whose target or id is the given object)
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOKill(this Material target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }

    public static class DOTweenModuleUI
    {
        // ---- Graphic, Image, Text
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Make(() => target.color, x => target.color = x, endValue, duration, ValueOps.ColorOps).SetTarget(target);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Make(() => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, ValueOps.FloatOps).SetTarget(target);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return DOColor((Graphic)target, endValue, duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOFade((Graphic)target, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return DOFade((Graphic)target, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = endValue < 0f ? 0f : (endValue > 1f ? 1f : endValue);
            return DOTween.Make(() => target.fillAmount, x => target.fillAmount = x, endValue, duration, ValueOps.FloatOps).SetTarget(target);
        }

        // ---- CanvasGroup
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Make(() => target.alpha, x => target.alpha = x, endValue, duration, ValueOps.FloatOps).SetTarget(target);
        }

        // ---- RectTransform
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(() => target.anchoredPosition, x => target.anchoredPosition = snapping ? ShortcutExtensions.Snap(x) : x, endValue, duration, ValueOps.Vector2Ops).SetTarget(target);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(() => target.anchoredPosition.x, x =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = ShortcutExtensions.Snap(x, snapping);
                target.anchoredPosition = p;
            }, endValue, duration, ValueOps.FloatOps).SetTarget(target);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(() => target.anchoredPosition.y, y =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = ShortcutExtensions.Snap(y, snapping);
                target.anchoredPosition = p;
            }, endValue, duration, ValueOps.FloatOps).SetTarget(target);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(() => target.sizeDelta, x => target.sizeDelta = snapping ? ShortcutExtensions.Snap(x) : x, endValue, duration, ValueOps.Vector2Ops).SetTarget(target);
        }

        public static Tweener DOPivotY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Make(() => target.pivot.y, y =>
            {
                Vector2 p = target.pivot;
                p.y = y;
                target.pivot = p;
            }, endValue, duration, ValueOps.FloatOps).SetTarget(target);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.Make(() => target.color, x => target.color = x, endValue, duration, ValueOps.ColorOps).SetTarget(target);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTween.Make(() => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, ValueOps.FloatOps).SetTarget(target);
        }
    }
}
