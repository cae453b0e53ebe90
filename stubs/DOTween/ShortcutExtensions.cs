// Stand-in for DOTween (DG.Tweening): the DO... shortcuts on engine objects; the object is the tween's target.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.To(() => target.position, x => target.position = Snap(x, snapping), endValue, duration);
            t.target = target;
            return t;
        }

        // Only the Y axis moves; X and Z stay as they are on the live position.
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.To(() => target.position, x =>
            {
                Vector3 live = target.position;
                live.y = snapping ? (float)System.Math.Round(x.y) : x.y;
                target.position = live;
            }, new Vector3(0f, endValue, 0f), duration);
            t.target = target;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.To(() => target.localPosition, x => target.localPosition = Snap(x, snapping), endValue, duration);
            t.target = target;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration);
            t.target = target;
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> DOFieldOfView(this Camera target, float endValue, float duration)
        {
            TweenerCore<float, float, FloatOptions> t = DOTween.To(() => target.fieldOfView, x => target.fieldOfView = x, endValue, duration);
            t.target = target;
            return t;
        }

        // Kills the tweens that have this object as target; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            if (!snapping)
            {
                return v;
            }
            return new Vector3((float)System.Math.Round(v.x), (float)System.Math.Round(v.y), (float)System.Math.Round(v.z));
        }
    }
}
