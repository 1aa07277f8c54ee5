// Plain stand-in for Unity's serialization: which fields it keeps, Instantiate's cloning of a
// hierarchy, JsonUtility and PlayerPrefs (kept in a JSON file in the working directory), and the
// attributes the game's scripts carry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine {
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    internal static class Serialization {
        private static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Unity's serialized fields: public or [SerializeField], not static, readonly or [NonSerialized], of a type it keeps.</summary>
        public static FieldInfo[] Fields(Type type) {
            if (fields.TryGetValue(type, out var result)) return result;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
                list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && IsSerializable(f.FieldType)));
            }
            return fields[type] = list.ToArray();
        }

        /// <summary>
        /// Nested arrays and lists pass this recursive check, while Unity keeps no array or list of
        /// arrays or lists; and Quaternion, Bounds and Rect carry no [Serializable] in these stubs,
        /// so fields of those types are dropped here, where Unity keeps them.
        /// </summary>
        public static bool IsSerializable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsClass(t) || t.IsValueType && t.IsDefined(typeof(SerializableAttribute))
            || t.IsArray && IsSerializable(t.GetElementType()) || IsList(t) && IsSerializable(t.GetGenericArguments()[0]);

        /// <summary>A [Serializable] class, kept by value.</summary>
        public static bool IsClass(Type t) => t.IsClass && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
            && t.IsDefined(typeof(SerializableAttribute), false) && !IsList(t) && !typeof(Delegate).IsAssignableFrom(t);

        public static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        public static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        public static object New(Type t) => Activator.CreateInstance(t, true);

        /// <summary>An array or list of the given type holding the items.</summary>
        public static object Collection(Type type, List<object> items) {
            if (type.IsArray) {
                var array = Array.CreateInstance(ElementType(type), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            var list = (IList)New(type);
            foreach (var item in items) list.Add(item);
            return list;
        }
    }

    /// <summary>
    /// Instantiate: clones a whole hierarchy with new script instances, copies the serialized
    /// fields and points references into the cloned hierarchy at the clones.
    /// </summary>
    internal static class Cloner {
        public static T Instantiate<T>(T original, Transform parent) where T : Object {
            // Any other Object, such as a Mesh, fails this cast with an InvalidCastException,
            // while Unity's Instantiate also copies assets of that kind.
            var source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CloneObject(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map) {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            Engine.AwakeTree(copy);
            return (T)map[original];
        }

        private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map) {
            var copy = new GameObject(source.name);
            copy.SetActiveQuietly(source.activeSelf);
            map[source] = copy;
            foreach (var component in source.components) {
                var clone = component is Transform && component.GetType() == typeof(Transform) ? copy.transform : (Component)Serialization.New(component.GetType());
                if (clone != copy.transform) copy.Attach(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform.children) {
                var childCopy = CloneObject(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map) {
            foreach (var field in Serialization.Fields(source.GetType())) {
                field.SetValue(target, CopyValue(field.GetValue(source), field.FieldType, map));
            }
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map) {
            // A null class, array or list field stays null in the clone; Unity's serializer keeps
            // no null for these, so its clone gets a default instance or an empty collection.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var clone) ? clone : o;
            if (type.IsArray || Serialization.IsList(type)) {
                var elementType = Serialization.ElementType(type);
                return Serialization.Collection(type, ((IEnumerable)value).Cast<object>().Select(v => CopyValue(v, elementType, map)).ToList());
            }
            // The value's own type is copied, so a subclass stays a subclass; Unity, without
            // [SerializeReference], copies by the field's declared type.
            if (Serialization.IsClass(value.GetType())) {
                var copy = Serialization.New(value.GetType());
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }

    /// <summary>Unity's JSON rules: public fields only, a null class or array element written as a default instance, a null array or list as empty, a null string as "", enums as numbers.</summary>
    public static class JsonUtility {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint) {
            using var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint })) {
                WriteValue(writer, obj, obj.GetType());
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        private static void WriteValue(Utf8JsonWriter w, object value, Type type) {
            if (type == typeof(string)) w.WriteStringValue((string)value ?? "");
            else if (type == typeof(bool)) w.WriteBooleanValue((bool)value);
            else if (type == typeof(float)) w.WriteNumberValue((float)value);
            else if (type == typeof(double)) w.WriteNumberValue((double)value);
            else if (type.IsEnum || type.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(value));
            else if (type.IsArray || Serialization.IsList(type)) {
                w.WriteStartArray();
                if (value != null) foreach (var item in (IEnumerable)value) WriteValue(w, item, Serialization.ElementType(type));
                w.WriteEndArray();
            } else if (typeof(Object).IsAssignableFrom(type)) {
                w.WriteStartObject();
                // GetHashCode is written where Unity writes the object's instance ID.
                w.WriteNumber("instanceID", value == null ? 0 : value.GetHashCode());
                w.WriteEndObject();
            } else {
                value ??= Serialization.New(type);
                w.WriteStartObject();
                foreach (var field in Serialization.Fields(type)) {
                    w.WritePropertyName(field.Name);
                    WriteValue(w, field.GetValue(value), field.FieldType);
                }
                w.WriteEndObject();
            }
        }

        public static T FromJson<T>(string json) {
            using var document = JsonDocument.Parse(json);
            // For a UnityEngine.Object type this returns a new instance with no fields read, since
            // ReadValue stops at such types, where Unity's FromJson throws.
            return (T)ReadValue(document.RootElement, typeof(T), Serialization.New(typeof(T)));
        }

        private static object ReadValue(JsonElement e, Type type, object current) {
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : current;
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False ? e.GetBoolean() : current;
            if (type.IsEnum) return Enum.ToObject(type, e.GetInt64());
            if (type.IsPrimitive) return Convert.ChangeType(e.GetDouble(), type);
            if (type.IsArray || Serialization.IsList(type)) {
                if (e.ValueKind != JsonValueKind.Array) return current;
                var elementType = Serialization.ElementType(type);
                return Serialization.Collection(type, e.EnumerateArray().Select(x => ReadValue(x, elementType, Serialization.IsClass(elementType) ? Serialization.New(elementType) : null)).ToList());
            }
            if (e.ValueKind != JsonValueKind.Object || typeof(Object).IsAssignableFrom(type)) return current;
            current ??= Serialization.New(type);
            foreach (var field in Serialization.Fields(type)) {
                if (e.TryGetProperty(field.Name, out var property)) {
                    field.SetValue(current, ReadValue(property, field.FieldType, field.GetValue(current)));
                }
            }
            return current;
        }
    }

    /// <summary>Key-value strings kept in PlayerPrefs.json in the working directory, so they outlive the process.</summary>
    public static class PlayerPrefs {
        private static readonly string path = Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.json");
        private static Dictionary<string, string> values;

        private static Dictionary<string, string> Values =>
            values ??= File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var value) ? value : defaultValue;

        /// <summary>As in Unity, kept in memory until Save or the app's quit writes the file.</summary>
        public static void SetString(string key, string value) => Values[key] = value;

        public static void Save() => File.WriteAllText(path, JsonSerializer.Serialize(Values));

        public static void DeleteAll() {
            Values.Clear();
            File.WriteAllText(path, "{}");
        }
    }
}
