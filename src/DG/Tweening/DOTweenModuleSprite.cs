using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

#pragma warning disable 1591
namespace DG.Tweening
{
    public static class DOTweenModuleSprite
    {
        #region Shortcuts

        /// <summary>Tweens a SpriteRenderer's color to the given value.
        /// Also stores the SpriteRenderer as the tween's target so it can be used for filtered operations</summary>
        /// <param name="endValue">The end value to reach</param><param name="duration">The duration of the tween</param>
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
        { return DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target); }

        /// <summary>Tweens a SpriteRenderer’s alpha color to the given value. 
        /// Also stores the SpriteRenderer as the tween's target so it can be used for filtered operations</summary>
        /// <param name="endValue">The end value to reach (goes from 0 to 1)</param>
        /// <param name="duration">The duration of the tween</param>
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        { return DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target); }

        /// <summary>Tweens a SpriteRenderer's color using the given gradient
        /// (NOTE 1: only uses the colors of the gradient, not the alphas - NOTE 2: creates a Sequence, not a Tweener).
        /// Also stores the SpriteRenderer as the tween's target so it can be used for filtered operations</summary>
        /// <param name="gradient">The gradient to use</param>
        /// <param name="duration">The duration of the tween</param>
        public static Sequence DOGradientColor(this SpriteRenderer target, Gradient gradient, float duration)
        {
            // Keys become consecutive linear DOColor steps. Only key colors are used, not alphas.
            Sequence s = DOTween.Sequence();
            GradientColorKey[] colors = gradient.colorKeys;
            int len = colors.Length;
            for (int i = 0; i < len; ++i) {
                GradientColorKey c = colors[i];
                // A first key at time 0 or earlier is applied at once, not tweened.
                if (i == 0 && c.time <= 0) {
                    target.color = c.color;
                    continue;
                }
                // Each step takes duration times the gap from the previous key. The last step
                // takes what remains, so the total equals duration. For example, duration 2 with
                // keys at 0, 0.25 and 1: the first is set, the next takes 0.5, the last 1.5.
                float colorDuration = i == len - 1
                    ? duration - s.Duration(false) // Verifies that total duration is correct
                    : duration * (i == 0 ? c.time : c.time - colors[i - 1].time);
                s.Append(target.DOColor(c.color, colorDuration).SetEase(Ease.Linear));
            }
            return s;
        }

        /// <summary>Tweens a SpriteRenderer's color to the given value, in a way that allows other DOBlendableColor tweens to work together on the same target,
        /// instead than fight each other as multiple DOColor would do.
        /// Also stores the SpriteRenderer as the tween's target so it can be used for filtered operations</summary>
        /// <param name="endValue">The value to tween to</param><param name="duration">The duration of the tween</param>
        public static Tweener DOBlendableColor(this SpriteRenderer target, Color endValue, float duration)
        {
            // Tweens the offset from the current color instead of the color itself. Each update
            // adds only the change since the last update, so several blendable tweens add up
            // instead of overwriting each other. For example, red 0.2 to 1.0 tweens an offset of
            // 0.8; at halfway, 0.4 has been added.
            endValue = endValue - target.color;
            Color to = new Color(0, 0, 0, 0);
            return DOTween.To(() => to, x => {
                    Color diff = x - to;
                    to = x;
                    target.color += diff;
                }, endValue, duration)
                .Blendable().SetTarget(target);
        }

        #endregion
    }
}
