// Stand-in for the Unity engine, written for Play2StayRunner: the engine loop (lifecycle messages, coroutines, destroys, cloning, scene loads) and the host API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> dying = new List<Object>();
        private static readonly List<(Object obj, float at)> timed = new List<(Object, float)>();
        private static readonly List<MonoBehaviour> waking = new List<MonoBehaviour>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<KeyCode> pressed = new List<KeyCode>(), taps = new List<KeyCode>();
        private static bool inFrame;
        internal static int engineThread;
        private static int building;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; private set; }

        internal static void Quit() { QuitRequested = true; }

        // ---------------------------------------------------------------- host API

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        /// <summary>Resources.Load(name) returns obj; a GameObject becomes a prefab (outside every scene, never updated).</summary>
        public static void RegisterResource(string name, Object obj)
        {
            if (obj is GameObject go) MakePrefab(go);
            Resources.assets[name] = obj;
        }

        /// <summary>Turns a root object into a prefab asset: inactive in the scene, kept across loads, Instantiate makes live copies.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.isAsset = true;
            RefreshTree(go);
            return go;
        }

        public static void SetPrefsFile(string path) { PlayerPrefs.Open(path); }

        public static void LoadFirstScene(string name) { LoadScene(name); }

        public static void PressKey(KeyCode key) { pressed.Add(key); taps.Add(key); }
        public static void HoldKey(KeyCode key) { pressed.Add(key); }
        public static void ReleaseKey(KeyCode key) { Input.held.Remove(key); }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }

        /// <summary>OnApplicationQuit to every script, then every object destroyed (OnDisable/OnDestroy).</summary>
        public static void Shutdown()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.awoken) Call(mb, "OnApplicationQuit");
            foreach (GameObject go in objects.ToArray()) if (go.tf.parentTf == null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
        }

        /// <summary>Shutdown, then clears objects, scenes, resources, time, input, prefs (no file), log handlers, random seed.</summary>
        public static void Reset()
        {
            Shutdown();
            coroutines.Clear(); dying.Clear(); timed.Clear(); waking.Clear(); scenes.Clear(); pressed.Clear(); taps.Clear();
            Resources.assets.Clear();
            Input.held.Clear(); Input.down.Clear();
            Time.frame = 0;
            SceneManager.Reset();
            Physics.Reset();
            PlayerPrefs.Open(null);
            Application.ResetState();
            // A fixed seed, so every reset replays the same random numbers; Unity seeds its
            // generator differently on each start.
            Random.rng = new System.Random(12345);
            QuitRequested = false;
            inFrame = false;
            building = 0;
            engineThread = 0;
        }

        /// <summary>One frame: Awake/OnEnable of objects made between frames, Start, FixedUpdate, triggers, Update,
        /// coroutines, LateUpdate, timed and deferred destroys, pending scene load; then time advances by 0.02 s.</summary>
        public static void Step()
        {
            foreach (KeyCode k in pressed) { if (!Input.held.Contains(k)) Input.down.Add(k); Input.held.Add(k); }
            pressed.Clear();
            engineThread = Environment.CurrentManagedThreadId;
            inFrame = true;
            try
            {
                Wake();
                RunStarts();
                // FixedUpdate and Physics.Step run exactly once per frame here; Unity runs fixed
                // steps zero or more times per frame to keep pace with Time.fixedDeltaTime.
                Phase("FixedUpdate");
                Physics.Step();
                Phase("Update");
                RunCoroutines();
                Phase("LateUpdate");
                foreach (var t in timed.ToArray()) if (t.at <= Time.time + 1e-4f) { timed.Remove(t); Destroy(t.obj, 0); }
                for (int i = 0; i < dying.Count; i++) DestroyNow(dying[i]);
                dying.Clear();
                Loads();
                objects.RemoveAll(o => o.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
            }
            finally
            {
                inFrame = false;
            }
            Input.down.Clear();
            foreach (KeyCode k in taps) Input.held.Remove(k);
            taps.Clear();
            Time.frame++;
        }

        // ---------------------------------------------------------------- lifecycle

        private static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            Type[] args = name.StartsWith("OnTrigger") ? new[] { typeof(Collider) } : Type.EmptyTypes;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message on the most-derived declaration; an exception is logged like Unity does; an IEnumerator result runs as a coroutine.</summary>
        internal static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null || !Object.Alive(mb)) return;
            try
            {
                if (m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? null : args, null) is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Brings a script to the state its object and flag ask for: Awake once active, OnEnable/OnDisable on changes.
        // Awake/OnEnable wait for the next frame (or the end of a scene build) when asked for outside a frame.
        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            bool active = mb.go.activeInHierarchy, want = active && mb.enabled;
            if (mb.live && !want)
            {
                mb.live = false;
                Call(mb, "OnDisable");
            }
            if (!active)
            {
                StopCoroutines(mb);
                return;
            }
            // Unity runs Awake and OnEnable at once inside AddComponent, Instantiate or SetActive;
            // here they wait while a scene build or clone is running, and until the next frame
            // when asked for between frames.
            if (!inFrame || building > 0) { if (!waking.Contains(mb)) waking.Add(mb); return; }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (!mb.live && mb.enabled && mb.go.activeInHierarchy)
            {
                mb.live = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour mb) Refresh(mb);
            foreach (Transform child in go.tf.children.ToArray()) RefreshTree(child.go);
        }

        // Only with no scene build or clone in progress.
        private static void Wake()
        {
            bool was = inFrame;
            inFrame = true;
            while (waking.Count > 0)
            {
                MonoBehaviour[] list = waking.ToArray();
                waking.Clear();
                foreach (MonoBehaviour mb in list) Refresh(mb);
            }
            inFrame = was;
        }

        private static void RunStarts()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (mb.live && !mb.started && !mb.destroyed)
                    {
                        mb.started = again = true;
                        Call(mb, "Start");
                    }
            }
        }

        private static void Phase(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.live && mb.started && !mb.destroyed) Call(mb, message);
        }

        // ---------------------------------------------------------------- coroutines

        internal static void StopCoroutines(MonoBehaviour mb) { foreach (Coroutine c in coroutines) if (c.owner == mb) c.done = true; }

        /// <summary>
        /// This method does not check that the owner's object is active; Unity refuses, with an
        /// error, to start a coroutine on an inactive object.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        // Runs to the next yield: null waits a frame, WaitForSeconds waits scaled time, an IEnumerator runs nested,
        // a Coroutine or AsyncOperation is waited for.
        private static void Advance(Coroutine co)
        {
            co.waitFor = null;
            co.resumeFrame = Time.frame + 1;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds - 1e-4f; // float time: allow rounding
                else co.waitFor = y;
                return;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !Object.Alive(co.owner)) { co.done = true; continue; }
                if (co.resumeFrame > Time.frame || co.resumeAt > Time.time || co.waitFor is Coroutine c && !c.done || co.waitFor is AsyncOperation a && !a.isDone) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---------------------------------------------------------------- destroy

        internal static void Destroy(Object obj, float t)
        {
            if (!Object.Alive(obj)) return;
            if (t > 0) timed.Add((obj, Time.time + t));
            else if (!dying.Contains(obj)) dying.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.go.components.Remove(c);
                return;
            }
            GameObject go = Object.AsGameObject(obj);
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree)
                foreach (Component comp in g.components.ToArray())
                    if (comp is MonoBehaviour mb && mb.live) { mb.live = false; Call(mb, "OnDisable"); }
            foreach (GameObject g in tree)
                foreach (Component comp in g.components.ToArray())
                    if (comp is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component comp in g.components) comp.destroyed = true;
            }
            if (go.tf.parentTf != null) go.tf.parentTf.children.Remove(go.tf);
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.tf.children) Collect(child.go, into);
        }

        // ---------------------------------------------------------------- find

        /// <summary>Components (or GameObjects) of active objects assignable to type, in creation order.</summary>
        internal static List<Object> FindAll(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }

        // ---------------------------------------------------------------- scenes

        private static void Loads()
        {
            foreach (AsyncOperation op in SceneManager.loading.ToArray())
            {
                if (op.progress < 0.9f) op.progress = 0.9f;
                else if (op.allowSceneActivation)
                {
                    SceneManager.loading.Remove(op);
                    LoadScene(op.scene);
                    op.progress = 1;
                    op.isDone = true;
                }
            }
            string next = SceneManager.pending;
            SceneManager.pending = null;
            if (next != null) LoadScene(next);
        }

        // Destroys every root object not kept by DontDestroyOnLoad (prefabs stay), builds the scene, wakes it, raises sceneLoaded.
        private static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action builder))
            {
                Debug.Error("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (go.tf.parentTf == null && !go.keep && !go.isAsset) DestroyNow(go);
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            engineThread = Environment.CurrentManagedThreadId;
            SceneManager.active = name;
            building++;
            try
            {
                builder();
            }
            finally
            {
                building--;
            }
            Wake();
            SceneManager.RaiseLoaded();
        }

        // ---------------------------------------------------------------- instantiate

        /// <summary>Copies the whole hierarchy of a GameObject (or of a component's object) with every component and its
        /// serialized fields; references to objects inside the original point to their copies.</summary>
        internal static T Clone<T>(T original, Transform parent, Vector3 position, Quaternion rotation, bool worldPose) where T : Object
        {
            GameObject source = Object.AsGameObject(original);
            if (source == null)
            {
                Object o = (Object)Activator.CreateInstance(original.GetType(), true);
                Cloner.CopyFields(original, o, new Dictionary<Object, Object>());
                o.objName = original.objName + "(Clone)";
                return (T)o;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            building++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, map, pairs);
                copy.objName = source.objName + "(Clone)";
                foreach (var (from, to) in pairs) Cloner.CopyFields(from, to, map);
                if (parent != null) copy.tf.Attach(parent);
                if (worldPose) { copy.tf.position = position; copy.tf.rotation = rotation; }
            }
            finally
            {
                building--;
            }
            // A clone made between frames is woken only by the next Step, unlike Unity, where
            // Awake and OnEnable run before Instantiate returns.
            if (inFrame && building == 0) Wake();
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject copy = new GameObject(source.objName) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = copy;
            if (source.tf is RectTransform rt) ((RectTransform)copy.AddComponent(typeof(RectTransform))).sizeDelta = rt.sizeDelta;
            copy.tf.localPos = source.tf.localPos;
            copy.tf.localRot = source.tf.localRot;
            copy.tf.localScl = source.tf.localScl;
            map[source.tf] = copy.tf;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = copy;
                copy.components.Add(cc);
                if (cc is MonoBehaviour mb) behaviours.Add(mb);
                map[c] = cc;
                pairs.Add((c, cc));
            }
            foreach (Transform child in source.tf.children) CloneTree(child.go, map, pairs).tf.Attach(copy.tf);
            foreach (Component c in copy.components) if (c is MonoBehaviour mb) Refresh(mb);
            return copy;
        }
    }
}
