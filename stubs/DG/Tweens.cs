// Replacement for the DOTween library (not its source): written from its callers in src/.
using System;
using System.Collections.Generic;
using DG.Tweening.Core.Easing;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal Ease ease = Ease.OutQuad;
        internal float duration;
        internal bool complete;

        protected Tween() => DOTween.tweens.Add(this);

        /// <summary>Plays dt more seconds; returns the time left over once complete.</summary>
        internal abstract float advance(float dt);
    }

    public abstract class Tweener : Tween { }

    /// <summary>Plays its appended tweens one after another; left-over time carries into the next.</summary>
    public class Sequence : Tween
    {
        List<Tween> _tweens = new List<Tween>();
        int _current;

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            _tweens.Add(t);
            duration += t.duration;
            return this;
        }

        public float Duration(bool includeLoops = true) => duration;

        internal override float advance(float dt)
        {
            for (; _current < _tweens.Count; _current++)
            {
                dt = _tweens[_current].advance(dt);
                if (!_tweens[_current].complete) return 0;
            }
            complete = true;
            return dt;
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>A value tween: the start is read when it starts, the end worked out from it.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        Func<T1> _getter;
        Action<T1> _setter;
        Func<T1, T1> _endFrom;
        Func<T1, T1, float, T1> _lerp;
        T1 _start, _end;
        float _elapsed = -1;

        internal TweenerCore(Func<T1> getter, Action<T1> setter, Func<T1, T1> endFrom, Func<T1, T1, float, T1> lerp, float duration)
            => (_getter, _setter, _endFrom, _lerp, this.duration) = (getter, setter, endFrom, lerp, duration);

        internal override float advance(float dt)
        {
            if (_elapsed < 0)
            {
                _elapsed = 0;
                _start = _getter();
                _end = _endFrom(_start);
            }
            _elapsed += dt;
            complete = _elapsed + 1e-4f >= duration;
            _setter(complete ? _end : _lerp(_start, _end, EaseCurve.Evaluate(ease, _elapsed / duration)));
            return complete ? Math.Max(0, _elapsed - duration) : 0;
        }
    }
}

namespace DG.Tweening.Core.Easing
{
    internal static class EaseCurve
    {
        internal static float Evaluate(Ease ease, float t) => ease == Ease.Linear ? t : t * (2 - t);
    }
}

namespace DG.Tweening.Plugins
{
    /// <summary>DOJump's path: a straight line plus, for each jump, a parabola of the given height.</summary>
    internal static class JumpPlugin
    {
        internal static Vector3 Evaluate(Vector3 start, Vector3 end, float power, int jumps, float t, bool snapping)
        {
            float u = t * jumps % 1;
            return Snap(Vector3.Lerp(start, end, t) + Vector3.up * (4 * power * u * (1 - u)), snapping);
        }

        internal static Vector3 Snap(Vector3 v, bool snapping) =>
            snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct ColorOptions { }
    public struct VectorOptions { }
}
