// Stand-in for the Unity engine API (not the engine): Host, the one non-Unity class: it plays the engine's part (frames, input, reset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
        static readonly List<KeyValuePair<Object, double>> s_PendingDestroys = new List<KeyValuePair<Object, double>>();
        static bool s_Resetting;

        class PendingInvoke
        {
            public MonoBehaviour target;
            public MethodInfo method;
            public string name;
            public double due;
            public float rate;
            public bool repeating;
        }

        // Live game objects in the order they were created.
        internal static IEnumerable<GameObject> AllGameObjects { get { return s_GameObjects.ToArray(); } }

        // One frame: time, input, Start, Update, Invoke, coroutines, LateUpdate, physics, visibility, audio,
        // animation, particles, end-of-frame coroutines, then pending destroys.
        public static void Step(float dt = 1f / 60f)
        {
            Time.s_DeltaTime = dt;
            Time.s_Time += dt;
            Time.s_FrameCount++;
            Input.BeginFrame();

            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || mb.m_Started || !mb.m_EnabledState) continue;
                mb.m_Started = true;
                Messages.Call(mb, "Start");
            }
            CallOnStarted("Update");
            RunInvokes();
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (!co.m_Done && co.Ready) co.Advance();
            CallOnStarted("LateUpdate");

            // Physics steps once per frame with the frame's dt, after LateUpdate, and no
            // FixedUpdate message is sent; Unity steps physics in fixed-time steps before Update
            // and calls FixedUpdate there.
            Physics2D.Step(dt);
            Renderer.UpdateVisibility();
            AudioSource.TickAll(dt);
            Animator.TickAll(dt);
            ParticleSystem.TickAll(dt);

            foreach (Coroutine co in s_Coroutines.ToArray())
                if (!co.m_Done && co.m_WaitEndOfFrame) co.Advance();
            // Objects destroyed during the frame are still present for the end-of-frame coroutines
            // above; Unity removes them before rendering, which comes before WaitForEndOfFrame
            // resumes.
            ProcessDestroys();
        }

        public static void Frames(int count, float dt = 1f / 60f)
        {
            for (int i = 0; i < count; i++) Step(dt);
        }

        // As many frames of dt as it takes to cover the given seconds.
        public static void Seconds(float seconds, float dt = 1f / 60f)
        {
            Frames((int)Math.Ceiling((double)seconds / dt - 1e-4), dt);
        }

        public static void SetMousePosition(Vector3 screenPos) { Input.s_MousePosition = screenPos; }

        // Button 0; GetMouseButton/Down/Up see the change from the next frame on.
        public static void SetMouseButton(bool down) { Input.s_RequestedButton = down; }

        public static void SetAcceleration(Vector3 acceleration) { Input.s_Acceleration = acceleration; }

        // Destroys every object at once (OnDisable/OnDestroy run; their exceptions are only logged), sets time back to 0,
        // clears input and the screen size. The layer table is kept.
        public static void Reset()
        {
            s_Resetting = true;
            try
            {
                foreach (GameObject go in s_GameObjects.ToArray())
                    if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyNow(go);
                foreach (GameObject go in s_GameObjects.ToArray())
                {
                    foreach (Component c in go.m_Components) c.m_Destroyed = true;
                    go.m_Destroyed = true;
                }
            }
            finally { s_Resetting = false; }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroys.Clear();
            Camera.s_All.Clear();
            Time.s_Time = 0;
            Time.s_DeltaTime = 0f;
            Time.s_FrameCount = 0;
            Input.Clear();
            Screen.s_Width = Screen.DefaultWidth;
            Screen.s_Height = Screen.DefaultHeight;
        }

        static void CallOnStarted(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Started && mb.m_EnabledState) Messages.Call(mb, message);
        }

        internal static void Register(GameObject go) { s_GameObjects.Add(go); }

        // Wakes or puts to sleep the scripts of go and of its children whose active state follows go's.
        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray()) c.RefreshState();
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) RefreshTree(child.gameObject);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour target, string methodName, float time, float repeatRate, bool repeating)
        {
            MethodInfo m = Messages.Find(target.GetType(), methodName, null);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new PendingInvoke { target = target, method = m, name = methodName, due = Time.s_Time + time, rate = repeatRate, repeating = repeating });
        }

        internal static void CancelInvoke(MonoBehaviour target, string methodName)
        {
            s_Invokes.RemoveAll(i => i.target == target && (methodName == null || i.name == methodName));
        }

        // Each due call runs once per frame, earliest first; a repeating one is put back repeatRate later.
        static void RunInvokes()
        {
            var due = s_Invokes.FindAll(i => i.due <= Time.s_Time);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (PendingInvoke inv in due)
            {
                if (!s_Invokes.Contains(inv)) continue; // cancelled by an earlier call
                if (inv.target.m_Destroyed) { s_Invokes.Remove(inv); continue; }
                if (inv.repeating) inv.due += inv.rate;
                else s_Invokes.Remove(inv);
                Messages.Invoke(inv.target, inv.method, null);
            }
        }

        // ---- Coroutines ----

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (co.m_Owner == owner && (match == null || match(co))) co.Stop();
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (Object.IsNull(obj)) return;
            s_PendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
        }

        static void ProcessDestroys()
        {
            while (true)
            {
                var due = s_PendingDestroys.FindAll(p => p.Value <= Time.s_Time);
                if (due.Count == 0) return;
                s_PendingDestroys.RemoveAll(p => p.Value <= Time.s_Time);
                foreach (var p in due) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject) DestroyGameObject((GameObject)obj);
            else if (obj is Transform)
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            else if (obj is Component) DestroyComponent((Component)obj);
            else obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToArray()) Disable(c);
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToArray()) CallOnDestroy(c);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray()) MarkDestroyed(c);
                g.m_Destroyed = true;
                s_GameObjects.Remove(g);
            }
            Transform parent = go.transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(go.transform);
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.m_Children) Collect(child.gameObject, all);
        }

        static void DestroyComponent(Component c)
        {
            Disable(c);
            CallOnDestroy(c);
            MarkDestroyed(c);
            c.gameObject.m_Components.Remove(c);
        }

        static void Disable(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.m_Destroyed || !mb.m_EnabledState) return;
            mb.m_EnabledState = false;
            Messages.Call(mb, "OnDisable");
        }

        static void CallOnDestroy(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !mb.m_Destroyed && mb.m_Awoken) Messages.Call(mb, "OnDestroy");
        }

        static void MarkDestroyed(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb, null);
                CancelInvoke(mb, null);
                s_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
        }

        internal static bool Resetting { get { return s_Resetting; } }
    }

    // Finds and calls script methods by name, as Unity's messages do: any access level, base classes included.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, Type), MethodInfo> s_Cache = new Dictionary<(Type, string, Type), MethodInfo>();

        // argType null: a method without parameters; otherwise one whose single parameter accepts argType.
        internal static MethodInfo Find(Type type, string name, Type argType)
        {
            var key = (type, name, argType);
            MethodInfo result;
            if (s_Cache.TryGetValue(key, out result)) return result;
            for (Type t = type; t != null && result == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (argType == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType))
                    {
                        result = m;
                        break;
                    }
                }
            }
            s_Cache[key] = result;
            return result;
        }

        internal static void Call(MonoBehaviour target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, null);
            if (m != null) Invoke(target, m, null);
        }

        internal static void Send(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = arg != null ? Find(target.GetType(), name, arg.GetType()) : null;
            if (m != null) { Invoke(target, m, new[] { arg }); return; }
            m = Find(target.GetType(), name, null);
            if (m != null) Invoke(target, m, null);
        }

        // A message that returns IEnumerator (e.g. IEnumerator Start) runs as a coroutine.
        internal static void Invoke(MonoBehaviour target, MethodInfo m, object[] args)
        {
            object result;
            // Outside Reset, an exception from a script message reaches the caller of Step and the
            // rest of that frame does not run; Unity logs it and goes on with the other scripts.
            if (Host.Resetting)
            {
                try { result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
                catch (Exception e) { Debug.LogException(e); return; }
            }
            else result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && !target.m_Destroyed && target.gameObject.activeInHierarchy) target.StartCoroutine(routine);
        }
    }
}
