// Stand-in for the Unity engine's API: UnityEngine.Component (a part of a GameObject).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectValue;

        public GameObject gameObject { get { return gameObjectValue; } }
        /// <summary>
        /// A component with no game object gives a null transform here and an empty name; in Unity
        /// every component sits on a game object.
        /// </summary>
        public Transform transform { get { return (object)gameObjectValue == null ? null : gameObjectValue.transformComponent; } }

        internal override string GetName() { return (object)gameObjectValue == null ? string.Empty : gameObjectValue.name; }
        internal override void SetName(string value) { if ((object)gameObjectValue != null) gameObjectValue.name = value; }

        public string tag
        {
            get { return gameObjectValue.tag; }
            set { gameObjectValue.tag = value; }
        }

        public bool CompareTag(string tag) { return gameObjectValue.CompareTag(tag); }

        public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectValue.GetComponent(type); }
        public T GetComponentInChildren<T>() { return gameObjectValue.GetComponentInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObjectValue.GetComponentInParent<T>(); }
    }
}
