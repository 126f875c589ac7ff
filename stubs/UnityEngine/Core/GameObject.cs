// Stand-in for the Unity engine's API: UnityEngine.GameObject (components, active state, tags, finding).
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
            set { tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public int layer { get; set; }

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
            if (componentType == typeof(Transform)) return transformComponent;
            if (typeof(RectTransform).IsAssignableFrom(componentType))
            {
                if (transformComponent is RectTransform) return transformComponent;
                transformComponent.ReplaceWith((RectTransform)Activator.CreateInstance(componentType, true));
                return transformComponent;
            }
            foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent req = (RequireComponent)a;
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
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

        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (c.GetType().Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components) if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in components) if (type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(this, includeInactive, list, true);
            return list.Count > 0 ? list[0] : default(T);
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (Component c in GetComponentsInChildren<Component>(includeInactive))
                if (type.IsInstanceOfType(c)) return c;
            return null;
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

        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            for (Transform t = transformComponent; (object)t != null; t = t.parentTransform)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }
        #endregion

        #region Messages
        /// <summary>Calls the method of that name on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false); }
        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true); }

        /// <summary>Calls the method of that name on every MonoBehaviour of this object and its children.</summary>
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, false); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, true); }

        void BroadcastMessage(string methodName, object parameter, bool hasArg)
        {
            if (!activeInHierarchy) return;
            Engine.SendMessage(this, methodName, parameter, hasArg);
            foreach (Transform child in transformComponent.children.ToArray())
                child.gameObject.BroadcastMessage(methodName, parameter, hasArg);
        }
        #endregion

        #region Find
        /// <summary>An active game object by name, or by path ("a/b", "/root/child").</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                bool rooted = name.StartsWith("/");
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                string rest = slash < 0 ? null : path.Substring(slash + 1);
                foreach (GameObject go in Engine.LiveObjects())
                {
                    if (go.name != first || !go.activeInHierarchy) continue;
                    if (rooted && (object)go.transformComponent.parentTransform != null) continue;
                    Transform found = rest == null ? go.transformComponent : go.transformComponent.Find(rest);
                    if ((object)found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                return null;
            }
            foreach (GameObject go in Engine.LiveObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.LiveObjects())
                if (go.tagValue == tag && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects())
                if (go.tagValue == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
        #endregion
    }
}
