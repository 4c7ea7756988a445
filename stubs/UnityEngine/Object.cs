// Stand-in for the Unity engine, part of a plain replacement with no rendering, physics or editor:
// objects, components, messages, transforms and coroutines. Only the members the game and its
// player call; what is here really works.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type m_type;

        public RequireComponent(Type _type)
        {
            m_type = _type;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class Coroutine
    {
    }

    public class Object
    {
        internal bool m_destroyed;

        private string m_name = string.Empty;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        internal virtual bool IsDestroyed
        {
            get { return m_destroyed; }
        }

        // A destroyed object compares equal to null, as in Unity.
        private static bool IsNull(Object _object)
        {
            return (object)_object == null || _object.IsDestroyed;
        }

        public static bool operator ==(Object _a, Object _b)
        {
            bool aNull = IsNull(_a);
            bool bNull = IsNull(_b);
            return (aNull || bNull) ? (aNull && bNull) : ReferenceEquals(_a, _b);
        }

        public static bool operator !=(Object _a, Object _b)
        {
            return !(_a == _b);
        }

        public static implicit operator bool(Object _object)
        {
            return !IsNull(_object);
        }

        public override bool Equals(object _other)
        {
            return ReferenceEquals(this, _other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>
        /// Builds a fresh copy of a prefab; Awake and OnEnable run once the whole copy is built.
        /// </summary>
        public static GameObject Instantiate(GameObject _original)
        {
            // Only a prefab from Resources.Load carries a build function; any other object, which
            // Unity would clone, has none and fails here.
            return Engine.Build(_original.m_prefab);
        }

        /// <summary>
        /// Destroys at once, sending OnDisable to an active object and taking it off the object
        /// list, where Unity waits until after the current frame's update; a component passed here
        /// throws on the cast instead of being removed as in Unity.
        /// </summary>
        public static void Destroy(Object _object)
        {
            ((GameObject)_object).DestroyTree();
        }

        /// <summary>
        /// A component passed here throws on the cast, where Unity applies this to the component's
        /// GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object _object)
        {
            ((GameObject)_object).m_dontDestroy = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();

        internal bool m_active = true;

        internal bool m_dontDestroy;

        // Set while the object is part of a scene or prefab still being built: no messages yet.
        internal bool m_pending;

        // For a prefab asset: the function that builds a copy.
        internal readonly Func<GameObject> m_prefab;

        private readonly Transform m_transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string _name)
        {
            name = _name;
            m_transform = new RectTransform();
            m_transform.gameObject = this;
            m_components.Add(m_transform);
            Engine.Register(this);
        }

        internal GameObject(string _name, Func<GameObject> _prefab)
        {
            name = _name;
            m_prefab = _prefab;
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public bool activeSelf
        {
            get { return m_active; }
        }

        public bool activeInHierarchy
        {
            get { return m_active && !m_destroyed && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool _value)
        {
            bool wasActive = activeInHierarchy;
            m_active = _value;
            if (wasActive != activeInHierarchy)
            {
                Notify(this, !wasActive);
            }
        }

        /// <summary>
        /// Sends OnEnable (after Awake, the first time) or OnDisable down the active part of the tree.
        /// </summary>
        internal static void Notify(GameObject _object, bool _enable)
        {
            if (_object.m_pending)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in _object.m_components.OfType<MonoBehaviour>().ToArray())
            {
                if (_enable && !_object.activeInHierarchy)
                {
                    return;
                }
                if (_enable)
                {
                    behaviour.Enable();
                }
                else
                {
                    behaviour.Send("OnDisable");
                }
            }
            foreach (Transform child in _object.m_transform.m_children.ToArray())
            {
                if (child.gameObject.m_active)
                {
                    Notify(child.gameObject, _enable);
                }
            }
        }

        internal void DestroyTree()
        {
            if (m_destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                Notify(this, false);
            }
            m_transform.SetParent(null, false);
            MarkDestroyed(this);
        }

        private static void MarkDestroyed(GameObject _object)
        {
            _object.m_destroyed = true;
            Engine.s_objects.Remove(_object);
            foreach (Transform child in _object.m_transform.m_children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private Component AddComponent(Type _type)
        {
            foreach (RequireComponent required in _type.GetCustomAttributes<RequireComponent>(true))
            {
                if (!m_components.Any(required.m_type.IsInstanceOfType))
                {
                    AddComponent(required.m_type);
                }
            }
            Component component = (Component)Activator.CreateInstance(_type, true);
            component.gameObject = this;
            m_components.Add(component);
            if (component is MonoBehaviour behaviour && !m_pending && activeInHierarchy)
            {
                behaviour.Enable();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return m_components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// This object first, then its active children depth first.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            // Takes this object's own component even when the object is inactive; Unity returns
            // components from active objects only.
            T found = GetComponent<T>();
            foreach (Transform child in m_transform.m_children)
            {
                if (found != null)
                {
                    break;
                }
                if (child.gameObject.activeInHierarchy)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                }
            }
            return found;
        }

        public static GameObject Find(string _name)
        {
            return Engine.s_objects.FirstOrDefault(o => o.name == _name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        internal override bool IsDestroyed
        {
            get { return gameObject.m_destroyed; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this sends no OnEnable or OnDisable here, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        private bool m_awake;

        internal bool m_started;

        internal void Enable()
        {
            if (!m_awake)
            {
                m_awake = true;
                Send("Awake");
            }
            Send("OnEnable");
        }

        /// <summary>
        /// Calls the message of that name, public or private, if the script has it. As in Unity, an
        /// exception is printed and the frame goes on.
        /// </summary>
        internal void Send(string _message, params object[] _args)
        {
            Type[] types = _args.Select(a => a.GetType()).ToArray();
            MethodInfo method = GetType().GetMethod(_message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
            try
            {
                method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, _args, null);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }

        /// <summary>
        /// Runs the routine to its first yield; it goes on after each frame's layout pass.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator _routine)
        {
            // Runs even on an inactive object; Unity logs an error and does not start the routine
            // there.
            Engine.Resume(this, _routine);
            return new Coroutine();
        }
    }

    public class Transform : Component
    {
        internal Transform m_parent;

        internal readonly List<Transform> m_children = new List<Transform>();

        private Vector3 m_eulerAngles;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return m_parent; }
        }

        /// <summary>
        /// The parent's position plus the local one: scale and rotation do not move children here.
        /// </summary>
        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
            set { localPosition = m_parent == null ? value : value - m_parent.position; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int _index)
        {
            return m_children[_index];
        }

        public void SetParent(Transform _parent)
        {
            SetParent(_parent, true);
        }

        public void SetParent(Transform _parent, bool _worldPositionStays)
        {
            Vector3 world = position;
            m_parent?.m_children.Remove(this);
            // Reparenting sends no OnEnable or OnDisable here, even when activeInHierarchy
            // changes, unlike Unity, which sends them when it does.
            m_parent = _parent;
            _parent?.m_children.Add(this);
            if (_worldPositionStays)
            {
                position = world;
            }
        }

        public void Rotate(float _x, float _y, float _z)
        {
            m_eulerAngles += new Vector3(_x, _y, _z);
        }

        public void Rotate(Vector3 _axis, float _angle)
        {
            m_eulerAngles += _axis * _angle;
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(Mathf.Repeat(m_eulerAngles.x, 360f), Mathf.Repeat(m_eulerAngles.y, 360f), Mathf.Repeat(m_eulerAngles.z, 360f)); }
        }
    }

    /// <summary>
    /// Every object carries one. Its anchors are a point, so a rect is its sizeDelta around its pivot
    /// and the anchored position is the local one.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }
    }
}
