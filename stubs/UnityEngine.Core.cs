// Stand-in for the engine (namespaces UnityEngine and UnityEngine.SceneManagement): objects, game
// objects, components, transforms, behaviours, coroutines, time and scenes. Written for this project
// from the calls its scripts make; it draws nothing. The frame loop, scene loading, copying and the
// host calls live in EngineHost.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>Base of everything the engine keeps. A destroyed object compares equal to null and
    /// tests false (from the end of the frame it was destroyed in).</summary>
    public class Object
    {
        string m_name = "";
        internal bool m_dead;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_dead; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>Copies a game object (or the object of a component) with its children and all
        /// their components; see EngineHost.cs for what is copied.</summary>
        public static T Instantiate<T>(T original) where T : Object { return EngineRuntime.Clone(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return EngineRuntime.Clone(original, parent); }

        public static void Destroy(Object obj) { EngineRuntime.Destroy(obj); }

        public static void DontDestroyOnLoad(Object target) { EngineRuntime.Keep(target); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal readonly RectTransform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_kept;
        internal bool m_destroying;

        public GameObject(string name)
        {
            this.name = name;
            EngineRuntime.Register(this);
            m_transform = (RectTransform)AddRaw(typeof(RectTransform));
        }

        public Transform transform { get { return m_transform; } }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_dead || !m_activeSelf) return false;
                Transform parent = m_transform.m_parent;
                return ReferenceEquals(parent, null) || parent.m_gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value) { EngineRuntime.SetActive(this, value); }

        /// <summary>Awake runs at once when the object is active, except while a scene is being built
        /// (then after the whole scene is built).</summary>
        public T AddComponent<T>() where T : Component
        {
            if (typeof(Transform).IsAssignableFrom(typeof(T))) return GetComponent<T>();
            Component c = AddRaw(typeof(T));
            EngineRuntime.AwakeIfLive(c);
            return (T)c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
                if (c is T found) return found;
            return default(T);
        }


        internal Component AddRaw(Type type)
        {
            Component c;
            EngineRuntime.s_bBuildingComponent = true;
            try { c = (Component)Activator.CreateInstance(type, true); }
            finally { EngineRuntime.s_bBuildingComponent = false; }
            c.m_gameObject = this;
            c.m_destroying = m_destroying;
            m_components.Add(c);
            EngineRuntime.Register(c);
            return c;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal long m_serial;
        internal bool m_awoken;
        internal bool m_destroying;

        public GameObject gameObject { get { return m_gameObject; } }

        public Transform transform { get { return m_gameObject.m_transform; } }

        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }


        /// <summary>Copies this part's own state from a part of the same type (used by Instantiate).</summary>
        internal virtual void CopyStateFrom(Component source) { }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

        public bool isActiveAndEnabled { get { return !m_dead && m_enabled && m_gameObject.activeInHierarchy; } }

        internal override void CopyStateFrom(Component source) { m_enabled = ((Behaviour)source).m_enabled; }
    }

    /// <summary>Game scripts. The messages Awake, Start, Update, OnDestroy, OnMouseDown and
    /// OnMouseUpAsButton are found by name (any access modifier) and called by the frame loop.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_started;
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineRuntime.StartCoroutine(this, routine); }

        public void StopCoroutine(Coroutine routine)
        {
            if (!ReferenceEquals(routine, null) && routine.m_owner == this) routine.Finish();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_coroutines.ToArray()) c.Finish();
        }
    }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Vector3 m_localEuler;
        internal Vector3 m_localScale = Vector3.one;

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }

        /// <summary>World position: the parent's world position plus the local one (rotation and
        /// scale do not enter the sum).</summary>
        public Vector3 position
        {
            get { return ReferenceEquals(m_parent, null) ? m_localPosition : m_parent.position + m_localPosition; }
            set { m_localPosition = ReferenceEquals(m_parent, null) ? value : value - m_parent.position; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localEuler; }
            set { m_localEuler = Quaternion.NormalizeEuler(value); }
        }

        /// <summary>World angles: the parent's plus the local ones, each kept in [0, 360).</summary>
        public Vector3 eulerAngles
        {
            get { return ReferenceEquals(m_parent, null) ? m_localEuler : Quaternion.NormalizeEuler(m_parent.eulerAngles + m_localEuler); }
            set { m_localEuler = Quaternion.NormalizeEuler(ReferenceEquals(m_parent, null) ? value : value - m_parent.eulerAngles); }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(eulerAngles); }
            set { eulerAngles = value.eulerAngles; }
        }

        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

        public Transform parent { get { return m_parent; } set { SetParent(value); } }

        /// <summary>Keeps the world position and angles, as the engine does.</summary>
        public void SetParent(Transform parent) { EngineRuntime.SetParent(this, parent, true); }

        public void SetSiblingIndex(int index) { EngineRuntime.SetSiblingIndex(this, index); }

        internal virtual void CopyPlacementFrom(Transform source)
        {
            m_localPosition = source.m_localPosition;
            m_localEuler = source.m_localEuler;
            m_localScale = source.m_localScale;
        }
    }

    /// <summary>Every game object's transform. anchoredPosition is kept on its own, apart from
    /// position; rect is centred and sized by sizeDelta.</summary>
    public sealed class RectTransform : Transform
    {
        Vector2 m_anchoredPosition;
        Vector2 m_sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition { get { return m_anchoredPosition; } set { m_anchoredPosition = value; } }

        public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }

        public Rect rect { get { return new Rect(-m_sizeDelta.x * 0.5f, -m_sizeDelta.y * 0.5f, m_sizeDelta.x, m_sizeDelta.y); } }

        internal override void CopyPlacementFrom(Transform source)
        {
            base.CopyPlacementFrom(source);
            var rt = (RectTransform)source;
            m_anchoredPosition = rt.m_anchoredPosition;
            m_sizeDelta = rt.m_sizeDelta;
        }
    }

    public class YieldInstruction { }

    /// <summary>Resumes the coroutine once this much frame time has gone by.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    /// <summary>Resumes the coroutine at the end of the current frame, after every Update and
    /// every other coroutine.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Done once its scene load has been carried out.</summary>
    public sealed class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>A running coroutine. A yielded IEnumerator runs inside it as a sub-coroutine.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Other }

        internal readonly MonoBehaviour m_owner;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal Wait m_wait;
        internal int m_frame;
        internal double m_until;
        internal object m_waitOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }

        internal void Finish()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
        }

        internal bool Ready(bool endOfFrame)
        {
            switch (m_wait)
            {
                case Wait.EndOfFrame: return endOfFrame && EngineRuntime.s_frame >= m_frame;
                case Wait.NextFrame: return !endOfFrame && EngineRuntime.s_frame > m_frame;
                case Wait.Seconds: return !endOfFrame && EngineRuntime.s_frame > m_frame && EngineRuntime.s_time >= m_until - 1e-6;
                default:
                    if (endOfFrame) return false;
                    if (m_waitOn is Coroutine other) return other.m_done;
                    return ((AsyncOperation)m_waitOn).isDone;
            }
        }

        /// <summary>Runs the coroutine to its next yield (or its end).</summary>
        internal void Advance()
        {
            try
            {
                while (true)
                {
                    IEnumerator top = m_stack.Peek();
                    if (!top.MoveNext())
                    {
                        m_stack.Pop();
                        if (m_stack.Count == 0) { Finish(); return; }
                        continue;
                    }
                    object yielded = top.Current;
                    if (yielded is IEnumerator nested) { m_stack.Push(nested); continue; }
                    SetWait(yielded);
                    return;
                }
            }
            catch
            {
                Finish();
                throw;
            }
        }

        void SetWait(object yielded)
        {
            m_frame = EngineRuntime.s_frame;
            m_waitOn = null;
            if (yielded is WaitForSeconds seconds)
            {
                m_wait = Wait.Seconds;
                m_until = EngineRuntime.s_time + seconds.m_seconds;
            }
            else if (yielded is WaitForEndOfFrame)
            {
                m_wait = Wait.EndOfFrame;
                if (!EngineRuntime.s_inStep || EngineRuntime.s_inEndOfFrame) m_frame++;
            }
            else if (yielded is Coroutine || yielded is AsyncOperation)
            {
                m_wait = Wait.Other;
                m_waitOn = yielded;
            }
            else
            {
                m_wait = Wait.NextFrame;
            }
        }
    }

    public static class Time
    {
        /// <summary>The time step of the current frame (EngineHost.Step).</summary>
        public static float deltaTime { get { return EngineRuntime.s_deltaTime; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { }

    /// <summary>Only whole-scene loads exist here.</summary>
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>The scene is loaded at the start of the next frame: every object not kept by
        /// DontDestroyOnLoad is destroyed and the builder registered for the index makes the new one.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return EngineRuntime.RequestLoad(sceneBuildIndex); }

        internal static void RaiseSceneLoaded(Scene scene)
        {
            UnityAction<Scene, LoadSceneMode> handlers = sceneLoaded;
            if (handlers != null) handlers(scene, LoadSceneMode.Single);
        }

        internal static void ClearSceneLoaded() { sceneLoaded = null; }
    }
}
