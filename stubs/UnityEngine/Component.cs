// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObject_;
        internal bool awoken_;

        public GameObject gameObject { get { return gameObject_; } }
        public Transform transform { get { return gameObject_.transform; } }
        public override string name { get { return gameObject_.name; } set { gameObject_.name = value; } }
        public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }
        public Component GetComponent(Type t) { return gameObject_.GetComponent(t); }
        public T[] GetComponents<T>() { return gameObject_.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject_.GetComponentInChildren<T>(); }
        internal virtual void ResetEngineState() { awoken_ = false; }
    }

    public class Behaviour : Component
    {
        internal bool enabled_ = true;
        internal bool started_;
        internal bool enabledNow_;

        public bool enabled
        {
            get { return enabled_; }
            set
            {
                if (enabled_ == value) return;
                enabled_ = value;
                if (gameObject_ != null && awoken_ && gameObject_.activeInHierarchy) EngineHost.SetEnabled(this, value);
            }
        }
        public bool isActiveAndEnabled { get { return enabled_ && gameObject_.activeInHierarchy; } }
        internal override void ResetEngineState() { base.ResetEngineState(); started_ = false; enabledNow_ = false; }
    }

    public class YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds_;
        public WaitForSeconds(float seconds) { seconds_ = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack_ = new Stack<IEnumerator>();
        internal MonoBehaviour owner_;
        internal object waitingFor_;
        internal float wakeTime_;
        internal int lastFrame_;
        internal bool done_;
    }

    internal sealed class InvokeCall
    {
        internal MonoBehaviour owner_;
        internal string method_;
        internal float time_;
        internal float repeat_;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }

        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineHost.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }

        /// <summary>
        /// Only parameterless methods declared between the object's own type and MonoBehaviour are
        /// searched. A name that matches none is skipped without any message, whereas Unity logs an
        /// error for an Invoke it cannot call.
        /// </summary>
        internal void CallByName(string method)
        {
            for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) { EngineHost.Call(this, m, null); return; }
            }
        }
    }
}
