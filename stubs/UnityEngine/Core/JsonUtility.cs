// Stand-in for the Unity engine's API: UnityEngine.JsonUtility (JSON into public and [SerializeField] fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>Null for a null or empty string; ArgumentException when the text is not a JSON object.</summary>
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                    // Any type is built here, MonoBehaviour and ScriptableObject included, unlike
                    // Unity's FromJson, which rejects those types and needs FromJsonOverwrite for
                    // them.
                    object result = Activator.CreateInstance(typeof(T), true);
                    Fill(result, doc.RootElement);
                    return (T)result;
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
        }

        static void Fill(object target, JsonElement obj)
        {
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    JsonElement value;
                    if (!obj.TryGetProperty(f.Name, out value)) continue;
                    object v;
                    if (Read(value, f.FieldType, out v)) f.SetValue(target, v);
                }
            }
        }

        static bool Read(JsonElement e, Type type, out object result)
        {
            result = null;
            if (type == typeof(string))
            {
                if (e.ValueKind == JsonValueKind.String) result = e.GetString();
                return e.ValueKind == JsonValueKind.String || e.ValueKind == JsonValueKind.Null;
            }
            if (type == typeof(bool))
            {
                if (e.ValueKind != JsonValueKind.True && e.ValueKind != JsonValueKind.False) return false;
                result = e.GetBoolean();
                return true;
            }
            if (type.IsEnum || type.IsPrimitive)
            {
                if (e.ValueKind != JsonValueKind.Number) return false;
                Type numeric = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
                object n = Convert.ChangeType(e.GetDouble(), numeric, CultureInfo.InvariantCulture);
                result = type.IsEnum ? Enum.ToObject(type, n) : n;
                return true;
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                if (e.ValueKind != JsonValueKind.Array) return false;
                Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                foreach (JsonElement item in e.EnumerateArray())
                {
                    object v;
                    list.Add(Read(item, elementType, out v) ? v : (elementType.IsValueType ? Activator.CreateInstance(elementType) : null));
                }
                if (!type.IsArray) { result = list; return true; }
                Array array = Array.CreateInstance(elementType, list.Count);
                list.CopyTo(array, 0);
                result = array;
                return true;
            }
            if (e.ValueKind != JsonValueKind.Object || typeof(Object).IsAssignableFrom(type)) return false;
            // Nested objects of any class or struct type are filled in this stub, whereas Unity
            // only fills fields whose custom type is marked [Serializable].
            result = Activator.CreateInstance(type, true);
            Fill(result, e);
            return true;
        }
    }
}
