// Stand-in for the Unity engine's API, internal part (not Unity API): Instantiate's copy of a tree and its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject rootOriginal = original as GameObject;
            if ((object)rootOriginal == null && original is Component) rootOriginal = ((Component)original).gameObjectValue;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);

            if ((object)rootOriginal == null)
            {
                // a plain asset (ScriptableObject, material, sprite...): a field-by-field copy
                Object copy = (Object)CreateInstance(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Transform ot = rootOriginal.transformComponent;
            GameObject root = CopyTree(rootOriginal, map);
            List<Component[]> pairs = new List<Component[]>();
            foreach (KeyValuePair<Object, Object> kv in map)
                if (kv.Key is Component && !(kv.Key is Transform)) pairs.Add(new[] { (Component)kv.Key, (Component)kv.Value });
            foreach (Component[] p in pairs)
            {
                Behaviour b = p[0] as Behaviour;
                if ((object)b != null) ((Behaviour)p[1]).enabledValue = b.enabledValue;
                CopyFields(p[0], p[1], map, 0);
            }
            root.name = rootOriginal.name + "(Clone)";

            Transform rt = root.transformComponent;
            rt.position = setPose ? position : ot.position;
            rt.rotation = setPose ? rotation : ot.rotation;

            Engine.ActivateTree(root);
            return map.TryGetValue(original, out Object result) ? result : root;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            copy.activeSelfValue = original.activeSelfValue;
            copy.tag = original.tag;
            map[original] = copy;

            Transform ot = original.transformComponent;
            Transform t = copy.transformComponent;
            RectTransform ort = ot as RectTransform;
            if ((object)ort != null)
            {
                RectTransform r = new RectTransform();
                t.ReplaceWith(r);
                r.sizeDeltaValue = ort.sizeDeltaValue;
                t = r;
            }
            t.localPositionValue = ot.localPositionValue;
            t.localRotationValue = ot.localRotationValue;
            t.localScaleValue = ot.localScaleValue;
            map[ot] = t;

            foreach (Component c in original.components)
            {
                if (c is Transform) continue;
                Component cc = (Component)CreateInstance(c.GetType());
                copy.AttachRaw(cc);
                map[c] = cc;
            }
            foreach (Transform child in ot.children)
                CopyTree(child.gameObject, map).transformComponent.SetParentRaw(t);
            return copy;
        }

        static object CreateInstance(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        static bool IsCore(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        /// <summary>
        /// Engine stand-in types copy every field but [NonSerialized] ones (their state is what Unity serializes
        /// natively); game types copy what Unity serializes: public or [SerializeField] fields of serializable types.
        /// </summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object) && !IsCore(t); t = t.BaseType)
            {
                bool engine = t.Assembly == engineAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine ? f.IsDefined(typeof(NonSerializedAttribute), false) : !IsSerializedField(f)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth, engine));
                }
            }
        }

        static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType, true);
        }

        static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray)
                return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == engineAssembly) return true;
            if (t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth, bool engine)
        {
            // A null field, list item or array element of a [Serializable] game class stays null
            // in the copy, whereas Unity's serializer gives the copy a new default instance of
            // that class.
            if (value == null) return null;
            Object o = value as Object;
            if ((object)o != null) return map.TryGetValue(o, out Object copy) ? copy : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal || value is Delegate) return value;
            if (depth > 10) return value;
            Array array = value as Array;
            if (array != null)
            {
                if (array.Rank != 1) return value;
                Array a = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) a.SetValue(CopyValue(array.GetValue(i), map, depth + 1, engine), i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1, engine));
                return list;
            }
            if (!IsSerializableType(t, false)) return value;
            if (t.IsValueType && t.Assembly == engineAssembly) return value;
            object result = CreateInstance(t);
            CopyFields(value, result, map, depth + 1);
            return result;
        }
    }
}
