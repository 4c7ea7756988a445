// Stand-in for the Unity engine's UI, events and audio components: plain, with no rendering or
// sound output. Only the members the game and its player call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction _call)
        {
            m_listeners.Add(_call);
        }

        public void Invoke()
        {
            foreach (UnityAction listener in m_listeners.ToArray())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>
        /// The selectables on active objects.
        /// </summary>
        public static List<Selectable> allSelectables
        {
            get { return Engine.s_objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_components.OfType<Selectable>()).ToList(); }
        }
    }

    public class Button : Selectable
    {
        public Events.UnityEvent onClick { get; } = new Events.UnityEvent();
    }

    /// <summary>
    /// Its content's top starts at the viewport's top and moves up by at most the part of its height
    /// that the viewport does not show; the layout pass clamps it there, as Unity's clamped movement.
    /// </summary>
    public class ScrollRect : Behaviour
    {
        public RectTransform content { get; set; }

        public RectTransform viewport { get; set; }

        /// <summary>
        /// 1 shows the content's top, 0 its bottom.
        /// </summary>
        public float verticalNormalizedPosition
        {
            get { return HiddenHeight() > 0f ? 1f - content.localPosition.y / HiddenHeight() : 1f; }
            set { content.localPosition = new Vector3(content.localPosition.x, (1f - value) * HiddenHeight(), 0f); }
        }

        private float HiddenHeight()
        {
            return Mathf.Max(0f, content.rect.height - viewport.rect.height);
        }

        internal void Clamp()
        {
            content.localPosition = new Vector3(content.localPosition.x, Math.Clamp(content.localPosition.y, 0f, HiddenHeight()), 0f);
        }
    }

    /// <summary>
    /// In the layout pass at the end of each frame, places its active children top to bottom and
    /// sizes its own height to fit them.
    /// </summary>
    public class VerticalLayoutGroup : Behaviour
    {
        public float spacing { get; set; }

        internal void Arrange()
        {
            RectTransform rectTransform = (RectTransform)transform;
            List<RectTransform> children = rectTransform.m_children.Where(c => c.gameObject.m_active).Cast<RectTransform>().ToList();
            float height = children.Sum(c => c.sizeDelta.y) + spacing * Math.Max(0, children.Count - 1);
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
            float top = height * (1f - rectTransform.pivot.y);
            foreach (RectTransform child in children)
            {
                child.localPosition = new Vector3(child.localPosition.x, top - child.sizeDelta.y * (1f - child.pivot.y), 0f);
                top -= child.sizeDelta.y + spacing;
            }
        }
    }
}

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    /// <summary>
    /// Keeps what would be heard: its clip, whether it plays or is paused, its volume. A one-shot is
    /// printed as it starts.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private bool m_playing;

        internal bool m_paused;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            get { return m_playing && !m_paused; }
        }

        public void Play()
        {
            m_playing = true;
            m_paused = false;
        }

        public void Pause()
        {
            m_paused = true;
        }

        public void UnPause()
        {
            m_paused = false;
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
        }

        public void PlayOneShot(AudioClip _clip)
        {
            Console.WriteLine("PlayOneShot " + _clip.name);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}
