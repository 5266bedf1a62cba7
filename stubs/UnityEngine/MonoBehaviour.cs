// Stand-in for Unity's UnityEngine.MonoBehaviour: message callbacks found by reflection, coroutines, Invoke.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_EnabledCalled;
        internal bool m_Started;

        // Awake once, then OnEnable, when the object is (or becomes) active in the scene.
        internal void Wake()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                Call("Awake");
            }
            if (m_Enabled && !m_EnabledCalled && !m_Destroyed && m_GameObject.m_InScene && m_GameObject.activeInHierarchy)
            {
                m_EnabledCalled = true;
                Call("OnEnable");
            }
        }

        internal void EnabledChanged()
        {
            if (!m_GameObject.m_InScene || !m_GameObject.activeInHierarchy)
            {
                return;
            }
            if (m_Enabled)
            {
                Wake();
            }
            else if (m_EnabledCalled)
            {
                m_EnabledCalled = false;
                Call("OnDisable");
            }
        }

        internal override void DestroyComponent()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (m_EnabledCalled)
            {
                m_EnabledCalled = false;
                Call("OnDisable");
            }
            Engine.StopCoroutines(this, null);
            Engine.CancelInvokes(this, null);
            if (m_Awoken)
            {
                Call("OnDestroy");
            }
            m_Destroyed = true;
        }

        internal object Call(string method, params object[] args)
        {
            MethodInfo m = Engine.FindMethod(GetType(), method);
            if (m == null)
            {
                return null;
            }
            ParameterInfo[] ps = m.GetParameters();
            // A method whose parameter count differs from the call is not run; Unity still calls,
            // for example, a parameterless OnCollisionEnter.
            if (ps.Length != (args == null ? 0 : args.Length))
            {
                return null;
            }
            return Engine.Invoke(m, this, args);
        }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)Engine.Invoke(m, this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine != null)
            {
                Engine.StopCoroutines(this, co => co.m_Root == routine);
            }
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, co => co.m_MethodName == methodName);
        }
    }
}
