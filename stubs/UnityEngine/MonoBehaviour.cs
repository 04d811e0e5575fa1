// A stand-in for the Unity engine: MonoBehaviour, coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal List<Coroutine> m_Coroutines = new List<Coroutine>();

        /// <summary>Runs the routine at once up to its first yield, then each frame as its yields say.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            m_Coroutines.Add(c);
            c.Step();
            return c;
        }

        /// <summary>Starts the iterator method of that name on this behaviour.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            // When no method has that name, GetMethod gives null and the Invoke call throws a
            // NullReferenceException here, while Unity logs an error and does not throw.
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)method.Invoke(this, null));
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines)
            {
                c.m_Done = true;
            }
            m_Coroutines.Clear();
        }

        /// <summary>Stops the routines made by the iterator method of that name.</summary>
        public void StopCoroutine(string methodName)
        {
            // Any routine whose iterator type carries the method name is stopped, even one started
            // with an IEnumerator; Unity's string overload only stops coroutines that were started
            // by name.
            foreach (Coroutine c in m_Coroutines.ToArray())
            {
                if (c.m_Routine.GetType().Name.Contains("<" + methodName + ">"))
                {
                    c.m_Done = true;
                    m_Coroutines.Remove(c);
                }
            }
        }

        internal override void OnCloned()
        {
            m_Awoken = false;
            m_Started = false;
            m_Coroutines = new List<Coroutine>();
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal bool m_Done;
        private object m_Wait;
        private int m_WaitFrame;
        private float m_WaitUntil;
        private int m_WaitFixedStep;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        /// <summary>Advances the routine to its next yield, or ends it.</summary>
        internal void Step()
        {
            if (m_Done)
            {
                return;
            }
            bool more;
            try
            {
                more = m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                // As in Unity, the exception is logged and the routine ends.
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                m_Done = true;
                m_Owner.m_Coroutines.Remove(this);
                return;
            }
            m_Wait = m_Routine.Current;
            m_WaitFrame = PlayerLoop.frameCount;
            m_WaitFixedStep = PlayerLoop.s_FixedStep;
            WaitForSeconds seconds = m_Wait as WaitForSeconds;
            if (seconds != null)
            {
                m_WaitUntil = Time.time + seconds.m_Seconds;
            }
        }

        internal bool WaitsForFixedUpdate { get { return m_Wait is WaitForFixedUpdate; } }

        /// <summary>Whether the routine may go on at this point of the frame.</summary>
        internal bool IsReady(bool fixedStep)
        {
            // A routine on an inactive object only waits here and goes on once the object is
            // active again, whereas Unity stops a GameObject's coroutines for good when the object
            // is deactivated.
            if (m_Done || !m_Owner || !m_Owner.gameObject.active)
            {
                return false;
            }
            if (m_Wait is WaitForFixedUpdate)
            {
                return fixedStep && PlayerLoop.s_FixedStep > m_WaitFixedStep;
            }
            if (fixedStep)
            {
                return false;
            }
            if (m_Wait is WaitForSeconds)
            {
                return Time.time >= m_WaitUntil;
            }
            if (m_Wait is AsyncOperation)
            {
                return ((AsyncOperation)m_Wait).isDone;
            }
            if (m_Wait is WWW)
            {
                return ((WWW)m_Wait).isDone;
            }
            if (m_Wait is Coroutine)
            {
                return ((Coroutine)m_Wait).m_Done;
            }
            return PlayerLoop.frameCount > m_WaitFrame;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;

        public bool isDone { get { return m_IsDone; } }
        public int priority { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
