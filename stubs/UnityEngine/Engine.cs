// Stand-in for the Unity engine, which does not run here: the frame loop, script messages, coroutines,
// time, input and logging.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side: the example runs frames and loads scenes through it.</summary>
    public static class Engine
    {
        internal static readonly List<(GameObject target, float time)> destroys = new List<(GameObject, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int frames;

        /// <summary>One frame: Starts, FixedUpdate, physics, Update, coroutines, destroys, input.</summary>
        public static void Frame()
        {
            foreach (var c in pendingStart.OrderBy(c => c.id).ToArray())
                if (c.destroyed)
                    pendingStart.Remove(c);
                else if (c.gameObject.activeInHierarchy && Enabled(c))
                {
                    pendingStart.Remove(c);
                    c.started = true;
                    Send(c, "Start");
                }
            // FixedUpdate is sent exactly once per frame here, while Unity sends it as many times
            // as its fixed timestep fits the elapsed time. LateUpdate is never sent, unlike Unity,
            // which sends it after Update.
            Each("FixedUpdate");
            Physics.Step();
            Each("Update");
            foreach (var r in coroutines.ToArray())
                if (!r.done && r.Ready())
                    r.Step();
            coroutines.RemoveAll(r => r.done);
            Kill(destroys.Where(d => d.time <= Time.time + 0.001f && d.target != null).Select(d => d.target).Distinct().ToList());
            destroys.RemoveAll(d => d.target == null);
            Input.EndFrame();
            Time.time = ++frames * Time.deltaTime;
        }

        /// <summary>Loading a scene destroys every root object but the DontDestroyOnLoad ones.</summary>
        public static void UnloadScene()
        {
            Kill(GameObject.all.Where(g => g.transform.parent is null && !g.dontDestroy).ToList());
        }

        static void Each(string message)
        {
            foreach (var go in GameObject.all.ToArray())
                foreach (var c in go.components.ToArray())
                    if (c.started && !c.destroyed && go.activeInHierarchy && Enabled(c))
                        Send(c, message);
        }

        // Start, FixedUpdate and Update skip a behaviour that is not enabled.
        static bool Enabled(Component c) => !(c is Behaviour b) || b.enabled;

        internal static void Send(Component c, string message, object argument = null)
        {
            var key = (c.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (var t = c.GetType(); method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(message, flags);
                messages[key] = method;
            }
            try
            {
                method?.Invoke(c, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        // As in Unity, an exception is printed and the frame goes on.
        internal static void Report(Exception e)
        {
            Console.WriteLine($"{e.GetType().Name}: {e.Message}\n{e.StackTrace?.Split('\n')[0]}");
        }

        internal static void Wake(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (!c.awoken && go.activeInHierarchy)
                {
                    c.awoken = true;
                    pendingStart.Add(c);
                    Send(c, "Awake");
                }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy)
                    Wake(child.gameObject);
        }

        static void Disable(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c.awoken)
                    Send(c, "OnDisable");
            foreach (var r in coroutines)
                if (ReferenceEquals(r.owner.gameObject, go))
                    r.done = true;
        }

        // Called on an object that has just gone inactive: it and its active children are disabled.
        internal static void Sleep(GameObject go)
        {
            Disable(go);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.active)
                    Sleep(child.gameObject);
        }

        // Every callback runs before anything is marked destroyed; children unparented meanwhile survive.
        static void Kill(List<GameObject> roots)
        {
            var all = roots.SelectMany(r => r.transform.Tree()).Distinct().ToList();
            foreach (var go in all.Where(g => g.activeInHierarchy).ToList())
                Disable(go);
            foreach (var c in all.SelectMany(g => g.components).ToList())
                if (c.awoken)
                    Send(c, "OnDestroy");
            foreach (var go in roots.SelectMany(r => r.transform.Tree()).Distinct().ToList())
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
                GameObject.all.Remove(go);
            }
            roots.ForEach(r => r.transform.Attach(null));
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            c.Step();
            return c;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        object wait;
        float until;

        // Runs to the next real wait; a wait already met when yielded goes on at once.
        internal void Step()
        {
            try
            {
                while (routine.MoveNext())
                {
                    wait = routine.Current;
                    if (wait is WaitForSeconds w)
                        until = Time.time + w.seconds;
                    if (!(wait is CustomYieldInstruction y) || y.keepWaiting)
                        return;
                }
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
            done = true;
        }

        internal bool Ready()
        {
            try
            {
                return wait switch
                {
                    WaitForSeconds _ => Time.time >= until - 0.001f,
                    CustomYieldInstruction y => !y.keepWaiting,
                    Coroutine c => c.done,
                    _ => true,
                };
            }
            catch (Exception e)
            {
                Engine.Report(e);
                done = true;
                return false;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => predicate();
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => !predicate();
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 s here, so every frame advances time by the same step, unlike Unity, where
        /// it is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public enum KeyCode { A, D, E, Q, Space, Escape, Mouse0, Mouse1 }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static float wheel;

        /// <summary>Set by the host: the pointer's screen point.</summary>
        public static Vector3 mousePosition { get; set; }
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Only the scroll wheel axis is read here, and any other name gives 0, unlike Unity, which
        /// reads the axes set in its input settings and throws on an unknown name.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? wheel : 0;

        /// <summary>Host: presses or releases a key.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (!pressed)
                held.Remove(key);
            else if (held.Add(key))
                down.Add(key);
        }

        /// <summary>Host: turns the wheel for the next frame.</summary>
        public static void Scroll(float delta) => wheel = delta;

        internal static void EndFrame()
        {
            down.Clear();
            wheel = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0, so every run draws the same numbers, unlike Unity, which seeds its
        /// generator differently at each start.
        /// </summary>
        static readonly System.Random random = new System.Random(0);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The attribute does nothing here, unlike Unity, where AddComponent also adds the required
        /// component it names.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Fixed at 1 here, unlike Unity, where it counts the scenes loaded at the moment.
        /// </summary>
        public static int sceneCount => 1;
    }
}
