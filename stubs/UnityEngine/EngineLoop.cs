// Stand-in for Unity's player loop: not a Unity API. The host installs Context on its thread and calls Step once a frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                lock (posted) posted.Enqueue((d, state));
            }
        }

        private static readonly Queue<(SendOrPostCallback, object)> posted = new Queue<(SendOrPostCallback, object)>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> starting = new List<Component>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        private static int frame;

        /// <summary>The main thread's context: an await in game code comes back inside Step.</summary>
        public static SynchronizationContext Context { get; } = new LoopContext();

        /// <summary>One frame: posted continuations, Start, Update, coroutines.</summary>
        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            int count;
            lock (posted) count = posted.Count;
            for (; count > 0; count--)
            {
                (SendOrPostCallback d, object state) next;
                lock (posted) next = posted.Dequeue();
                next.d(next.state);
            }
            foreach (var c in starting.ToArray().Where(c => c.enabledNow))
            {
                starting.Remove(c);
                c.started = true;
                c.Call("Start");
            }
            // Only Start and Update are called; Unity's FixedUpdate and LateUpdate never run in
            // this loop.
            foreach (var c in objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToArray()))
            {
                if (c.started && c.enabledNow) c.Call("Update");
            }
            foreach (var r in routines.ToArray())
            {
                if (!routines.Contains(r)) continue;
                if (!ReferenceEquals(r.owner, null) && !(r.owner && r.owner.gameObject.activeInHierarchy)) routines.Remove(r);
                else if (r.frame != frame && Time.time >= r.waitUntil) Advance(r);
            }
        }

        /// <summary>Empties the scene: destroys every live object and drops what was pending.</summary>
        public static void Clear()
        {
            while (objects.Count > 0)
            {
                Object.Destroy(objects[0]);
            }
            starting.Clear();
            routines.Clear();
            lock (posted) posted.Clear();
            Resources.UnloadUnusedAssets();
        }

        internal static Coroutine Run(IEnumerator routine) => Run(new Coroutine { routine = routine });

        internal static Coroutine Run(Coroutine r)
        {
            routines.Add(r);
            Advance(r);
            return r;
        }

        private static void Advance(Coroutine r)
        {
            r.frame = frame;
            // Any yielded value other than WaitForSeconds, including a nested IEnumerator or an
            // AsyncOperation, waits just one frame here, whereas Unity would run the nested
            // routine or wait for the operation to finish.
            if (!r.routine.MoveNext()) routines.Remove(r);
            else r.waitUntil = r.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }
}
