// Stand-in for the DOTween library (no registry serves it): the shortcuts the scripts call. A kept
// object's Update moves each tween's target frame by frame, then calls its completion; -1 loops
// forever, and a tween ends with its target.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        OutQuad,
        Linear,
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    public sealed class Tweener
    {
        public TweenCallback onComplete;

        internal readonly Component target;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool paused;
        private readonly Vector3 from;
        private readonly Vector3 to;
        private readonly float duration;
        private readonly Action<Vector3> set;
        private float elapsed;

        internal Tweener(Component target, Vector3 from, Vector3 to, float duration, Action<Vector3> set)
        {
            this.target = target;
            this.from = from;
            this.to = to;
            this.duration = duration;
            this.set = set;
            TweenRunner.Add(this);
        }

        /// <summary>Moves the target on by the frame's time; true once the tween is over.</summary>
        internal bool Step(float deltaTime)
        {
            if (target == null)
            {
                return true;
            }
            if (paused)
            {
                return false;
            }
            elapsed += deltaTime;
            int loop = duration > 0 ? (int)(elapsed / duration) : int.MaxValue;
            bool done = loops >= 0 && loop >= loops;
            float p = done || duration <= 0 ? 1 : elapsed / duration - loop;
            if (loopType == LoopType.Yoyo && (done ? loops - 1 : loop) % 2 == 1)
            {
                p = 1 - p;
            }
            set(from + (to - from) * (ease == Ease.Linear ? p : p * (2 - p)));
            if (done)
            {
                onComplete?.Invoke();
            }
            return done;
        }
    }

    /// <summary>The kept object whose Update runs the tweens, as DOTween makes one.</summary>
    internal sealed class TweenRunner : MonoBehaviour
    {
        private static TweenRunner runner;
        private static readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (runner == null)
            {
                runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
                DontDestroyOnLoad(runner);
            }
            tweens.Add(tween);
        }

        internal static int Pause(Component target)
        {
            List<Tweener> paused = tweens.Where(t => t.target == target).ToList();
            paused.ForEach(t => t.paused = true);
            return paused.Count;
        }

        internal static int Kill(Component target)
        {
            return tweens.RemoveAll(t => t.target == target);
        }

        private void Update()
        {
            foreach (Tweener tween in tweens.ToList().Where(t => t.Step(Time.deltaTime)))
            {
                tweens.Remove(tween);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOValue(this Slider target, float endValue, float duration)
        {
            return new Tweener(target, new Vector3(target.value, 0, 0), new Vector3(endValue, 0, 0), duration, v => target.value = v.x);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, target.localPosition, new Vector3(endValue, 0, 0), duration, v => target.localPosition.x = v.x);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, target.localPosition, new Vector3(0, endValue, 0), duration, v => target.localPosition.y = v.y);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, target.localPosition, endValue, duration, v => target.localPosition = v);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, target.localEulerAngles, endValue, duration, v => target.localEulerAngles = v);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, target.localScale, new Vector3(endValue, endValue, endValue), duration, v => target.localScale = v);
        }

        public static int DOPause(this Component target)
        {
            return TweenRunner.Pause(target);
        }

        public static int DOKill(this Component target)
        {
            return TweenRunner.Kill(target);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Tweener SetLoops(this Tweener tween, int loops, LoopType loopType = LoopType.Restart)
        {
            tween.loops = loops;
            tween.loopType = loopType;
            return tween;
        }

        public static Tweener SetEase(this Tweener tween, Ease ease)
        {
            tween.ease = ease;
            return tween;
        }

        public static Tweener OnComplete(this Tweener tween, TweenCallback action)
        {
            tween.onComplete = action;
            return tween;
        }
    }
}
