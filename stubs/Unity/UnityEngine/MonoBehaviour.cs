// Stand-in for UnityEngine.MonoBehaviour: lifecycle messages found by reflection, coroutines, SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        internal bool m_awoken;
        internal bool m_enabledCalled;
        internal bool m_started;
        internal int m_order;

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                // Only methods without parameters are found here, whereas Unity also calls message
                // methods that take one argument, such as OnApplicationPause(bool), and
                // SendMessage can pass that argument.
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null)
                {
                    break;
                }
            }
            s_methods[(type, name)] = found;
            return found;
        }

        internal bool Has(string message) => FindMethod(GetType(), message) != null;

        internal object Send(string message)
        {
            MethodInfo m = FindMethod(GetType(), message);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return null;
        }

        internal void Refresh()
        {
            if (m_destroyed)
            {
                return;
            }
            if (!m_awoken && m_gameObject.IsLive)
            {
                m_awoken = true;
                DefaultExecutionOrder order = (DefaultExecutionOrder)Attribute.GetCustomAttribute(GetType(), typeof(DefaultExecutionOrder), true);
                m_order = order?.order ?? 0;
                EngineLoop.Register(this);
                Send("Awake");
                if (m_destroyed)
                {
                    return;
                }
            }
            bool live = m_gameObject.IsLive;
            bool on = live && enabled && m_awoken;
            if (on && !m_enabledCalled)
            {
                m_enabledCalled = true;
                Send("OnEnable");
            }
            else if (!on && m_enabledCalled)
            {
                m_enabledCalled = false;
                Send("OnDisable");
            }
            if (!live)
            {
                StopAllCoroutines();
            }
        }

        internal void RunStart()
        {
            m_started = true;
            if (Send("Start") is IEnumerator routine)
            {
                StartCoroutine(routine);
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_gameObject.IsLive || m_destroyed)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            m_coroutines.Add(c);
            EngineLoop.AddCoroutine(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_owner == this)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_coroutines.ToArray())
            {
                c.Stop();
            }
        }
    }
}
