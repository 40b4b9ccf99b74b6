// Stand-in for the Unity engine: GameObject, its components and its active state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components_ = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool keep_;
        internal bool asset_;
        internal int order_;
        Transform transform_;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            EngineHost.Register(this);
            Type t = components.FirstOrDefault(c => typeof(Transform).IsAssignableFrom(c)) ?? typeof(Transform);
            ReplaceTransform((Transform)Activator.CreateInstance(t));
            foreach (Type c in components) if (!typeof(Transform).IsAssignableFrom(c)) AddComponent(c);
        }

        public Transform transform { get { return transform_; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any value is accepted here, while Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return activeSelf_; } }
        public bool activeInHierarchy
        {
            get { return !destroyed_ && activeSelf_ && (transform_.parent_ == null || transform_.parent_.gameObject.activeInHierarchy); }
        }

        internal void ReplaceTransform(Transform t)
        {
            if (transform_ != null)
            {
                t.parent_ = transform_.parent_; t.children_ = transform_.children_;
                t.localPosition_ = transform_.localPosition_; t.localRotation_ = transform_.localRotation_; t.localScale_ = transform_.localScale_;
                if (t.parent_ != null) t.parent_.children_[t.parent_.children_.IndexOf(transform_)] = t;
                foreach (Transform c in t.children_) c.parent_ = t;
                components_.Remove(transform_);
            }
            t.gameObject_ = this;
            components_.Insert(0, t);
            transform_ = t;
        }

        internal void Attach(Component c) { c.gameObject_ = this; components_.Add(c); }

        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            if (!value)
            {
                var was = EngineHost.ActiveBehaviours(this);
                activeSelf_ = false;
                EngineHost.Deactivated(was);
            }
            else
            {
                activeSelf_ = true;
                if (activeInHierarchy) EngineHost.Activated(this);
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!EngineHost.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t))
            {
                ReplaceTransform((Transform)Activator.CreateInstance(t));
                return transform_;
            }
            // RequireComponent attributes are not honoured here: Unity adds the required
            // components along with the new one, but this stub adds only the requested type.
            var c = (Component)Activator.CreateInstance(t);
            Attach(c);
            EngineHost.Added(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type t) { return components_.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed_); }
        public T[] GetComponents<T>() { return components_.Where(c => c is T && !c.destroyed_).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform c in go.transform.children_) Collect(c.gameObject, found, includeInactive);
        }
    }
}
