// Stand-in for the Unity engine API (not the engine): YieldInstruction, WaitForSeconds, WaitForEndOfFrame, Coroutine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
        public WaitForEndOfFrame() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly string m_MethodName;
        internal bool m_Done;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        // What the routine waits for: a frame, a time, the end of the frame, or another coroutine.
        int m_ResumeFrame;
        double m_ResumeTime;
        internal bool m_WaitEndOfFrame;
        Coroutine m_WaitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_MethodName = methodName;
            m_Stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                if (m_WaitEndOfFrame) return false;
                if (m_WaitFor != null) return m_WaitFor.m_Done;
                return Time.s_FrameCount >= m_ResumeFrame && Time.s_Time >= m_ResumeTime;
            }
        }

        internal void Stop()
        {
            m_Done = true;
            Host.s_Coroutines.Remove(this);
        }

        // A routine that yielded this coroutine goes on as soon as it ends.
        void Finish()
        {
            Stop();
            foreach (Coroutine co in Host.s_Coroutines.ToArray())
                if (co.m_WaitFor == this && !co.m_Done) co.Advance();
        }

        // Runs until the next yield; a yielded IEnumerator runs nested and its parent goes on when it ends.
        internal void Advance()
        {
            m_WaitEndOfFrame = false;
            m_WaitFor = null;
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch { Stop(); throw; }
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Finish(); return; }
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null) { m_Stack.Push(nested); continue; }
                m_ResumeFrame = Time.s_FrameCount + 1;
                m_ResumeTime = 0;
                if (y is WaitForSeconds) m_ResumeTime = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
                else if (y is WaitForEndOfFrame) m_WaitEndOfFrame = true;
                else if (y is Coroutine) m_WaitFor = (Coroutine)y;
                return;
            }
        }
    }
}
