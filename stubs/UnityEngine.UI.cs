// Stand-in for the engine's user interface parts (namespaces UnityEngine.UI, UnityEngine.Events and
// UnityEngine.EventSystems): Button, Image, Text, UnityEvent and UnityAction. Written for this
// project from the calls its scripts make. Nothing is drawn; a button is clicked through
// EngineHost.Click.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>A list of listeners, called in the order they were added.</summary>
    public class UnityEvent
    {
        readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_listeners.Add(call); }

        public void RemoveListener(UnityAction call) { m_listeners.Remove(call); }

        public void RemoveAllListeners() { m_listeners.Clear(); }

        /// <summary>Calls the listeners that were there when Invoke began.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in m_listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;

        internal override void CopyStateFrom(Component source)
        {
            base.CopyStateFrom(source);
            color = ((Graphic)source).color;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        internal override void CopyStateFrom(Component source)
        {
            base.CopyStateFrom(source);
            var s = (Image)source;
            sprite = s.sprite;
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";

        internal override void CopyStateFrom(Component source)
        {
            base.CopyStateFrom(source);
            text = ((Text)source).text;
        }
    }

    /// <summary>A copy (Instantiate) gets its own empty onClick, since listeners added while the
    /// game runs are not part of the object.</summary>
    public class Button : Behaviour
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
    }
}

namespace UnityEngine.EventSystems
{
    // Two map scripts import this namespace and use nothing from it. A using directive only
    // compiles when the namespace holds a type, so this one marker interface is declared here.
    public interface IEventSystemHandler { }
}
