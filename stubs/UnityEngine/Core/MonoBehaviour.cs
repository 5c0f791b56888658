// Stand-in for the Unity engine API (not the engine): MonoBehaviour (messages, Invoke, coroutines).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_EnabledState; // OnEnable delivered and not yet undone by OnDisable
        [NonSerialized] internal bool m_Started;

        internal override void RefreshState()
        {
            if (m_Destroyed) return;
            bool active = gameObject.activeInHierarchy;
            if (active && !m_Awoken)
            {
                m_Awoken = true;
                Messages.Call(this, "Awake");
                if (m_Destroyed) return;
                active = gameObject.activeInHierarchy;
            }
            bool should = active && enabled && m_Awoken;
            if (should && !m_EnabledState)
            {
                m_EnabledState = true;
                Messages.Call(this, "OnEnable");
            }
            else if (!should && m_EnabledState)
            {
                m_EnabledState = false;
                Messages.Call(this, "OnDisable");
            }
            if (!gameObject.activeInHierarchy) Host.StopCoroutines(this, null);
        }

        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, 0f, false); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddInvoke(this, methodName, time, repeatRate, true); }

        public void CancelInvoke() { Host.CancelInvoke(this, null); }

        public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }

        // Runs the routine up to its first yield at once, then on from the frame loop.
        public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = value != null ? Messages.Find(GetType(), methodName, value.GetType()) : null;
            if (m == null) m = Messages.Find(GetType(), methodName, null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!gameObject.activeInHierarchy) return Begin(null, methodName);
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
            var routine = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            return Begin(routine, methodName);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, methodName);
            Host.s_Coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopAllCoroutines() { Host.StopCoroutines(this, null); }
    }
}
