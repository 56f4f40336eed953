// Stand-in for the engine's player loop (namespace UnityEngine): the host calls that the example
// program and the tests use to register and load scenes, run frames, click, tap and drag, find
// objects and fill a scene builder's unassigned fields; and the machinery behind them (the object
// registry, messages, coroutines, scene loads, Instantiate and Destroy). Written for this project.
//
// One frame (Step): Time.deltaTime = dt; pending scene loads are carried out; pending Starts;
// Updates; coroutines; coroutines waiting for WaitForEndOfFrame; objects destroyed this frame are
// removed (OnDestroy) and test false from then on. Exceptions thrown by game code are not caught.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>builder makes the objects of scene index (SceneManager.LoadSceneAsync(index)).</summary>
        public static void RegisterScene(int index, Action builder) { EngineRuntime.s_scenes[index] = builder; }

        /// <summary>Destroys every object (kept ones too, with OnDestroy), forgets the scenes,
        /// pending loads, sceneLoaded handlers, input and time.</summary>
        public static void Reset() { EngineRuntime.Reset(); }

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Step(float dt) { EngineRuntime.Step(dt); }

        public static void RunFrames(int n, float dt = 1f / 30f)
        {
            for (int i = 0; i < n; i++) Step(dt);
        }

        /// <summary>Runs as many frames of dt as it takes to cover seconds.</summary>
        public static void RunSeconds(float seconds, float dt = 1f / 30f)
        {
            RunFrames((int)Math.Ceiling(seconds / dt - 1e-4), dt);
        }

        /// <summary>The first object, in hierarchy order, whose names from its root read like
        /// "Root/child/child"; inactive objects are found too, destroyed ones (also those destroyed
        /// earlier in the current frame) are not. Null when there is none.</summary>
        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            foreach (GameObject root in EngineRuntime.s_roots.ToArray())
            {
                GameObject found = Match(root, names, 0);
                if (!ReferenceEquals(found, null)) return found;
            }
            return null;
        }

        static GameObject Match(GameObject go, string[] names, int i)
        {
            if (go.m_dead || go.m_destroying || go.name != names[i]) return null;
            if (i == names.Length - 1) return go;
            foreach (Transform child in go.m_transform.m_children)
            {
                GameObject found = Match(child.m_gameObject, names, i + 1);
                if (!ReferenceEquals(found, null)) return found;
            }
            return null;
        }

        /// <summary>The names from the root down to go, joined by '/'.</summary>
        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.m_transform.m_parent; !ReferenceEquals(t, null); t = t.m_parent) path = t.name + "/" + path;
            return path;
        }

        /// <summary>Every object not destroyed, roots in order, each followed by its children depth
        /// first.</summary>
        public static IEnumerable<GameObject> AllObjects()
        {
            var all = new List<GameObject>();
            foreach (GameObject root in EngineRuntime.s_roots) EngineRuntime.CollectTree(root, all);
            return all.Where(go => !go.m_destroying).ToList();
        }

        /// <summary>Runs b's onClick listeners if b is active in the hierarchy and enabled; false (and
        /// nothing runs) otherwise.</summary>
        public static bool Click(Button b)
        {
            if (Object.IsNull(b) || b.m_destroying || !b.isActiveAndEnabled) return false;
            b.onClick.Invoke();
            return true;
        }

        /// <summary>Sends OnMouseDown, then OnMouseUpAsButton, to the enabled scripts on go if go is
        /// active in the hierarchy; false otherwise.</summary>
        public static bool Tap(GameObject go)
        {
            if (Object.IsNull(go) || go.m_destroying || !go.activeInHierarchy) return false;
            foreach (string message in new[] { "OnMouseDown", "OnMouseUpAsButton" })
            {
                foreach (MonoBehaviour mb in go.m_components.OfType<MonoBehaviour>().ToArray())
                    if (!mb.m_destroying && mb.isActiveAndEnabled) EngineRuntime.Send(mb, message);
            }
            return true;
        }

        /// <summary>Presses button 0 at p (screen pixels): Input.GetMouseButtonDown(0) is true in
        /// the next frame, GetMouseButton(0) until MouseUp.</summary>
        public static void MouseDown(Vector2 p)
        {
            EngineRuntime.s_mousePosition = p;
            EngineRuntime.s_mouseHeld = true;
            EngineRuntime.s_mouseDownQueued = true;
        }

        public static void MouseMove(Vector2 p) { EngineRuntime.s_mousePosition = p; }

        /// <summary>Releases button 0: Input.GetMouseButtonUp(0) is true in the next frame.</summary>
        public static void MouseUp()
        {
            EngineRuntime.s_mouseHeld = false;
            EngineRuntime.s_mouseUpQueued = true;
        }

        /// <summary>
        /// Gives every public (or [SerializeField]) instance field of c that is null, not named in
        /// leaveEmpty and not [HideInInspector] its default part:
        /// 1. a game script type (a MonoBehaviour of the game): an existing component of exactly
        ///    that type is pointed to: one made since the current scene build began (or, outside a
        ///    build, any live one), else one on a kept object; parts made by this same Fill call are
        ///    not pointed to, except the part that holds the field (a back reference);
        /// 2. otherwise GameObject, Transform / RectTransform, Image, Text, Button (with an Image),
        ///    SpriteRenderer, SpriteMask, Animator, AudioSource, BoxCollider2D or a game script type
        ///    gets a new child of c's object named after the field, holding that component; a new
        ///    game script part is filled the same way in turn;
        /// 3. Sprite and AudioClip get a blank placeholder named after the field;
        /// 4. a non-null array of those types gets each null element filled as a new child (or
        ///    placeholder) named after the field and the index (m_star0, m_star1, ...).
        /// Value types, strings, lists, null arrays and other types are left alone. Parts made
        /// outside a scene build get their Awake when the fill is complete.
        /// </summary>
        public static void Fill(Component c, params string[] leaveEmpty) { EngineRuntime.Fill(c, leaveEmpty ?? new string[0]); }
    }

    /// <summary>The engine's state and machinery behind the public types and EngineHost.</summary>
    internal static class EngineRuntime
    {
        internal static readonly Assembly s_engineAssembly = typeof(EngineRuntime).Assembly;

        static long s_nextSerial = 1;
        /// <summary>True while a component's constructor (and field initializers) runs.</summary>
        internal static bool s_bBuildingComponent;
        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<Component> s_components = new List<Component>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Object> s_destroyQueue = new List<Object>();

        internal static readonly Dictionary<int, Action> s_scenes = new Dictionary<int, Action>();
        static readonly Queue<KeyValuePair<int, AsyncOperation>> s_pendingLoads = new Queue<KeyValuePair<int, AsyncOperation>>();
        static bool s_building;
        static long s_buildStartSerial = long.MaxValue;
        static int s_suppressAwake;

        internal static int s_frame;
        internal static double s_time;
        internal static float s_deltaTime;
        internal static bool s_inStep;
        internal static bool s_inEndOfFrame;

        internal static Vector3 s_mousePosition;
        internal static bool s_mouseHeld, s_mouseDownQueued, s_mouseUpQueued, s_mouseDownNow, s_mouseUpNow;

        static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            s_roots.Add(go);
        }

        internal static void Register(Component c)
        {
            c.m_serial = s_nextSerial++;
            s_components.Add(c);
            if (c is MonoBehaviour mb) s_behaviours.Add(mb);
        }

        internal static void CollectTree(GameObject go, List<GameObject> into)
        {
            if (go.m_dead) return;
            into.Add(go);
            foreach (Transform child in go.m_transform.m_children) CollectTree(child.m_gameObject, into);
        }

        static GameObject RootOf(GameObject go)
        {
            Transform t = go.m_transform;
            while (!ReferenceEquals(t.m_parent, null)) t = t.m_parent;
            return t.m_gameObject;
        }

        static bool IsKept(GameObject go) { return RootOf(go).m_kept; }

        internal static void Keep(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_gameObject;
            if (Object.IsNull(go)) return;
            RootOf(go).m_kept = true;
        }

        // ---- messages ----

        static MethodInfo FindMessage(Type type, string name)
        {
            MethodInfo found;
            if (s_messages.TryGetValue((type, name), out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                                    null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            s_messages[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the message if the script has it; one that returns an IEnumerator is
        /// started as a coroutine.</summary>
        internal static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo method = FindMessage(mb.GetType(), message);
            if (method == null) return;
            object result = method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
            if (result is IEnumerator routine) StartCoroutine(mb, routine);
        }

        static void Awaken(Component c)
        {
            if (c.m_awoken) return;
            c.m_awoken = true;
            if (c is MonoBehaviour mb) Send(mb, "Awake");
        }

        internal static void AwakeIfLive(Component c)
        {
            if (!s_building && s_suppressAwake == 0 && !c.m_destroying && c.m_gameObject.activeInHierarchy) Awaken(c);
        }

        /// <summary>Awake for the not yet awoken components of go's tree that are now active.</summary>
        static void AwakeTree(GameObject go)
        {
            if (s_building || s_suppressAwake > 0) return;
            var tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
                foreach (Component c in g.m_components.ToArray())
                    if (!c.m_awoken && !c.m_destroying && g.activeInHierarchy) Awaken(c);
        }

        static void StopTreeCoroutines(GameObject go)
        {
            var tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
                foreach (MonoBehaviour mb in g.m_components.OfType<MonoBehaviour>())
                    mb.StopAllCoroutines();
        }

        // ---- hierarchy ----

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_dead) return;
            bool before = go.activeInHierarchy;
            go.m_activeSelf = value;
            bool after = go.activeInHierarchy;
            if (before && !after) StopTreeCoroutines(go);
            if (!before && after) AwakeTree(go);
        }

        internal static void SetParent(Transform child, Transform parent, bool worldPositionStays)
        {
            GameObject go = child.m_gameObject;
            if (go.m_dead || ReferenceEquals(child.m_parent, parent)) return;
            for (Transform t = parent; !ReferenceEquals(t, null); t = t.m_parent)
                if (ReferenceEquals(t, child)) throw new InvalidOperationException("SetParent: " + go.name + " cannot go under its own child");
            bool before = go.activeInHierarchy;
            Vector3 position = child.position, euler = child.eulerAngles;
            if (ReferenceEquals(child.m_parent, null)) s_roots.Remove(go);
            else child.m_parent.m_children.Remove(child);
            child.m_parent = parent;
            if (ReferenceEquals(parent, null)) s_roots.Add(go);
            else parent.m_children.Add(child);
            if (worldPositionStays)
            {
                child.position = position;
                child.eulerAngles = euler;
            }
            bool after = go.activeInHierarchy;
            if (before && !after) StopTreeCoroutines(go);
            if (!before && after) AwakeTree(go);
        }

        internal static void SetSiblingIndex(Transform t, int index)
        {
            if (ReferenceEquals(t.m_parent, null))
            {
                s_roots.Remove(t.m_gameObject);
                s_roots.Insert(Math.Max(0, Math.Min(index, s_roots.Count)), t.m_gameObject);
            }
            else
            {
                List<Transform> siblings = t.m_parent.m_children;
                siblings.Remove(t);
                siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), t);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (mb.m_dead || mb.m_destroying) return null;
            if (!mb.m_gameObject.activeInHierarchy)
            {
                Console.WriteLine("[engine] coroutine not started: '" + mb.name + "' is inactive");
                return null;
            }
            var co = new Coroutine(mb, routine);
            mb.m_coroutines.Add(co);
            s_coroutines.Add(co);
            co.Advance();
            return co;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                MonoBehaviour owner = co.m_owner;
                if (owner.m_dead || owner.m_destroying || !owner.m_gameObject.activeInHierarchy) { co.Finish(); continue; }
                if (co.Ready(endOfFrame)) co.Advance();
            }
        }

        // ---- frames ----

        internal static void Step(float dt)
        {
            if (s_inStep) throw new InvalidOperationException("EngineHost.Step called inside a frame");
            s_inStep = true;
            try
            {
                s_frame++;
                s_time += dt;
                s_deltaTime = dt;
                s_mouseDownNow = s_mouseDownQueued;
                s_mouseUpNow = s_mouseUpQueued;
                s_mouseDownQueued = s_mouseUpQueued = false;

                while (s_pendingLoads.Count > 0)
                {
                    KeyValuePair<int, AsyncOperation> load = s_pendingLoads.Dequeue();
                    LoadScene(load.Key, load.Value);
                }

                for (int i = 0; i < s_behaviours.Count; i++)
                {
                    MonoBehaviour mb = s_behaviours[i];
                    if (mb.m_started || !mb.m_awoken || mb.m_destroying || !mb.isActiveAndEnabled) continue;
                    mb.m_started = true;
                    Send(mb, "Start");
                }

                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                    if (mb.m_started && !mb.m_destroying && mb.isActiveAndEnabled) Send(mb, "Update");

                RunCoroutines(false);
                s_inEndOfFrame = true;
                RunCoroutines(true);
                RemoveDestroyed();
            }
            finally
            {
                s_inStep = false;
                s_inEndOfFrame = false;
                s_mouseDownNow = s_mouseUpNow = false;
            }
        }

        // ---- scenes ----

        internal static AsyncOperation RequestLoad(int index)
        {
            if (!s_scenes.ContainsKey(index)) throw new ArgumentException("no scene is registered for index " + index);
            var op = new AsyncOperation();
            s_pendingLoads.Enqueue(new KeyValuePair<int, AsyncOperation>(index, op));
            return op;
        }

        static void LoadScene(int index, AsyncOperation op)
        {
            List<GameObject> unloaded = s_roots.Where(r => !r.m_kept).ToList();
            foreach (GameObject root in unloaded) MarkDestroying(root);
            foreach (GameObject root in unloaded) Kill(root);
            Compact();

            int first = s_components.Count;
            s_buildStartSerial = s_nextSerial;
            s_building = true;
            try { s_scenes[index](); }
            finally { s_building = false; }

            // Every Awake of the new scene runs, even on an object that an earlier Awake destroyed.
            for (int i = first; i < s_components.Count; i++)
            {
                Component c = s_components[i];
                if (!c.m_awoken && !c.m_dead && c.m_gameObject.activeInHierarchy) Awaken(c);
            }
            op.isDone = true;
            SceneManager.RaiseSceneLoaded(new Scene());
        }

        internal static void Reset()
        {
            if (s_inStep) throw new InvalidOperationException("EngineHost.Reset called inside a frame");
            try
            {
                List<GameObject> roots = s_roots.ToList();
                foreach (GameObject root in roots) MarkDestroying(root);
                foreach (GameObject root in roots) Kill(root);
            }
            finally
            {
                foreach (Component c in s_components) c.m_dead = c.m_gameObject.m_dead = true;
                foreach (Coroutine co in s_coroutines) co.m_done = true;
                s_roots.Clear(); s_components.Clear(); s_behaviours.Clear();
                s_coroutines.Clear(); s_destroyQueue.Clear(); s_scenes.Clear(); s_pendingLoads.Clear();
                SceneManager.ClearSceneLoaded();
                s_building = false;
                s_buildStartSerial = long.MaxValue;
                s_suppressAwake = 0;
                s_frame = 0;
                s_time = 0;
                s_deltaTime = 0f;
                s_mousePosition = Vector3.zero;
                s_mouseHeld = s_mouseDownQueued = s_mouseUpQueued = s_mouseDownNow = s_mouseUpNow = false;
            }
        }

        // ---- destruction ----

        internal static void Destroy(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is Transform) throw new InvalidOperationException("a transform cannot be destroyed; destroy its game object");
            if (obj is GameObject go)
            {
                if (go.m_destroying) return;
                MarkDestroying(go);
            }
            else if (obj is Component c)
            {
                if (c.m_destroying) return;
                c.m_destroying = true;
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            s_destroyQueue.Add(obj);
        }

        static void MarkDestroying(GameObject go)
        {
            var tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                g.m_destroying = true;
                foreach (Component c in g.m_components)
                {
                    c.m_destroying = true;
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            }
        }

        /// <summary>OnDestroy for every awoken script of go's tree, then the tree is dead and gone.</summary>
        static void Kill(GameObject go)
        {
            if (go.m_dead) return;
            var tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
                foreach (Component c in g.m_components.ToArray())
                    SendOnDestroy(c);
            foreach (GameObject g in tree)
            {
                g.m_dead = true;
                foreach (Component c in g.m_components) c.m_dead = true;
            }
            Transform parent = go.m_transform.m_parent;
            if (ReferenceEquals(parent, null)) s_roots.Remove(go);
            else parent.m_children.Remove(go.m_transform);
        }

        static void SendOnDestroy(Component c)
        {
            if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_dead)
            {
                mb.StopAllCoroutines();
                Send(mb, "OnDestroy");
            }
        }

        static void RemoveDestroyed()
        {
            while (s_destroyQueue.Count > 0)
            {
                Object[] batch = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (Object obj in batch)
                {
                    if (obj.m_dead) continue;
                    if (obj is GameObject go) Kill(go);
                    else if (obj is Component c)
                    {
                        SendOnDestroy(c);
                        c.m_dead = true;
                        c.m_gameObject.m_components.Remove(c);
                    }
                    else obj.m_dead = true;
                }
            }
            Compact();
        }

        static void Compact()
        {
            s_components.RemoveAll(c => c.m_dead);
            s_behaviours.RemoveAll(b => b.m_dead);
            s_coroutines.RemoveAll(co => co.m_done);
        }

        // ---- Instantiate ----

        /// <summary>
        /// Copies the object of original with its children and all their components. Public and
        /// [SerializeField] fields of game scripts are copied (not readonly ones, not delegates);
        /// references to objects or components inside the copied tree, also inside arrays and
        /// List&lt;T&gt;, point to the copies (arrays and lists are new instances); other references
        /// stay. Other fields keep the new instance's initializer values. The engine parts copy
        /// their own state. The copy is named "name(Clone)"; with a parent it keeps the original's
        /// local placement, without one it takes the original's world placement. Awake runs for the
        /// copy's active components once it is complete.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            if (Object.IsNull(original)) throw new ArgumentException("Instantiate: the original is null or destroyed");
            GameObject source = original as GameObject ?? (original as Component)?.m_gameObject;
            if (ReferenceEquals(source, null)) throw new ArgumentException("Instantiate copies game objects and components only");

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy;
            s_suppressAwake++;
            try
            {
                copy = CopyTree(source, map, pairs);
                copy.name = source.name + "(Clone)";
                if (ReferenceEquals(parent, null))
                {
                    copy.m_transform.m_localPosition = source.m_transform.position;
                    copy.m_transform.m_localEuler = source.m_transform.eulerAngles;
                }
                else SetParent(copy.m_transform, parent, false);

                foreach (KeyValuePair<Component, Component> pair in pairs)
                {
                    pair.Value.CopyStateFrom(pair.Key);
                    foreach (FieldInfo f in SerializedFields(pair.Key.GetType(), false))
                        f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map));
                }
            }
            finally { s_suppressAwake--; }
            AwakeTree(copy);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(source.name);
            copy.m_activeSelf = source.m_activeSelf;
            copy.m_transform.CopyPlacementFrom(source.m_transform);
            map[source] = copy;
            map[source.m_transform] = copy.m_transform;
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_dead) continue;
                Component made = copy.AddRaw(c.GetType());
                map[c] = made;
                pairs.Add(new KeyValuePair<Component, Component>(c, made));
            }
            foreach (Transform child in source.m_transform.m_children.ToArray())
            {
                if (child.m_gameObject.m_dead) continue;
                GameObject childCopy = CopyTree(child.m_gameObject, map, pairs);
                SetParent(childCopy.m_transform, copy.m_transform, false);
            }
            return copy;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array && array.Rank == 1)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map));
                return copy;
            }
            return value;
        }

        /// <summary>The fields a game script shows to the engine: public or [SerializeField],
        /// instance, not readonly, not [NonSerialized], not delegates (and for Fill, not
        /// [HideInInspector]); declared by the game's own types only.</summary>
        static IEnumerable<FieldInfo> SerializedFields(Type type, bool forFill)
        {
            for (Type t = type; t != null && t.Assembly != s_engineAssembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (forFill && f.IsDefined(typeof(HideInInspector), true)) continue;
                    yield return f;
                }
            }
        }

        // ---- Fill ----

        static bool IsGameScript(Type t)
        {
            return t.Assembly != s_engineAssembly && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters;
        }

        static bool IsEnginePart(Type t)
        {
            return t.Assembly == s_engineAssembly && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract &&
                   !typeof(Transform).IsAssignableFrom(t) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
        }

        static bool IsFillable(Type t)
        {
            return t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(GameObject) || t == typeof(Transform) ||
                   t == typeof(RectTransform) || IsGameScript(t) || IsEnginePart(t);
        }

        internal static void Fill(Component c, string[] leaveEmpty)
        {
            if (Object.IsNull(c)) throw new ArgumentNullException(nameof(c));
            long callStart = s_nextSerial;
            int first = s_components.Count;
            s_suppressAwake++;
            try { FillInto(c, leaveEmpty, callStart, new List<Component>()); }
            finally { s_suppressAwake--; }
            if (s_building || s_suppressAwake > 0) return;
            for (int i = first; i < s_components.Count; i++)
            {
                Component made = s_components[i];
                if (!made.m_awoken && !made.m_dead && !made.m_destroying && made.m_gameObject.activeInHierarchy) Awaken(made);
            }
        }

        static void FillInto(Component c, string[] leaveEmpty, long callStart, List<Component> chain)
        {
            if (chain.Count > 32) throw new InvalidOperationException("Fill: parts nest deeper than 32 (" + c.GetType().Name + ")");
            chain.Add(c);
            foreach (FieldInfo f in SerializedFields(c.GetType(), true).ToList())
            {
                if (Array.IndexOf(leaveEmpty, f.Name) >= 0) continue;
                Type type = f.FieldType;
                object value = f.GetValue(c);
                if (type.IsArray)
                {
                    if (!(value is Array array) || array.Rank != 1 || !IsFillable(type.GetElementType())) continue;
                    for (int i = 0; i < array.Length; i++)
                        if (array.GetValue(i) == null)
                            array.SetValue(MakePart(type.GetElementType(), f.Name + i, c, callStart, chain, false), i);
                    continue;
                }
                if (value != null || !IsFillable(type)) continue;
                f.SetValue(c, MakePart(type, f.Name, c, callStart, chain, true));
            }
            chain.RemoveAt(chain.Count - 1);
        }

        static object MakePart(Type type, string name, Component owner, long callStart, List<Component> chain, bool mayPoint)
        {
            if (type == typeof(Sprite)) return new Sprite(name);
            if (type == typeof(AudioClip)) return new AudioClip(name);
            if (mayPoint && IsGameScript(type))
            {
                Component existing = chain.LastOrDefault(p => p.GetType() == type) ?? FindExisting(type, owner, callStart);
                if (!ReferenceEquals(existing, null)) return existing;
            }
            var child = new GameObject(name);
            SetParent(child.m_transform, owner.m_gameObject.m_transform, false);
            if (type == typeof(GameObject)) return child;
            if (typeof(Transform).IsAssignableFrom(type)) return child.m_transform;
            if (type == typeof(Button)) child.AddRaw(typeof(Image));
            Component part = child.AddRaw(type);
            if (IsGameScript(type)) FillInto(part, new string[0], callStart, chain);
            return part;
        }

        /// <summary>Rule 1 of Fill: a live component of exactly this type, made before this Fill call.</summary>
        static Component FindExisting(Type type, Component owner, long callStart)
        {
            Component kept = null;
            foreach (Component c in s_components)
            {
                if (c.GetType() != type || c.m_dead || c.m_destroying || c.m_serial >= callStart || ReferenceEquals(c, owner)) continue;
                if (!s_building || c.m_serial >= s_buildStartSerial) return c;
                if (ReferenceEquals(kept, null) && IsKept(c.m_gameObject)) kept = c;
            }
            return kept;
        }
    }
}
