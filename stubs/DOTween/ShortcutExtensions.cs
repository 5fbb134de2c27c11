// Stand-in for DOTween (Demigiant, DG.Tweening): the shortcut extensions the game calls, Transform.DOMove, DOScale,
// DORotate and Material.DOFade. Not DOTween's code.
using TweenStandIns;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Moves transform.position (world) to endValue.</summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration,
                () => { start = target.position; },
                f => { target.position = TweenValues.L(start, endValue, f); }));
        }

        /// <summary>Scales transform.localScale to endValue.</summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration,
                () => { start = target.localScale; },
                f => { target.localScale = TweenValues.L(start, endValue, f); }));
        }

        /// <summary>Turns transform.eulerAngles to endValue, each axis the short way round (at most 180 degrees).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            Vector3 end = endValue;
            return DOTween.Add(new Tweener(target, duration,
                () =>
                {
                    start = target.eulerAngles;
                    end = new Vector3(start.x + ShortAngle(endValue.x - start.x),
                                      start.y + ShortAngle(endValue.y - start.y),
                                      start.z + ShortAngle(endValue.z - start.z));
                },
                f => { target.eulerAngles = TweenValues.L(start, end, f); }));
        }

        /// <summary>Fades the alpha of material.color to endValue.</summary>
        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            float start = 0f;
            return DOTween.Add(new Tweener(target, duration,
                () => { start = target.color.a; },
                f =>
                {
                    Color c = target.color;
                    c.a = TweenValues.L(start, endValue, f);
                    target.color = c;
                }));
        }

        static float ShortAngle(float delta)
        {
            delta %= 360f;
            if (delta > 180f) delta -= 360f;
            if (delta < -180f) delta += 360f;
            return delta;
        }
    }
}
