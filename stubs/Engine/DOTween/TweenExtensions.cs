// Stands in for DOTween's TweenSettingsExtensions and TweenExtensions: the chained settings and
// controls of a tween or sequence.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        // Every ease runs linear here.
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_delay = delay;
            return t;
        }

        // -1 loops for ever.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.m_loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.m_autoKill = autoKillOnCompletion;
            return t;
        }

        // The end value is added to the start value.
        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.m_relative = true;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onComplete = action;
            return t;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            t.SetFrom();
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.DoAppend(t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            // Join uses the place of the last tween put in, not of an interval. After
            // AppendInterval, a joined tween starts where the previous tween started, while
            // DOTween joins it at the interval's start.
            s.DoJoin(t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.DoInsert(atPosition, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.DoAppendInterval(interval);
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            s.DoPrependInterval(interval);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            t.m_playing = true;
            return t;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            t.DoKill(complete);
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            t.DoRestart(includeDelay, changeDelayTo);
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (!includeLoops || t.m_loops == 1)
            {
                return t.m_duration;
            }
            return t.m_loops < 0 ? float.PositiveInfinity : t.m_duration * t.m_loops;
        }
    }
}
