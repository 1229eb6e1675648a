// Stands in for DOTween's Tween, Tweener and Sequence: a tween waits out its delay, takes its start
// value when it starts, moves linearly to its end value, loops, then completes and calls
// OnComplete. A sequence plays the tweens placed in it on one timeline.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object m_target;
        internal float m_duration;
        internal float m_delay;
        internal int m_loops = 1;
        internal bool m_autoKill = true;
        internal bool m_relative;
        internal TweenCallback m_onComplete;

        internal bool m_active = true;
        internal bool m_playing = true;
        internal bool m_started;
        internal bool m_complete;
        internal float m_elapsedDelay;
        internal float m_position;
        internal int m_completedLoops;

        internal Sequence m_parent;
        internal float m_sequencedPosition;

        // Takes the start values; called once, when the tween first plays.
        internal abstract void Startup();

        // Sets the target to the value at a time of one loop. False once the target is destroyed.
        internal abstract bool Goto(float position);

        internal void Update(float deltaTime)
        {
            if (!m_playing || m_complete)
            {
                return;
            }
            if (m_elapsedDelay < m_delay)
            {
                m_elapsedDelay += deltaTime;
                if (m_elapsedDelay < m_delay)
                {
                    return;
                }
                deltaTime = m_elapsedDelay - m_delay;
                m_elapsedDelay = m_delay;
            }
            if (!m_started)
            {
                m_started = true;
                Startup();
            }

            m_position += deltaTime;
            while (m_position >= m_duration)
            {
                m_completedLoops++;
                if (m_loops >= 0 && m_completedLoops >= m_loops)
                {
                    Complete();
                    return;
                }
                if (!Goto(m_duration) || !Goto(0f))
                {
                    DoKill(false);
                    return;
                }
                m_position -= m_duration;
                if (m_duration <= 0f)
                {
                    return;
                }
            }
            if (!Goto(m_position))
            {
                DoKill(false);
            }
        }

        void Complete()
        {
            m_position = m_duration;
            if (!Goto(m_duration))
            {
                DoKill(false);
                return;
            }
            m_complete = true;
            DOTween.Call(m_onComplete);
            if (m_autoKill)
            {
                DoKill(false);
            }
        }

        internal void DoKill(bool complete)
        {
            if (!m_active || m_parent != null)
            {
                return;
            }
            if (complete && !m_complete)
            {
                if (!m_started)
                {
                    m_started = true;
                    Startup();
                }
                m_complete = true;
                m_position = m_duration;
                if (Goto(m_duration))
                {
                    DOTween.Call(m_onComplete);
                }
            }
            m_active = false;
            DOTween.Remove(this);
        }

        internal void DoRestart(bool includeDelay, float changeDelayTo)
        {
            if (!m_active || m_parent != null)
            {
                return;
            }
            if (changeDelayTo >= 0f)
            {
                m_delay = changeDelayTo;
            }
            if (m_started)
            {
                Goto(0f);
            }
            m_elapsedDelay = includeDelay ? 0f : m_delay;
            m_position = 0f;
            m_completedLoops = 0;
            m_complete = false;
            m_playing = true;
            DOTween.Add(this);
        }
    }

    public class Tweener : Tween
    {
        private readonly Func<Vector3> m_getter;
        private readonly Action<Vector3> m_setter;
        private Vector3 m_start;
        private Vector3 m_end;
        private bool m_startSet;

        internal Tweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            m_target = target;
            m_getter = getter;
            m_setter = setter;
            m_end = endValue;
            m_duration = duration;
            DOTween.Add(this);
        }

        internal override void Startup()
        {
            if (!m_startSet)
            {
                m_start = m_getter();
                m_startSet = true;
            }
            if (m_relative)
            {
                m_end = m_start + m_end;
            }
        }

        internal override bool Goto(float position)
        {
            UnityEngine.Object unityTarget = m_target as UnityEngine.Object;
            if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
            {
                return false;
            }
            float t = m_duration > 0f ? position / m_duration : 1f;
            m_setter(t >= 1f ? m_end : m_start + (m_end - m_start) * Mathf.Max(0f, t));
            return true;
        }

        // The tween runs from the given value to the current one, and the target jumps there now.
        internal void SetFrom()
        {
            m_start = m_end;
            m_startSet = true;
            m_end = m_getter();
            m_setter(m_start);
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<Tween> m_children = new List<Tween>();
        private float m_lastInsertTime;
        private float m_lastPosition;

        internal Sequence()
        {
        }

        internal void DoInsert(float atPosition, Tween tween)
        {
            DOTween.Remove(tween);
            tween.m_parent = this;
            tween.m_sequencedPosition = atPosition;
            m_children.Add(tween);
            m_lastInsertTime = atPosition;
            // A child counts as one loop here, because its loops are read neither into the
            // sequence's length nor by Goto; DOTween plays a nested tween's finite loops inside
            // the sequence.
            m_duration = Mathf.Max(m_duration, atPosition + tween.m_duration);
        }

        internal void DoAppend(Tween tween)
        {
            DoInsert(m_duration, tween);
        }

        internal void DoJoin(Tween tween)
        {
            DoInsert(m_lastInsertTime, tween);
        }

        internal void DoAppendInterval(float interval)
        {
            m_duration += interval;
        }

        internal void DoPrependInterval(float interval)
        {
            foreach (Tween child in m_children)
            {
                child.m_sequencedPosition += interval;
            }
            m_lastInsertTime += interval;
            m_duration += interval;
        }

        internal override void Startup()
        {
        }

        internal override bool Goto(float position)
        {
            if (position < m_lastPosition)
            {
                // Back to the start: the children that have played go back to their start values,
                // last placed first.
                for (int i = m_children.Count - 1; i >= 0; i--)
                {
                    Tween child = m_children[i];
                    if (child.m_started)
                    {
                        child.m_complete = false;
                        if (!child.Goto(0f))
                        {
                            return false;
                        }
                    }
                }
            }
            m_lastPosition = position;

            foreach (Tween child in m_children)
            {
                // At the sequence's end every child is at its own end.
                float local = position >= m_duration ? child.m_duration : position - child.m_sequencedPosition;
                if (local < 0f || child.m_complete)
                {
                    continue;
                }
                if (!child.m_started)
                {
                    child.m_started = true;
                    child.Startup();
                }
                if (!child.Goto(Mathf.Min(local, child.m_duration)))
                {
                    return false;
                }
                if (local >= child.m_duration)
                {
                    child.m_complete = true;
                    DOTween.Call(child.m_onComplete);
                }
            }
            return true;
        }
    }
}
