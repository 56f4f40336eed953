// Stand-in for the engine's art, collider, animation and audio parts (namespace UnityEngine):
// Sprite, SpriteRenderer, SpriteMask, BoxCollider2D, Animator, AudioClip and AudioSource. Written
// for this project from the calls its scripts make. They only keep state: nothing is drawn, no
// animation plays and no animation event fires, no sound is heard. An AudioSource prints
// "[sound] <clip name>" for every Play / PlayOneShot and keeps the names in Played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A blank picture with a name.</summary>
    public sealed class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    /// <summary>A sound with a name. A clip of length 0 (the default) has no end: a non-looping
    /// Play of it keeps playing until Stop.</summary>
    public sealed class AudioClip : Object
    {
        public AudioClip(string name, float length = 0f)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public abstract class Renderer : Component
    {
        bool m_enabled = true;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

        internal override void CopyStateFrom(Component source) { m_enabled = ((Renderer)source).m_enabled; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override void CopyStateFrom(Component source)
        {
            base.CopyStateFrom(source);
            var s = (SpriteRenderer)source;
            sprite = s.sprite;
            color = s.color;
        }
    }

    /// <summary>Its size is its transform's localScale.</summary>
    public sealed class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }

        internal override void CopyStateFrom(Component source)
        {
            base.CopyStateFrom(source);
            sprite = ((SpriteMask)source).sprite;
        }
    }

    public abstract class Collider2D : Behaviour { }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override void CopyStateFrom(Component source)
        {
            base.CopyStateFrom(source);
            size = ((BoxCollider2D)source).size;
        }
    }

    /// <summary>Plays no animation, so a parameter set on it changes nothing.</summary>
    public sealed class Animator : Behaviour
    {
        public void SetBool(string name, bool value) { }
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_playing;
        bool m_paused;
        double m_startedAt; // while paused: the time already played

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        /// <summary>The clip names this source was asked to play (Play and PlayOneShot), in order.</summary>
        public List<string> Played { get; } = new List<string>();

        /// <summary>True from Play until Stop (or Pause), or until a non-looping clip with a length
        /// has run out.</summary>
        public bool isPlaying
        {
            get
            {
                if (!m_playing) return false;
                if (loop || Object.IsNull(clip) || clip.length <= 0f) return true;
                return EngineRuntime.s_time - m_startedAt < clip.length;
            }
        }

        /// <summary>A disabled or inactive source plays nothing, as in the engine.</summary>
        public void Play()
        {
            m_paused = false;
            if (!isActiveAndEnabled || Object.IsNull(clip)) { m_playing = false; return; }
            Record(clip);
            m_playing = true;
            m_startedAt = EngineRuntime.s_time;
        }

        /// <summary>Plays a clip over whatever this source plays; it does not change isPlaying.</summary>
        public void PlayOneShot(AudioClip oneShot)
        {
            if (!isActiveAndEnabled || Object.IsNull(oneShot)) return;
            Record(oneShot);
        }

        public void Stop() { m_playing = false; m_paused = false; }

        public void Pause()
        {
            if (!m_playing) return;
            m_playing = false;
            m_paused = true;
            m_startedAt = EngineRuntime.s_time - m_startedAt;
        }

        public void UnPause()
        {
            if (!m_paused) return;
            m_paused = false;
            m_playing = true;
            m_startedAt = EngineRuntime.s_time - m_startedAt;
        }

        void Record(AudioClip played)
        {
            Played.Add(played.name);
            Console.WriteLine("[sound] " + played.name);
        }

        internal override void CopyStateFrom(Component source)
        {
            base.CopyStateFrom(source);
            var s = (AudioSource)source;
            clip = s.clip;
            loop = s.loop;
        }
    }
}
