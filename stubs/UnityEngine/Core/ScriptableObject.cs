// Stand-in for the Unity engine's API: UnityEngine.ScriptableObject (a data object that is not on a GameObject).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }
}
