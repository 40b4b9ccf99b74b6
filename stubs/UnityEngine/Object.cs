// Stand-in for the Unity engine: Object, its lifetime rules and Instantiate as a deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed_;
        string name_;

        public virtual string name { get { return name_; } set { name_ = value; } }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed_; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object o) { Destroy(o, 0f); }
        public static void Destroy(Object o, float delay)
        {
            if (IsNull(o)) return;
            EngineHost.DestroyLater(o, delay);
        }
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep_ = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type t) { Object[] all = FindObjectsOfType(t); return all.Length > 0 ? all[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type t) { return EngineHost.Find(t, false); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // A plain Object is copied memberwise here, so lists and other references stay shared
            // with the original and the name gets no (Clone) suffix; Unity copies serialized data
            // deeply and appends (Clone) for these too.
            if (source == null) { Object copy = (Object)Clone(original); return copy; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            using (EngineHost.Loading())
            {
                clone = CopyTree(source, null, map);
                foreach (var pair in map.ToList())
                    if (pair.Value is Component c) Remap(c, map);
            }
            clone.name = source.name + "(Clone)";
            if (original is Component oc) return (Object)map[oc];
            return clone;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            map[source] = go;
            go.layer = source.layer;
            go.activeSelf_ = source.activeSelf_;
            Transform st = source.transform;
            foreach (Component c in source.components_)
            {
                Component copy;
                if (c is Transform)
                {
                    copy = (Component)Clone(c);
                    go.ReplaceTransform((Transform)copy);
                }
                else
                {
                    copy = (Component)Clone(c);
                    go.Attach(copy);
                }
                map[c] = copy;
            }
            Transform t = go.transform;
            t.children_ = new List<Transform>();
            t.parent_ = null;
            if (parent != null) { t.parent_ = parent; parent.children_.Add(t); }
            foreach (Transform child in st.children_.ToList()) CopyTree(child.gameObject, t, map);
            return go;
        }

        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        internal static object Clone(object o) { return memberwise.Invoke(o, null); }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        // Points the copy's references into the copy and gives it its own serialized data.
        static void Remap(Component c, Dictionary<object, object> map)
        {
            c.ResetEngineState();
            // Every field is copied, serialized or not, while Unity's Instantiate carries over
            // only serialized fields and leaves the rest at the values a new instance starts with.
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly && f.IsAssembly) continue;
                if (f.FieldType.IsSubclassOf(typeof(Delegate)) || f.FieldType == typeof(Delegate)) { if (f.DeclaringType.Assembly != typeof(Object).Assembly) f.SetValue(c, null); continue; }
                object v = f.GetValue(c);
                object nv = CopyValue(v, map, 0);
                if (!ReferenceEquals(v, nv)) f.SetValue(c, nv);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || depth > 8) return v;
            if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
            Type t = v.GetType();
            if (t.IsPrimitive || v is string || t.IsEnum) return v;
            if (v is Array a)
            {
                Type et = t.GetElementType();
                if (et.IsPrimitive || et == typeof(string)) return a.Clone();
                Array na = (Array)a.Clone();
                for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsSubclassOf(typeof(Delegate)))
            {
                if (t.Namespace != null && t.Namespace.StartsWith("System")) return v;
                object copy = Clone(v);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object fv = f.GetValue(copy), nfv = CopyValue(fv, map, depth + 1);
                    if (!ReferenceEquals(fv, nfv)) f.SetValue(copy, nfv);
                }
                return copy;
            }
            return v;
        }
    }
}
