// A small working replacement for DOTween (DG.Tweening), which no registry serves: the tweens the
// game starts, eased for real and advanced every frame by a runner object that survives scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { OutQuad, OutBack }

    public class Tween
    {
        private static readonly List<Tween> running = new List<Tween>();
        private static Runner runner;
        private readonly UnityEngine.Object target;
        private readonly Action<float> apply;
        private readonly float from, to, duration;
        private float elapsed;
        private Ease ease = Ease.OutQuad;
        private bool unscaled;

        internal Tween(UnityEngine.Object target, float from, float to, float duration, Action<float> apply)
        {
            (this.target, this.from, this.to, this.duration, this.apply) = (target, from, to, duration, apply);
            if (!runner)
            {
                GameObject host = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(host);
                runner = host.AddComponent<Runner>();
            }
            running.Add(this);
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>True runs the tween on unscaled time.</summary>
        public Tween SetUpdate(bool isIndependentUpdate)
        {
            unscaled = isIndependentUpdate;
            return this;
        }

        private float Eased(float t)
        {
            const float overshoot = 1.70158f;
            float u = t - 1;
            return ease == Ease.OutBack ? u * u * ((overshoot + 1) * u + overshoot) + 1 : t * (2 - t);
        }

        private class Runner : MonoBehaviour
        {
            private void Update()
            {
                foreach (Tween tween in running.ToArray())
                {
                    // A tween whose target is destroyed is dropped.
                    if (!tween.target)
                    {
                        running.Remove(tween);
                        continue;
                    }
                    tween.elapsed += tween.unscaled ? Engine.FrameTime : Time.deltaTime;
                    tween.apply(tween.from + (tween.to - tween.from) * tween.Eased(Mathf.Clamp01(tween.elapsed / tween.duration)));
                    if (tween.elapsed >= tween.duration) running.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Starts from localScale.x on all three axes, so a non-uniform scale snaps to uniform at
        /// once. DOTween's DOScale tweens each axis from its own current value.
        /// </summary>
        public static Tween DOScale(this Transform target, float endValue, float duration)
            => new Tween(target, target.localScale.x, endValue, duration, v => target.localScale = new Vector3(v, v, v));

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
            => new Tween(target, target.alpha, endValue, duration, v => target.alpha = v);
    }
}
