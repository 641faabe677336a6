// Stand-in for DOTween's Ease enum: the easing curves the game uses, with their usual formulas.
namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, OutBack, InOutBack }

    static class EaseCurve
    {
        const float Overshoot = 1.70158f;

        // Maps linear progress t (0..1) to eased progress; the Back curves overshoot past 1.
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
                case Ease.InOutBack:
                    float s = Overshoot * 1.525f;
                    t *= 2f;
                    if (t < 1f)
                        return 0.5f * (t * t * ((s + 1f) * t - s));
                    t -= 2f;
                    return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
                default: // OutQuad, DOTween's default ease
                    return -t * (t - 2f);
            }
        }
    }
}
