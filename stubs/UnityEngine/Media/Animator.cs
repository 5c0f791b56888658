// Stand-in for the Unity engine API (not the engine): Animator (animates nothing; keeps the current state, its time and the parameters).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        RuntimeAnimatorController m_Controller;

        [System.NonSerialized] string m_State;
        [System.NonSerialized] float m_NormalizedTime;
        [System.NonSerialized] string m_PendingState;
        [System.NonSerialized] float m_PendingTime;
        [System.NonSerialized] Dictionary<string, object> m_Parameters;

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }

        // As in Unity, the state is entered at the animator's next update, not during the call.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // The layer argument is ignored here, as the stub keeps a single state. Unity uses it
            // to pick the layer, and -1 plays the first layer holding the state.
            if (m_Controller == null || !m_Controller.stateLengths.ContainsKey(stateName))
            {
                Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName);
                return;
            }
            m_PendingState = stateName;
            m_PendingTime = normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string state = CurrentState();
            return new AnimatorStateInfo(state, StateLength(state), m_NormalizedTime);
        }

        Dictionary<string, object> Parameters
        {
            get { return m_Parameters ?? (m_Parameters = new Dictionary<string, object>()); }
        }

        T Get<T>(string name)
        {
            object value;
            return Parameters.TryGetValue(name, out value) && value is T ? (T)value : default(T);
        }

        public bool GetBool(string name) { return Get<bool>(name); }
        /// <summary>
        /// Any name is stored, and no transition reads it. In Unity, parameters drive the
        /// controller's transitions, and a name the controller doesn't declare logs a warning.
        /// </summary>
        public void SetBool(string name, bool value) { Parameters[name] = value; }

        string CurrentState()
        {
            return m_State ?? (m_Controller != null ? m_Controller.defaultState : null);
        }

        float StateLength(string state)
        {
            float length;
            return m_Controller != null && state != null && m_Controller.stateLengths.TryGetValue(state, out length) ? length : 0f;
        }

        // Enters a pending Play state, then advances normalizedTime by dt / length.
        internal static void TickAll(float dt)
        {
            foreach (GameObject go in Host.AllGameObjects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Animator a in go.GetComponents<Animator>())
                {
                    if (!a.enabled) continue;
                    if (a.m_PendingState != null)
                    {
                        string previous = a.CurrentState();
                        if (!float.IsNegativeInfinity(a.m_PendingTime)) a.m_NormalizedTime = a.m_PendingTime;
                        else if (a.m_PendingState != previous) a.m_NormalizedTime = 0f;
                        a.m_State = a.m_PendingState;
                        a.m_PendingState = null;
                    }
                    float length = a.StateLength(a.CurrentState());
                    if (length > 0f) a.m_NormalizedTime += dt / length;
                }
            }
        }
    }
}
