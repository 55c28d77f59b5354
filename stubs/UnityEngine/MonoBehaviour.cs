// Stand-in for the Unity engine: MonoBehaviour (messages, coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledCalled, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine starts and takes its first step even when the object is inactive;
            // Unity refuses to start it and logs an error instead.
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopCoroutine(IEnumerator routine) => Engine.coroutines.ForEach(c =>
        {
            if (c.owner == this && c.routine == routine)
            {
                c.done = true;
            }
        });

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);

        /// <summary>
        /// A repeatRate of zero or less makes a one-shot call here, which is how Invoke passes -1;
        /// Unity's InvokeRepeating throws an exception for a repeat rate that small.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, time = Time.time + time, rate = repeatRate });

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);

        public bool IsInvoking(string methodName) => Engine.invokes.Exists(i => i.owner == this && i.method == methodName);

        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Finds a message by name (private and inherited ones too) and calls it; exceptions are logged, as Unity does.</summary>
        internal void SendMessage(string method, object arg = null)
        {
            Type type = GetType();
            if (!messageCache.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && info == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == method && m.GetParameters().Length <= 1)
                        {
                            info = m;
                            break;
                        }
                    }
                }
                messageCache[(type, method)] = info;
            }
            if (info != null)
            {
                Engine.Call(() => info.Invoke(this, info.GetParameters().Length == 0 ? null : new[] { arg }));
            }
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        float resumeAt;
        int resumeFrame;
        Coroutine waitingFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready => !done && Time.frameCount >= resumeFrame && Time.time >= resumeAt - 1e-5f
                               && (waitingFor == null || waitingFor.done);

        internal void Step()
        {
            bool more = false;
            Engine.Call(() => more = routine.MoveNext());
            if (!more)
            {
                done = true;
                return;
            }
            resumeFrame = Time.frameCount + 1;
            resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            waitingFor = routine.Current as Coroutine;
            if (routine.Current is IEnumerator nested)
            {
                waitingFor = owner.StartCoroutine(nested);
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
