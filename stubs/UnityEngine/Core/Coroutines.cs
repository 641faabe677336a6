// Stand-in for Unity's coroutine and Invoke machinery: yield instructions and the scheduler the frame loop runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, stopped;
        internal int yieldFrame;
        internal Scheduler.Wait wait;
        internal float until;
        internal object waitOn;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// This derives from YieldInstruction here, not from CustomYieldInstruction as in Unity, so it
    /// has no keepWaiting and is not an IEnumerator.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Only isDone is offered here, while Unity's AsyncOperation also has progress,
    /// allowSceneActivation and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool isDone => done;
    }

    internal static class Scheduler
    {
        internal enum Wait { Frame, Seconds, Realtime, EndOfFrame, Routine, Async }

        class Invocation { public MonoBehaviour target; public string name; public float due; public bool cancelled; }

        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();

        internal static void Clear() { running.Clear(); invokes.Clear(); }

        internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (mb.destroyed || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, name = name };
            co.stack.Push(routine);
            running.Add(co);
            Resume(co);
            return co;
        }

        // Runs the coroutine to its next yield and records what it waits for.
        static void Resume(Coroutine co)
        {
            while (!co.stopped)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { EngineLoop.Report(e); Remove(co); return; }
                if (co.stopped) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count > 0) continue;
                    co.done = true;
                    running.Remove(co);
                    foreach (var w in running.Where(w => w.wait == Wait.Routine && w.waitOn == co).ToList())
                        if (!w.stopped) Resume(w);
                    return;
                }
                co.yieldFrame = Time.frameCount;
                co.waitOn = null;
                switch (top.Current)
                {
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case Coroutine c when c.done: continue;
                    case Coroutine c: co.wait = Wait.Routine; co.waitOn = c; return;
                    case WaitForSeconds w: co.wait = Wait.Seconds; co.until = Time.time + w.seconds; return;
                    case WaitForSecondsRealtime w: co.wait = Wait.Realtime; co.until = Time.realtimeSinceStartup + w.waitTime; return;
                    case WaitForEndOfFrame _: co.wait = Wait.EndOfFrame; return;
                    case AsyncOperation op: co.wait = Wait.Async; co.waitOn = op; return;
                    default: co.wait = Wait.Frame; return;
                }
            }
        }

        static void Remove(Coroutine co) { co.stopped = true; running.Remove(co); }

        internal static void Stop(MonoBehaviour mb, Func<Coroutine, bool> match)
        {
            foreach (var co in running.Where(c => c.owner == (object)mb && match(c)).ToList()) Remove(co);
        }

        // After Update: resumes coroutines whose wait is over (never in the frame they yielded).
        internal static void RunCoroutines()
        {
            foreach (var co in running.ToList())
            {
                if (co.stopped || co.yieldFrame >= Time.frameCount) continue;
                bool ready = co.wait switch
                {
                    Wait.Frame => true,
                    Wait.Seconds => Time.time >= co.until,
                    Wait.Realtime => Time.realtimeSinceStartup >= co.until,
                    Wait.Routine => ((Coroutine)co.waitOn).done,
                    Wait.Async => ((AsyncOperation)co.waitOn).isDone,
                    _ => false
                };
                if (ready) Resume(co);
            }
        }

        internal static void RunEndOfFrame()
        {
            foreach (var co in running.Where(c => c.wait == Wait.EndOfFrame).ToList())
                if (!co.stopped) Resume(co);
        }

        internal static void Invoke(MonoBehaviour mb, string name, float time)
        {
            invokes.Add(new Invocation { target = mb, name = name, due = Time.time + time });
        }

        internal static void RunInvokes()
        {
            foreach (var inv in invokes.ToList())
            {
                if (inv.cancelled || inv.due > Time.time) continue;
                if (inv.target.destroyed) { inv.cancelled = true; continue; }
                inv.cancelled = true;
                if (EngineLoop.FindMethod(inv.target.GetType(), inv.name, 0) is var m && m != null) EngineLoop.Invoke(inv.target, m, null);
                else Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.name + " couldn't be called.");
            }
            invokes.RemoveAll(i => i.cancelled);
        }

        internal static void CancelInvoke(MonoBehaviour mb)
        {
            foreach (var i in invokes) if (i.target == (object)mb) i.cancelled = true;
        }
    }
}
