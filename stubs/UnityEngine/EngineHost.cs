// Stand-in for the Unity engine's player loop: object lifetime, messages, frames, coroutines, Invoke and scene loading.
// The Player (and the tests) drive it: register scenes, load one, run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects_ = new List<GameObject>();
        static readonly List<Behaviour> behaviours_ = new List<Behaviour>();
        static readonly List<Coroutine> coroutines_ = new List<Coroutine>();
        static readonly List<InvokeCall> invokes_ = new List<InvokeCall>();
        static readonly List<KeyValuePair<Object, float>> toDestroy_ = new List<KeyValuePair<Object, float>>();
        static readonly List<AsyncOperation> loads_ = new List<AsyncOperation>();
        static readonly Dictionary<string, Action> scenes_ = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods_ = new Dictionary<(Type, string), MethodInfo>();
        static List<GameObject> loaded_;
        static int loading_, assets_, order_;
        static string pendingScene_;

        /// <summary>Runs at the start of each frame, before any script (the Player feeds input here).</summary>
        public static event Action FrameStarting;
        /// <summary>Runs at the end of each frame, after LateUpdate and the end-of-frame coroutines.</summary>
        public static event Action FrameEnded;

        public static string LoadedScene { get; private set; }

        /// <summary>A clean engine: no objects, no scenes, time 0, empty PlayerPrefs in the given data folder.</summary>
        public static void Reset(string dataPath)
        {
            // The previous run quits first, as a player does: its scripts get OnDisable and OnDestroy, so none stays on a static event.
            foreach (GameObject g in objects_.Where(o => o.transform.parent_ == null).ToList()) DestroyNow(g);
            foreach (GameObject g in objects_) g.destroyed_ = true;
            foreach (GameObject g in objects_) foreach (Component c in g.components_) c.destroyed_ = true;
            objects_.Clear(); behaviours_.Clear(); coroutines_.Clear(); invokes_.Clear(); toDestroy_.Clear(); loads_.Clear(); scenes_.Clear();
            loaded_ = null; loading_ = 0; assets_ = 0; pendingScene_ = null; LoadedScene = null;
            FrameStarting = null; FrameEnded = null;
            Time.Reset();
            AudioListener.volume = 1f;
            Input.Reset();
            Application.Reset(dataPath);
            PlayerPrefs.Load();
            // A fixed seed makes every run draw the same random sequence, unlike Unity, which
            // seeds differently each launch.
            Random.InitState(0);
        }

        public static void RegisterScene(string name, Action build) { scenes_[name] = build; }

        /// <summary>Objects made inside this scope are assets (prefabs): no messages, not in the scene, never unloaded.</summary>
        public static IDisposable Prefabs() { assets_++; return new Scope(() => assets_--); }

        /// <summary>Objects made inside this scope get Awake and OnEnable only when the scope ends, as a loaded scene does.</summary>
        public static IDisposable Loading()
        {
            if (loading_++ == 0) loaded_ = new List<GameObject>();
            return new Scope(() =>
            {
                if (--loading_ > 0) return;
                List<GameObject> list = loaded_; loaded_ = null;
                foreach (GameObject g in list) if (!g.destroyed_ && !g.asset_ && g.activeInHierarchy) Wake(g, false);
            });
        }

        sealed class Scope : IDisposable
        {
            Action end_;
            public Scope(Action end) { end_ = end; }
            public void Dispose() { end_?.Invoke(); end_ = null; }
        }

        internal static void Register(GameObject g)
        {
            g.asset_ = assets_ > 0;
            g.order_ = order_++;
            objects_.Add(g);
            if (loading_ > 0) loaded_.Add(g);
        }

        internal static Object[] Find(Type t, bool all)
        {
            var found = new List<Object>();
            foreach (GameObject g in objects_.ToList())
            {
                if (g.destroyed_ || (!all && (g.asset_ || !g.activeInHierarchy))) continue;
                if (t.IsInstanceOfType(g)) found.Add(g);
                else found.AddRange(g.components_.Where(c => t.IsInstanceOfType(c) && !c.destroyed_));
            }
            Array a = Array.CreateInstance(t, found.Count);
            for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
            return (Object[])a;
        }

        // ---- lifetime messages ----

        internal static void Added(Component c)
        {
            GameObject g = c.gameObject;
            if (g.asset_ || loading_ > 0 || !g.activeInHierarchy) return;
            WakeOne(c);
        }

        internal static void Activated(GameObject g) { if (loading_ == 0 && !g.asset_) Wake(g, true); }

        static void Wake(GameObject g, bool children)
        {
            foreach (Component c in g.components_.ToList()) if (g.activeInHierarchy) WakeOne(c);
            if (children) foreach (Transform t in g.transform.children_.ToList()) if (t.gameObject.activeInHierarchy) Wake(t.gameObject, true);
        }

        static void WakeOne(Component c)
        {
            if (c.destroyed_) return;
            if (!c.awoken_)
            {
                c.awoken_ = true;
                if (c is Behaviour nb) behaviours_.Add(nb);
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled_ && !b.enabledNow_ && !b.destroyed_ && b.gameObject_.activeInHierarchy)
            {
                b.enabledNow_ = true;
                Send(b, "OnEnable");
            }
        }

        internal static List<Behaviour> ActiveBehaviours(GameObject g)
        {
            var list = new List<Behaviour>();
            Collect(g, list);
            return list;
        }
        static void Collect(GameObject g, List<Behaviour> list)
        {
            list.AddRange(g.components_.OfType<Behaviour>().Where(b => b.enabledNow_));
            foreach (Transform t in g.transform.children_) Collect(t.gameObject, list);
        }

        internal static void Deactivated(List<Behaviour> was)
        {
            foreach (Behaviour b in was)
                if (b.enabledNow_ && !b.gameObject_.activeInHierarchy) { b.enabledNow_ = false; Send(b, "OnDisable"); }
        }

        internal static void SetEnabled(Behaviour b, bool on)
        {
            if (on) WakeOne(b);
            else if (b.enabledNow_) { b.enabledNow_ = false; Send(b, "OnDisable"); }
        }

        internal static void DestroyLater(Object o, float delay) { toDestroy_.Add(new KeyValuePair<Object, float>(o, Time.time + delay)); }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed_) return;
            if (o is GameObject g)
            {
                foreach (Behaviour b in ActiveBehaviours(g)) { b.enabledNow_ = false; Send(b, "OnDisable"); }
                DestroyTree(g);
                if (g.transform.parent_ != null) g.transform.parent_.children_.Remove(g.transform);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b && b.enabledNow_) { b.enabledNow_ = false; Send(b, "OnDisable"); }
                if (c.awoken_) Send(c, "OnDestroy");
                c.destroyed_ = true;
                c.gameObject.components_.Remove(c);
            }
            else o.destroyed_ = true;
        }

        static void DestroyTree(GameObject g)
        {
            foreach (Component c in g.components_.ToList()) if (c.awoken_ && !c.destroyed_) Send(c, "OnDestroy");
            foreach (Component c in g.components_) c.destroyed_ = true;
            g.destroyed_ = true;
            objects_.Remove(g);
            foreach (Transform t in g.transform.children_.ToList()) DestroyTree(t.gameObject);
        }

        // ---- calling scripts ----

        static MethodInfo Method(Type type, string name)
        {
            if (methods_.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition);
                if (found != null) break;
            }
            methods_[(type, name)] = found;
            return found;
        }

        static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = Method(c.GetType(), message);
            if (m == null) return;
            // Any message whose method returns IEnumerator starts a coroutine, Awake and Update
            // included, where Unity lets only Start and a few other messages do so.
            object r = Call(c, m, m.GetParameters().Length == 0 ? null : args);
            if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
        }

        internal static bool SendMessage(GameObject g, string message, object value)
        {
            bool found = false;
            foreach (Component c in g.components_.ToList())
            {
                MethodInfo m = c is MonoBehaviour ? Method(c.GetType(), message) : null;
                if (m == null) continue;
                found = true;
                Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            return found;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        /// <summary>Sends a message such as OnApplicationFocus to every active script, as the engine does.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (Behaviour b in behaviours_.ToList()) if (b.enabledNow_ && !b.destroyed_) Send(b, message, args);
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner_ = owner };
            co.stack_.Push(routine);
            Advance(co);
            if (!co.done_) coroutines_.Add(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.waitingFor_ = null;
            co.wakeTime_ = 0;
            while (!co.done_)
            {
                IEnumerator top = co.stack_.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done_ = true; return; }
                if (!more)
                {
                    co.stack_.Pop();
                    if (co.stack_.Count == 0) co.done_ = true;
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested && !(top is CustomYieldInstruction)) { co.stack_.Push(nested); continue; }
                if (cur is WaitForSeconds w) co.wakeTime_ = Time.time + w.seconds_;
                else if (cur is Coroutine || cur is AsyncOperation || cur is WaitForEndOfFrame) co.waitingFor_ = cur;
                co.lastFrame_ = Time.frameCount;
                return;
            }
        }

        static bool Waiting(Coroutine co, bool endOfFrame)
        {
            if (co.waitingFor_ is WaitForEndOfFrame) return !endOfFrame;
            if (endOfFrame || co.lastFrame_ == Time.frameCount) return true;
            if (co.waitingFor_ is Coroutine other) return !other.done_;
            if (co.waitingFor_ is AsyncOperation op) return !op.isDone;
            return Time.time < co.wakeTime_;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines_.ToList())
            {
                if (co.done_) continue;
                if (co.owner_.destroyed_ || !co.owner_.gameObject_.activeInHierarchy) { co.done_ = true; continue; }
                if (!Waiting(co, endOfFrame)) Advance(co);
            }
            coroutines_.RemoveAll(c => c.done_);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes_.Add(new InvokeCall { owner_ = owner, method_ = method, time_ = Time.time + time, repeat_ = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method) { invokes_.RemoveAll(i => i.owner_ == (object)owner && (method == null || i.method_ == method)); }
        internal static bool IsInvoking(MonoBehaviour owner, string method) { return invokes_.Any(i => i.owner_ == (object)owner && i.method_ == method); }

        static void RunInvokes()
        {
            foreach (InvokeCall call in invokes_.ToList())
            {
                if (!invokes_.Contains(call) || call.time_ > Time.time) continue;
                if (call.owner_.destroyed_) { invokes_.Remove(call); continue; }
                if (call.repeat_ < 0) invokes_.Remove(call); else call.time_ += Math.Max(call.repeat_, 0.0001f);
                call.owner_.CallByName(call.method_);
            }
        }

        // ---- scenes ----

        internal static void LoadScene(string name) { pendingScene_ = name; }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation { scene_ = name };
            loads_.Add(op);
            return op;
        }

        /// <summary>Unloads what is not kept across loads and builds the named scene now.</summary>
        public static void LoadSceneNow(string name)
        {
            if (!scenes_.TryGetValue(name, out Action build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            foreach (GameObject g in objects_.ToList())
                if (!g.destroyed_ && !g.asset_ && g.transform.parent_ == null && !g.keep_) DestroyNow(g);
            LoadedScene = name;
            Debug.Log("[Engine] scene " + name + " loaded");
            using (Loading()) build();
        }

        // ---- the frame ----

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Step()
        {
            // Each frame is exactly 1/60 s of unscaled time, whatever the wall clock, and there is
            // no FixedUpdate or physics pass between Start and Update.
            Time.Advance(FrameTime);
            Input.NextFrame();
            FrameStarting?.Invoke();
            foreach (Behaviour b in behaviours_.ToList())
                if (b.enabledNow_ && !b.started_ && !b.destroyed_) { b.started_ = true; Send(b, "Start"); }
            foreach (Behaviour b in behaviours_.ToList())
                if (b.enabledNow_ && b.started_ && !b.destroyed_) Send(b, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (Behaviour b in behaviours_.ToList())
                if (b.enabledNow_ && b.started_ && !b.destroyed_) Send(b, "LateUpdate");
            RunCoroutines(true);
            foreach (var pair in toDestroy_.ToList())
                if (pair.Value <= Time.time) { toDestroy_.Remove(pair); DestroyNow(pair.Key); }
            behaviours_.RemoveAll(b => b.destroyed_);
            foreach (AsyncOperation op in loads_.ToList())
            {
                // Asynchronous loads gain 0.3 a frame instead of following real loading work:
                // progress goes 0.3, 0.6, 0.9, so with allowSceneActivation set the scene is built
                // at the end of the third frame, and with it cleared the load holds at 0.9 as in
                // Unity.
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (op.progress >= 0.9f && op.allowSceneActivation) { loads_.Remove(op); pendingScene_ = op.scene_; op.Finish(); }
            }
            if (pendingScene_ != null) { string s = pendingScene_; pendingScene_ = null; LoadSceneNow(s); }
            FrameEnded?.Invoke();
        }

        /// <summary>Runs frames for the given game seconds (unscaled).</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }
    }
}
