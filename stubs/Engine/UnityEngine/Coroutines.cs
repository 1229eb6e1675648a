// Stand-in for the Unity engine's coroutines and yield instructions (UnityEngine.Coroutine,
// YieldInstruction, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction) and Time.
// A coroutine runs at once to its first yield, then on the frame loop (EngineLoop):
//   null or any other object: the next frame;  WaitForSeconds: scaled time;
//   WaitForEndOfFrame: the end of this frame;  a Coroutine: until it has finished;
//   an IEnumerator: runs nested, to its end.  A CustomYieldInstruction is an IEnumerator that
//   waits a frame at a time while keepWaiting is true: WWW derives from it and returns !isDone.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal readonly string m_methodName;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        object m_waitFor;
        int m_frame;
        float m_resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_owner = owner;
            m_routine = routine;
            m_methodName = methodName;
            m_stack.Push(routine);
        }

        internal bool atEndOfFrame { get { return m_waitFor is WaitForEndOfFrame; } }

        internal bool Ready(bool endOfFrame)
        {
            if (m_done) return false;
            if (endOfFrame) return atEndOfFrame && Time.frameCount >= m_frame;
            if (atEndOfFrame || Time.frameCount <= m_frame) return false;
            if (m_waitFor is WaitForSeconds) return Time.time >= m_resumeAt;
            if (m_waitFor is Coroutine other) return other.m_done;
            return true;
        }

        // Runs to the next yield that waits; marks the coroutine done at its end.
        internal void Advance()
        {
            while (m_stack.Count > 0 && !m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                if (m_done) return;
                if (!more) { m_stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested) { m_stack.Push(nested); continue; }
                m_waitFor = current;
                m_frame = Time.frameCount;
                if (current is WaitForSeconds wait) m_resumeAt = Time.time + wait.m_seconds;
                return;
            }
            m_done = true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }
}
