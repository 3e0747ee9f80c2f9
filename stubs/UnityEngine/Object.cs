// Stand-in for the Unity engine, which is not rebuilt here: objects, components and their
// lifecycle, only as far as the project's scripts use them. The Host class runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies the original, as Unity's Instantiate does.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)original.Copy();
        }

        protected virtual Object Copy()
        {
            return (Object)MemberwiseClone();
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> s_all = new List<GameObject>();
        private readonly List<Component> _components = new List<Component>();
        private bool _active = true;

        public string tag = "Untagged";

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            s_all.Add(this);
            AddComponent<Transform>();
        }

        public bool activeSelf => _active;
        public Transform transform => GetComponent<Transform>();
        internal Component[] components => _components.ToArray();

        /// <summary>
        /// Activating wakes and enables the behaviours; deactivating stops their coroutines.
        /// </summary>
        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            foreach (var component in components)
            {
                if (!(component is Behaviour behaviour)) continue;
                if (value) behaviour.Activate();
                else (behaviour as MonoBehaviour)?.StopAllCoroutines();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds the components named by [RequireComponent] first; a RectTransform replaces the
        /// Transform. On an active object the new behaviour gets Awake and OnEnable at once.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.requiredComponent) == null) AddComponent(required.requiredComponent);
            }
            if (typeof(Transform).IsAssignableFrom(type)) _components.RemoveAll(c => c is Transform);

            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            FillSerializedClasses(component);
            _components.Add(component);
            if (_active && component is Behaviour behaviour) behaviour.Activate();
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        /// <summary>
        /// Unity's serializer never leaves a serialized field of a [Serializable] class null.
        /// </summary>
        private static void FillSerializedClasses(Component component)
        {
            for (var type = component.GetType(); type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var fieldType = field.FieldType;
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && fieldType.IsDefined(typeof(SerializableAttribute), false)
                        && fieldType.IsClass && !fieldType.IsArray && fieldType.Assembly != typeof(string).Assembly
                        && !typeof(Object).IsAssignableFrom(fieldType) && field.GetValue(component) == null)
                    {
                        field.SetValue(component, Activator.CreateInstance(fieldType, true));
                    }
                }
            }
        }

        public Component GetComponent(Type type)
        {
            return _components.Find(type.IsInstanceOfType);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 localScale = Vector3.one;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;

        /// <summary>
        /// Anchors are not modelled: the rect is as large as sizeDelta.
        /// </summary>
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
    }

    public class Behaviour : Component
    {
        private bool _awoken;
        internal bool started;

        public bool enabled { get; set; } = true;

        internal void Activate()
        {
            if (!_awoken)
            {
                _awoken = true;
                Call("Awake");
            }
            if (enabled) Call("OnEnable");
        }

        /// <summary>
        /// Calls the engine message of that name, as Unity does, whatever its access.
        /// </summary>
        internal void Call(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        private readonly List<IEnumerator> _coroutines = new List<IEnumerator>();

        /// <summary>
        /// Runs to the first yield now; the host resumes it once a frame after Update.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) _coroutines.Add(routine);
        }

        public void StopAllCoroutines()
        {
            _coroutines.Clear();
        }

        internal void StepCoroutines()
        {
            foreach (var routine in _coroutines.ToArray())
            {
                if (_coroutines.Contains(routine) && !routine.MoveNext()) _coroutines.Remove(routine);
            }
        }
    }
}
