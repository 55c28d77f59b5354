// Stand-in for the Unity engine: the host's player loop. Not a Unity API: the example player and the tests
// drive the scripts through it (LoadScene, Frame), as the Unity player would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static bool loading;
        static float fixedAccumulator;

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time, rate;
        }

        /// <summary>Every line the scripts print (Debug.Log, sounds that start).</summary>
        public static event Action<string> Printed;

        /// <summary>Exceptions thrown by scripts; Unity logs them and goes on, and so does this loop.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static IEnumerable<GameObject> Roots => objects.Where(o => o.transform.parent == null && !o.destroyed && (o.hideFlags & HideFlags.HideInHierarchy) == 0).ToArray();

        public static void Print(string line)
        {
            Console.WriteLine(line);
            Printed?.Invoke(line);
        }

        /// <summary>Destroys every object at once, restores the physics settings and starts time again from zero.</summary>
        public static void Reset()
        {
            // Objects go away here without OnDisable or OnDestroy, and their pending coroutines
            // and Invokes are simply dropped; Unity sends OnDisable and OnDestroy to the
            // behaviours of a scene it unloads.
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            Exceptions.Clear();
            Physics2D.contacts.Clear();
            Physics2D.gravity = new Vector2(0, -9.81f);
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
            fixedAccumulator = 0;
            Input.Clear();
        }

        /// <summary>Resets, then builds a scene: Awake waits until build has set every field, as in a scene Unity loads.</summary>
        public static void LoadScene(Action build)
        {
            Reset();
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject root in objects.Where(o => o.transform.parent == null).ToArray())
            {
                Activate(root);
            }
        }

        public static void Frame(float dt = 1 / 60f)
        {
            Time.frameCount++;
            Time.time += dt;
            Time.deltaTime = dt;
            Input.BeginFrame();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    mb.SendMessage("Start");
                }
            }
            // Every whole fixed step that the accumulated dt covers is run, however large dt is;
            // Unity caps how much time one frame may catch up by Time.maximumDeltaTime, so a long
            // frame there runs fewer FixedUpdate calls.
            for (fixedAccumulator += dt; fixedAccumulator >= Time.fixedDeltaTime - 1e-5f; fixedAccumulator -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Send("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.deltaTime = dt;
            }
            Send("Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.Ready)
                {
                    if (co.owner == null || !co.owner.gameObject.activeInHierarchy)
                    {
                        co.done = true;
                        continue;
                    }
                    co.Step();
                }
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Invocation inv in invokes.Where(i => i.time <= Time.time + 1e-5f).OrderBy(i => i.time).ToArray())
            {
                if (!invokes.Contains(inv))
                {
                    continue;
                }
                if (inv.owner == null)
                {
                    invokes.Remove(inv);
                    continue;
                }
                if (inv.rate > 0)
                {
                    inv.time += inv.rate;
                }
                else
                {
                    invokes.Remove(inv);
                }
                MethodInfo m = FindMethod(inv.owner.GetType(), inv.method);
                if (m == null)
                {
                    Debug.LogError($"Trying to Invoke method: {inv.owner.GetType().Name}.{inv.method} couldn't be called.");
                    continue;
                }
                Call(() => m.Invoke(inv.owner, null));
            }
            Send("LateUpdate");
            foreach (var d in destroys.Where(d => d.time <= Time.time + 1e-5f).ToArray())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && mb.isActiveAndEnabled)
                {
                    mb.SendMessage(message);
                }
            }
        }

        internal static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Exceptions.Add(inner);
                Print(inner.ToString());
            }
        }

        /// <summary>Awake (first time) and OnEnable for the behaviours of an object that has become active, children included.</summary>
        internal static void Activate(GameObject go)
        {
            if (loading || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                ActivateComponent(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        internal static void ActivateComponent(Component c)
        {
            if (loading || c.destroyed || !c.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!(c is MonoBehaviour mb))
            {
                c.OnEngineEnable();
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                mb.SendMessage("Awake");
            }
            if (mb.enabled && !mb.enabledCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enabledCalled = true;
                mb.SendMessage("OnEnable");
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                coroutines.ForEach(c => c.done |= c.owner == mb);
                if (mb.enabledCalled && !mb.gameObject.activeInHierarchy)
                {
                    mb.enabledCalled = false;
                    mb.SendMessage("OnDisable");
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb)
            {
                if (mb.enabled)
                {
                    ActivateComponent(mb);
                }
                else if (mb.enabledCalled)
                {
                    mb.enabledCalled = false;
                    mb.SendMessage("OnDisable");
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add((obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    DestroyComponent(c);
                }
                go.transform.SetParentRaw(null);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.enabledCalled)
                {
                    mb.enabledCalled = false;
                    mb.SendMessage("OnDisable");
                }
                if (mb.awoken)
                {
                    mb.SendMessage("OnDestroy");
                }
                behaviours.Remove(mb);
                coroutines.ForEach(co => co.done |= co.owner == mb);
                invokes.RemoveAll(i => i.owner == mb);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }
    }
}
