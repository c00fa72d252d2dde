// Stand-in for Unity's serializer (JsonUtility, the field rules of the Inspector and of
// Instantiate); not the real library. JSON is read and written with System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Public and [SerializeField] fields, nested [Serializable] classes, arrays, Lists and enums as
    /// numbers. A UnityEngine.Object is written as {"instanceID":N} and read back to the live
    /// object of that id, or null.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly Dictionary<int, Object> written = new Dictionary<int, Object>();

        public static string ToJson(object obj)
        {
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream))
            {
                WriteValue(writer, obj, obj.GetType());
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            // This stub creates any type, a component included, unlike Unity's FromJson, which
            // throws for types derived from UnityEngine.Object; for those, Unity requires
            // FromJsonOverwrite.
            object obj = Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, obj);
            return (T)obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                Fill(document.RootElement, objectToOverwrite);
            }
        }

        private static void WriteValue(Utf8JsonWriter writer, object value, Type type)
        {
            Type element = Serialization.ElementType(type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                var obj = value as Object;
                int id = obj == null ? 0 : obj.GetInstanceID();
                if (id != 0)
                {
                    written[id] = obj;
                }
                writer.WriteStartObject();
                writer.WriteNumber("instanceID", id);
                writer.WriteEndObject();
            }
            else if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type == typeof(float))
            {
                writer.WriteNumberValue((float)value);
            }
            else if (type == typeof(double))
            {
                writer.WriteNumberValue((double)value);
            }
            else if (type.IsPrimitive || type.IsEnum)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (element != null)
            {
                writer.WriteStartArray();
                foreach (object item in (IEnumerable)value ?? Array.Empty<object>())
                {
                    WriteValue(writer, item, element);
                }
                writer.WriteEndArray();
            }
            else
            {
                value = value ?? Activator.CreateInstance(type, true);
                writer.WriteStartObject();
                foreach (FieldInfo field in Serialization.Fields(type))
                {
                    writer.WritePropertyName(field.Name);
                    WriteValue(writer, field.GetValue(value), field.FieldType);
                }
                writer.WriteEndObject();
            }
        }

        private static void Fill(JsonElement json, object obj)
        {
            foreach (FieldInfo field in Serialization.Fields(obj.GetType()))
            {
                if (json.TryGetProperty(field.Name, out JsonElement value))
                {
                    field.SetValue(obj, Read(value, field.FieldType, field.GetValue(obj)));
                }
            }
        }

        private static object Read(JsonElement json, Type type, object existing)
        {
            Type element = Serialization.ElementType(type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                int id = json.TryGetProperty("instanceID", out JsonElement idElement) ? idElement.GetInt32() : 0;
                return written.TryGetValue(id, out Object obj) && obj != null ? obj : null;
            }
            if (type == typeof(string))
            {
                return json.GetString();
            }
            if (type == typeof(bool))
            {
                return json.GetBoolean();
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, json.GetInt64());
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(json.GetDouble(), type);
            }
            if (element != null)
            {
                return Serialization.MakeList(type, json.EnumerateArray().Select(item => Read(item, element, null)));
            }
            object result = existing ?? Activator.CreateInstance(type, true);
            Fill(json, result);
            return result;
        }
    }

    /// <summary>
    /// Which fields Unity serializes, and the two things it does with them beside JSON: filling
    /// a new component as the deserializer does, and copying a component for Instantiate.
    /// </summary>
    internal static class Serialization
    {
        private static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// The serialized fields of a script or a plain class, base classes first.
        /// </summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (!cache.TryGetValue(type, out FieldInfo[] fields))
            {
                var levels = new List<FieldInfo[]>();
                for (Type t = type; t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
                {
                    levels.Insert(0, t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                        .ToArray());
                }
                fields = cache[type] = levels.SelectMany(level => level).ToArray();
            }
            return fields;
        }

        internal static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        /// <summary>
        /// An array or a List of the given type holding the items.
        /// </summary>
        internal static IList MakeList(Type type, IEnumerable<object> items)
        {
            object[] all = items.ToArray();
            IList list = type.IsArray ? Array.CreateInstance(type.GetElementType(), all.Length) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < all.Length; i++)
            {
                if (type.IsArray)
                {
                    list[i] = all[i];
                }
                else
                {
                    list.Add(all[i]);
                }
            }
            return list;
        }

        private static bool IsEngineType(Type t)
        {
            return typeof(Object).IsAssignableFrom(t) && (t.Namespace ?? "").StartsWith("UnityEngine");
        }

        private static bool IsSerializable(Type type)
        {
            Type element = ElementType(type);
            if (element != null)
            {
                return ElementType(element) == null && IsSerializable(element);
            }
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !typeof(Delegate).IsAssignableFrom(type));
        }

        private static bool IsPlainClass(Type type)
        {
            return type.IsClass && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && ElementType(type) == null;
        }

        /// <summary>
        /// As Unity's deserializer leaves a new component: no null array, List or [Serializable]
        /// object among its serialized fields, nor among the elements of its arrays.
        /// </summary>
        internal static void FillDefaults(object obj, int depth)
        {
            if (depth > 7)
            {
                return;
            }
            foreach (FieldInfo field in Fields(obj.GetType()))
            {
                Type type = field.FieldType;
                Type element = ElementType(type);
                object value = field.GetValue(obj);
                if (value == null && (element != null || IsPlainClass(type)))
                {
                    value = type.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(type, true);
                    field.SetValue(obj, value);
                }
                if (value is IList list && element != null && IsPlainClass(element))
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        list[i] = list[i] ?? Activator.CreateInstance(element, true);
                        FillDefaults(list[i], depth + 1);
                    }
                }
                else if (value != null && IsPlainClass(type))
                {
                    FillDefaults(value, depth + 1);
                }
            }
        }

        /// <summary>
        /// A script's serialized fields, and all the state of a built-in component, copied to the
        /// clone; references into the copied hierarchy are pointed at the copy.
        /// </summary>
        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                IEnumerable<FieldInfo> fields = IsEngineType(t)
                    ? t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly)
                    : Fields(t).Where(f => f.DeclaringType == t);
                foreach (FieldInfo field in fields)
                {
                    field.SetValue(to, Copy(field.GetValue(from), map));
                }
            }
        }

        private static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object copy) ? copy : obj;
            }
            if (value == null || value is ValueType || value is string)
            {
                return value;
            }
            Type type = value.GetType();
            if (value is IList list && ElementType(type) != null)
            {
                return MakeList(type, list.Cast<object>().Select(item => Copy(item, map)));
            }
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(type, true);
                foreach (FieldInfo field in Fields(type))
                {
                    field.SetValue(copy, Copy(field.GetValue(value), map));
                }
                return copy;
            }
            return value;
        }
    }
}
