// Stand-in for the Unity player's frame loop. One frame (Step):
//   Time advances; Start for each enabled active script that has not started; Update; due
//   Invoke/InvokeRepeating calls; coroutines waiting for the next frame, for seconds or for another
//   coroutine; the Frame event (tweens, network); LateUpdate; coroutines waiting for the end of the
//   frame; then the objects given to Destroy are destroyed.
// Tests call Step on a manual clock; the Player calls RunRealTime.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
        }

        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_invokes = new List<Invocation>();
        internal static readonly List<Object> s_destroyQueue = new List<Object>();

        // Raised once a frame, after Update and the coroutines, before LateUpdate.
        public static event Action Frame;
        // Raised by Reset, after the objects are gone: other stand-ins clear their state here.
        public static event Action Resetting;

        public static bool quitRequested { get; private set; }

        #region Frames

        public static void Step(float seconds)
        {
            Time.frameCount++;
            Time.unscaledTime += seconds;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (Component c in Scripts())
                if (!c.m_started && c.m_enabledCalled && !c.m_destroyed)
                {
                    c.m_started = true;
                    if (Messages.Call(c, "Start") is System.Collections.IEnumerator routine)
                        ((MonoBehaviour)c).StartCoroutine(routine);
                }
            foreach (Component c in Scripts())
                if (c.m_started && c.m_enabledCalled && !c.m_destroyed) Messages.Call(c, "Update");

            RunInvokes();
            foreach (Coroutine routine in s_coroutines.ToArray())
                if (routine.Ready(false)) routine.Advance();
            if (Frame != null)
                foreach (Action hook in Frame.GetInvocationList())
                {
                    try { hook(); }
                    catch (Exception e) { Debug.LogException(e); }
                }

            foreach (Component c in Scripts())
                if (c.m_started && c.m_enabledCalled && !c.m_destroyed) Messages.Call(c, "LateUpdate");
            foreach (Coroutine routine in s_coroutines.ToArray())
                if (routine.Ready(true)) routine.Advance();
            s_coroutines.RemoveAll(c => c.m_done);

            while (s_destroyQueue.Count > 0)
            {
                Object[] queue = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (Object obj in queue) Object.DestroyImmediate(obj);
            }
        }

        // Runs frames of frameSeconds until seconds have passed (tests).
        public static void Run(float seconds, float frameSeconds = 1f / 30f)
        {
            for (float t = 0f; t < seconds - 1e-4f; t += frameSeconds) Step(frameSeconds);
        }

        // Runs frames in real time until quit or until betweenFrames returns false; betweenFrames
        // runs on the same thread after each frame (the Player reads its commands there).
        public static void RunRealTime(Func<bool> betweenFrames, int framesPerSecond = 30)
        {
            var clock = Stopwatch.StartNew();
            double last = 0;
            while (!quitRequested)
            {
                double now = clock.Elapsed.TotalSeconds;
                Step((float)(now - last));
                last = now;
                if (!betweenFrames()) break;
                int sleep = (int)(1000.0 / framesPerSecond - (clock.Elapsed.TotalSeconds - now) * 1000);
                if (sleep > 0) Thread.Sleep(sleep);
            }
        }

        // Every script of an active object: root objects in creation order, each with its
        // children in sibling order.
        static List<Component> Scripts()
        {
            var scripts = new List<Component>();
            foreach (GameObject go in GameObject.s_all)
                if (go.transform.m_parent == null) Collect(go, scripts);
            return scripts;
        }

        static void Collect(GameObject go, List<Component> scripts)
        {
            if (!go.m_activeSelf || go.m_destroyed) return;
            foreach (Component c in go.m_components)
                if (c is MonoBehaviour) scripts.Add(c);
            foreach (Transform child in go.transform.m_children) Collect(child.gameObject, scripts);
        }

        static void RunInvokes()
        {
            foreach (Invocation invocation in s_invokes.ToArray())
            {
                if (Time.time < invocation.due || !s_invokes.Contains(invocation)) continue;
                if (invocation.repeat > 0f) invocation.due += invocation.repeat;
                else s_invokes.Remove(invocation);
                if (!invocation.owner) continue;
                if (Messages.Find(invocation.owner.GetType(), invocation.method, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + invocation.owner.GetType().Name + "." + invocation.method + " couldn't be called.");
                else Messages.Call(invocation.owner, invocation.method);
            }
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in s_coroutines)
                if (which(c)) c.m_done = true;
        }

        // A destroyed component stops its coroutines and invokes.
        internal static void Forget(Component c)
        {
            StopCoroutines(routine => routine.m_owner == c);
            s_invokes.RemoveAll(i => i.owner == c);
        }

        #endregion

        #region Application messages

        public static void SendApplicationPause(bool paused) { SendToAll("OnApplicationPause", paused); }
        public static void SendApplicationFocus(bool focused) { SendToAll("OnApplicationFocus", focused); }

        // Application.Quit: OnApplicationQuit, then the real-time loop ends.
        public static void Quit()
        {
            SendToAll("OnApplicationQuit", null);
            quitRequested = true;
        }

        static void SendToAll(string message, object arg)
        {
            foreach (Component c in Scripts())
                if (c.m_enabledCalled) Messages.Call(c, message, arg, arg != null);
        }

        #endregion

        // Destroys every object and clears the clock, coroutines, invokes and the quit request.
        public static void Reset()
        {
            foreach (GameObject go in GameObject.s_all.ToArray())
                if (go.transform.m_parent == null) Object.DestroyImmediate(go);
            GameObject.s_all.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroyQueue.Clear();
            Time.time = Time.deltaTime = Time.unscaledTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            quitRequested = false;
            Resetting?.Invoke();
        }
    }
}
