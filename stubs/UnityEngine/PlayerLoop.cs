// Stand-in for the Unity engine's player loop: the lifecycle messages as Unity sends them (Awake, OnEnable, Start,
// Update, OnGUI, OnDisable, OnDestroy), game time, and the one thread that runs frames and async continuations.
// The host (examples/Expedition) runs each frame with that frame's input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<(float due, TaskCompletionSource<bool> done, Object owner)> timers = new List<(float, TaskCompletionSource<bool>, Object)>();
        static readonly FrameContext context = new FrameContext();

        /// <summary>The labels of the OnGUI buttons of the last frame.</summary>
        public static IReadOnlyList<string> guiButtons => GUI.drawn;

        /// <summary>Nothing waits on game time or on the frame thread.</summary>
        public static bool idle => timers.Count == 0 && context.queue.Count == 0;

        /// <summary>Runs one frame of 0.1 seconds: this frame's key, pointer press and OnGUI button, then the
        /// events (such as a click) that the frame's input gives.</summary>
        public static void Frame(KeyCode key = KeyCode.None, Vector3? pointerDown = null, string guiButton = null, Action events = null)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Input.keyDown = key;
            Input.pointerDown = pointerDown != null;
            if (pointerDown != null) Input.mousePosition = pointerDown.Value;
            GUI.pressed = guiButton;
            Time.deltaTime = 0.1f;
            Time.time += Time.deltaTime;
            foreach (var timer in timers.Where(t => t.due <= Time.time).ToList())
            {
                timers.Remove(timer);
                if (timer.owner is null || timer.owner) timer.done.SetResult(true);
            }
            context.Run();
            events?.Invoke();
            List<Component> active = Active().ToList();
            foreach (Component c in active.Where(c => !c.started)) { c.started = true; Send(c, "Start"); }
            foreach (Component c in active) if (c.gameObject.live) Send(c, "Update");
            GUI.drawn.Clear();
            foreach (Component c in active) if (c.gameObject.live) Send(c, "OnGUI");
            context.Run();
            Input.keyDown = KeyCode.None;
            Input.pointerDown = false;
            GUI.pressed = null;
        }

        internal static Task Delay(float seconds, Object owner)
        {
            var done = new TaskCompletionSource<bool>();
            timers.Add((Time.time + seconds, done, owner));
            return done.Task;
        }

        /// <summary>The components of active objects, in hierarchy order.</summary>
        internal static IEnumerable<Component> Active()
        {
            IEnumerable<Component> Walk(Transform t) => t.gameObject.activeSelf
                ? t.gameObject.components.Concat(t.children.ToList().SelectMany(Walk))
                : Enumerable.Empty<Component>();
            return roots.ToList().SelectMany(Walk);
        }

        /// <summary>Tells the components of an object and its children that they became active or inactive.</summary>
        internal static void Refresh(GameObject obj)
        {
            if (obj.destroyed) return;
            bool active = obj.activeInHierarchy;
            if (active != obj.live)
            {
                obj.live = active;
                foreach (Component c in obj.components.ToList())
                    if (active) Enable(c);
                    else Send(c, "OnDisable");
            }
            foreach (Transform child in obj.transform.children.ToList()) Refresh(child.gameObject);
        }

        internal static void Enable(Component c)
        {
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (c.gameObject.live) Send(c, "OnEnable");
        }

        internal static void Destroy(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) Destroy(child.gameObject);
                foreach (Component c in go.components.ToList()) Destroy(c);
                go.transform.siblings.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c.gameObject.live) Send(c, "OnDisable");
                if (c.awoken) Send(c, "OnDestroy");
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        static void Send(Component c, string message)
        {
            if (c.destroyed) return;
            var key = (c.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = c.GetType(); method == null && t != typeof(Component); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                messages[key] = method;
            }
            try { method?.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        /// <summary>Runs async continuations on the frame thread, as Unity's synchronization context does.</summary>
        sealed class FrameContext : SynchronizationContext
        {
            internal readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback callback, object state) { lock (queue) queue.Enqueue((callback, state)); }

            public override void Send(SendOrPostCallback callback, object state) => callback(state);

            internal void Run()
            {
                while (true)
                {
                    (SendOrPostCallback callback, object state) next;
                    lock (queue) { if (queue.Count == 0) return; next = queue.Dequeue(); }
                    try { next.callback(next.state); }
                    catch (Exception e) { Debug.LogError(e); }
                }
            }
        }
    }
}
