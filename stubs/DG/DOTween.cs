// Replacement for the DOTween library (not its source): written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();

        public static TweenerCore<Color, Color, ColorOptions> To(Func<Color> getter, Action<Color> setter, Color endValue, float duration) =>
            new TweenerCore<Color, Color, ColorOptions>(getter, setter, start => endValue, Color.Lerp, duration);

        /// <summary>Tweens only the alpha: the end is the start colour with the given alpha.</summary>
        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(Func<Color> getter, Action<Color> setter, float endValue, float duration) =>
            new TweenerCore<Color, Color, ColorOptions>(getter, setter, start => new Color(start.r, start.g, start.b, endValue), Color.Lerp, duration);

        public static Sequence Sequence() => new Sequence();

        /// <summary>Called by the engine stand-in once a frame, after nav agents and before coroutines.</summary>
        internal static void step(float deltaTime)
        {
            foreach (Tween t in tweens.ToList())
            {
                t.advance(deltaTime);
                if (t.complete) tweens.Remove(t);
            }
        }

        /// <summary>Drops every tween (Engine.Reset).</summary>
        internal static void clear() => tweens.Clear();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>A marker only: the blendable callers add up their own changes.</summary>
        public static T Blendable<T>(this T t) where T : Tween => t;
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) =>
            new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.localScale, x => target.localScale = x,
                start => Vector3.one * endValue, Vector3.Lerp, duration).SetTarget(target);

        /// <summary>Moves linearly to the end while y arcs jumpPower high per jump; snapping rounds to whole numbers.</summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.position, x => target.position = x,
                start => JumpPlugin.Snap(endValue, snapping),
                (start, end, t) => JumpPlugin.Evaluate(start, end, jumpPower, numJumps, t, snapping), duration)
                .SetTarget(target).SetEase(Ease.Linear);
    }
}
