// Stand-in for DOTween (DG.Tweening): the ease curves (DG.Tweening.Core). DG.Tweening.Plugins.Options,
// which the scripts import and use nothing from, holds one marker type so that the `using` compiles.
using System;

namespace DG.Tweening.Core
{
    internal static class EaseCurves
    {
        // x is the normalised time (0..1); duration and period are in seconds (elastic only).
        internal static float Evaluate(Ease ease, float x, float duration, float amplitude, float period)
        {
            if (x <= 0) return 0;
            if (x >= 1) return 1;
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.OutQuad: return x * (2 - x);
                case Ease.InCirc: return 1 - Sqrt(1 - x * x);
                case Ease.OutCirc: return Sqrt(1 - (x - 1) * (x - 1));
                case Ease.InOutCirc:
                    return x < 0.5f ? (1 - Sqrt(1 - 4 * x * x)) / 2 : (Sqrt(1 - (2 - 2 * x) * (2 - 2 * x)) + 1) / 2;
                case Ease.InOutCubic:
                    return x < 0.5f ? 4 * x * x * x : 1 - (2 - 2 * x) * (2 - 2 * x) * (2 - 2 * x) / 2;
                case Ease.InOutExpo:
                    return x < 0.5f ? Pow2(20 * x - 10) / 2 : (2 - Pow2(10 - 20 * x)) / 2;
                case Ease.InOutBounce:
                    return x < 0.5f ? (1 - OutBounce(1 - 2 * x)) / 2 : (1 + OutBounce(2 * x - 1)) / 2;
                case Ease.InOutElastic: return InOutElastic(x, duration, amplitude, period);
                default: return x;
            }
        }

        static float Sqrt(float v) => (float)Math.Sqrt(Math.Max(0f, v));
        static float Pow2(float v) => (float)Math.Pow(2, v);

        static float OutBounce(float x)
        {
            const float n = 7.5625f, d = 2.75f;
            if (x < 1 / d) return n * x * x;
            if (x < 2 / d) { x -= 1.5f / d; return n * x * x + 0.75f; }
            if (x < 2.5f / d) { x -= 2.25f / d; return n * x * x + 0.9375f; }
            x -= 2.625f / d; return n * x * x + 0.984375f;
        }

        // Decaying sine on both halves; amplitude (>= 1) scales the swing, period is the
        // oscillation length in seconds (0: 0.45 of the duration).
        static float InOutElastic(float x, float duration, float amplitude, float period)
        {
            float d = duration > 0 ? duration : 1;
            float p = period > 0 ? period : d * 0.45f;
            float a = amplitude, s;
            if (a < 1) { a = 1; s = p / 4; }
            else s = p / (2 * (float)Math.PI) * (float)Math.Asin(1 / a);
            float t = 2 * x - 1;
            float w = (float)Math.Sin((t * d - s) * 2 * Math.PI / p);
            return t < 0 ? -0.5f * a * Pow2(10 * t) * w : 0.5f * a * Pow2(-10 * t) * w + 1;
        }
    }
}

namespace DG.Tweening.Plugins.Options { internal static class NamespaceMarker { } }
