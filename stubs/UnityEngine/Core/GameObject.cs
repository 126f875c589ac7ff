// Stand-in for the Unity engine's API: UnityEngine.GameObject (components, active state, tags).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool activeSelfValue = true;
        internal bool keepOnLoad;
        string goName;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            goName = name;
            transformComponent = new Transform();
            AttachRaw(transformComponent);
            Engine.RegisterGameObject(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal override string GetName() { return goName; }
        internal override void SetName(string value) { goName = value; }

        public Transform transform { get { return transformComponent; } }
        public GameObject gameObject { get { return this; } }

        public string tag
        {
            get { return tagValue; }
            // Any non-empty string is accepted as a tag in this stub, unlike Unity, which throws
            // when the tag is not defined in the project's tag list.
            set { tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag) { return tagValue == tag; }

        #region Active state
        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfValue) return false;
                Transform p = transformComponent.parentTransform;
                return (object)p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            Engine.ActiveChanged(this, was);
        }
        #endregion

        #region Components
        internal void AttachRaw(Component c)
        {
            c.gameObjectValue = this;
            components.Add(c);
            Engine.RegisterComponent(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (destroyed) throw new InvalidOperationException("AddComponent on a destroyed GameObject");
            // Asking for a Transform hands back the existing one in this stub, whereas Unity
            // refuses, logs that such a component is already added, and returns null.
            if (componentType == typeof(Transform)) return transformComponent;
            if (typeof(RectTransform).IsAssignableFrom(componentType))
            {
                if (transformComponent is RectTransform) return transformComponent;
                transformComponent.ReplaceWith((RectTransform)Activator.CreateInstance(componentType, true));
                return transformComponent;
            }
            foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type t = ((RequireComponent)a).m_Type0;
                if (t != null && GetComponent(t) == null) AddComponent(t);
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            AttachRaw(c);
            if (activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(this, includeInactive, list, true);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(this, includeInactive, list, false);
            return list.ToArray();
        }

        static bool CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy) return false;
            foreach (Component c in go.components)
            {
                if (c is T)
                {
                    list.Add((T)(object)c);
                    if (firstOnly) return true;
                }
            }
            foreach (Transform child in go.transformComponent.children)
                if (CollectInChildren(child.gameObject, includeInactive, list, firstOnly)) return true;
            return false;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformComponent; (object)t != null; t = t.parentTransform)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
        #endregion

        #region Messages
        /// <summary>Calls the method of that name on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value); }
        #endregion
    }
}
