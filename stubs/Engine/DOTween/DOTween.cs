// Stands in for DOTween (DG.Tweening), the tween engine: the tweens and sequences that the game
// starts run on the engine's frame clock, reach their end values and call their callbacks. Every
// ease runs linear.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        OutQuad,
        InCubic,
        InOutCubic,
        OutExpo,
        OutElastic
    }

    public static class DOTween
    {
        // The playing tweens that are not inside a sequence, in the order they were made.
        private static readonly List<Tween> s_tweens = new List<Tween>();

        static DOTween()
        {
            EngineLoop.Frame += () => Update(Time.deltaTime);
            EngineLoop.Resetting += () => s_tweens.Clear();
        }

        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            Add(sequence);
            return sequence;
        }

        internal static void Add(Tween tween)
        {
            if (!s_tweens.Contains(tween))
            {
                s_tweens.Add(tween);
            }
        }

        internal static void Remove(Tween tween)
        {
            s_tweens.Remove(tween);
        }

        // Runs once a frame. Tweens made during the pass start on the next frame.
        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in s_tweens.ToArray())
            {
                if (tween.m_active)
                {
                    tween.Update(deltaTime);
                }
            }
        }

        internal static int Kill(object target, bool complete)
        {
            int killed = 0;
            foreach (Tween tween in s_tweens.ToArray())
            {
                if (tween.m_active && ReferenceEquals(tween.m_target, target))
                {
                    tween.DoKill(complete);
                    killed++;
                }
            }
            return killed;
        }

        // As DOTween's safe mode does, an error in a callback is logged and the tweens go on.
        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}

// The game names these namespaces in using directives only. A namespace needs a type to reach
// another assembly, so each holds an empty internal one.
namespace DG.Tweening.Plugins
{
    internal static class Namespace
    {
    }
}

namespace DG.Tweening.Plugins.Options
{
    internal static class Namespace
    {
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    internal static class Namespace
    {
    }
}
