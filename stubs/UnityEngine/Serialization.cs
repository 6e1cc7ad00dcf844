// Stand-in for the Unity engine's serialization: which fields are serialized, the copy Instantiate
// makes of them, the blank placeholders that missing scene references and art get, and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Placeholders
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsStubType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
            {
                return false;
            }
            // Only the field's modifiers are checked here. Unity also skips fields whose type it
            // cannot serialize, such as dictionaries and delegates.
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        // The serialized fields of a script or data class, from its own type down to the engine's
        // base classes.
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                if (IsStubType(t) && t.IsSubclassOf(typeof(Object)))
                {
                    break;
                }
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (IsSerialized(f))
                    {
                        list.Add(f);
                    }
                }
            }
            return list;
        }

        // Unassigned serialized references of engine types get a blank stand-in, as missing art;
        // references to the project's own scripts stay empty: the scene wires them.
        internal static void Fill(Behaviour b)
        {
            if (IsStubType(b.GetType()))
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields(b.GetType()))
            {
                if (f.GetValue(b) != null)
                {
                    continue;
                }
                Type ft = f.FieldType;
                object value = null;
                if (ft == typeof(string))
                {
                    value = "";
                }
                else if (ft.IsArray)
                {
                    value = Array.CreateInstance(ft.GetElementType(), 0);
                }
                else if (typeof(IList).IsAssignableFrom(ft))
                {
                    value = Activator.CreateInstance(ft);
                }
                else if (typeof(Object).IsAssignableFrom(ft))
                {
                    if (!IsStubType(ft) || ft.IsAbstract)
                    {
                        continue;
                    }
                    // Unity leaves an unassigned reference null. This stub builds a child
                    // GameObject named after the field, with the component asked for. An
                    // AudioSource also gets a clip of 44100 samples at 44100 Hz, one second long.
                    if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                    {
                        GameObject go = new GameObject(f.Name);
                        go.transform.SetParent(b.transform, false);
                        value = ft == typeof(GameObject) ? go : (ft == typeof(Transform) ? (object)go.transform : go.AddComponent(ft));
                        if (value is AudioSource)
                        {
                            ((AudioSource)value).clip = AudioClip.Create(f.Name, 44100, 1, 44100, false);
                        }
                    }
                    else
                    {
                        // Other engine asset types get a bare instance named after the field,
                        // where Unity keeps null.
                        Object asset = (Object)Activator.CreateInstance(ft, true);
                        asset.name = f.Name;
                        value = asset;
                    }
                }
                else if (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false))
                {
                    value = Activator.CreateInstance(ft, true);
                }
                if (value != null)
                {
                    f.SetValue(b, value);
                }
            }
        }

        // Copies a component's fields onto its clone; references inside the cloned tree point to
        // the clone's own objects.
        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    // Engine components copy all their state; scripts copy what is serialized.
                    if (!f.IsStatic && !f.IsLiteral && !f.IsNotSerialized && (IsStubType(t) || IsSerialized(f)))
                    {
                        fields.Add(f);
                    }
                }
            }
            foreach (FieldInfo f in fields)
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            Object unityObject = value as Object;
            if (!ReferenceEquals(unityObject, null))
            {
                Object mapped;
                return map.TryGetValue(unityObject, out mapped) ? mapped : value;
            }
            // Unity does not serialize delegate fields, so its clones do not carry them. This stub
            // copies each handler, and a handler whose target was cloned is bound to the clone.
            Delegate d = value as Delegate;
            if (d != null)
            {
                Delegate result = null;
                foreach (Delegate single in d.GetInvocationList())
                {
                    Object owner = single.Target as Object;
                    Object mapped;
                    Delegate copy = !ReferenceEquals(owner, null) && map.TryGetValue(owner, out mapped)
                        ? Delegate.CreateDelegate(single.GetType(), mapped, single.Method)
                        : single;
                    result = Delegate.Combine(result, copy);
                }
                return result;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            // Any other class is copied field by field, private fields too, whether or not it is
            // marked Serializable. Unity copies only serializable classes.
            object clone = Activator.CreateInstance(value.GetType(), true);
            for (Type t = value.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!f.IsStatic && !f.IsLiteral)
                    {
                        f.SetValue(clone, CopyValue(f.GetValue(value), map));
                    }
                }
            }
            return clone;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            MemoryStream stream = new MemoryStream();
            JsonWriterOptions options = new JsonWriterOptions();
            options.Indented = prettyPrint;
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
            {
                WriteObject(writer, obj);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            // Unity's FromJson throws for MonoBehaviour and ScriptableObject types. This stub
            // creates them like any other type.
            object obj = Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, obj);
            return (T)obj;
        }

        // Only the fields that the text names are set; the others keep their values.
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                ReadInto(doc.RootElement, objectToOverwrite);
            }
        }

        static void WriteObject(Utf8JsonWriter writer, object obj)
        {
            writer.WriteStartObject();
            foreach (FieldInfo f in Placeholders.SerializedFields(obj.GetType()))
            {
                // Engine object fields are left out here. Unity's ToJson records them by instance
                // id.
                if (typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    continue;
                }
                writer.WritePropertyName(f.Name);
                WriteValue(writer, f.GetValue(obj));
            }
            writer.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter writer, object value)
        {
            if (value == null || value is Object)
            {
                writer.WriteNullValue();
            }
            else if (value is string)
            {
                writer.WriteStringValue((string)value);
            }
            else if (value is bool)
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (value is Enum)
            {
                writer.WriteNumberValue(Convert.ToInt32(value));
            }
            else if (value is int || value is long || value is short || value is uint)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (value is float || value is double)
            {
                writer.WriteNumberValue(Convert.ToDouble(value));
            }
            else if (value is IList)
            {
                writer.WriteStartArray();
                foreach (object item in (IList)value)
                {
                    WriteValue(writer, item);
                }
                writer.WriteEndArray();
            }
            else
            {
                writer.WriteStartObject();
                foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (Placeholders.IsSerialized(f))
                    {
                        writer.WritePropertyName(f.Name);
                        WriteValue(writer, f.GetValue(value));
                    }
                }
                writer.WriteEndObject();
            }
        }

        static void ReadInto(JsonElement element, object target)
        {
            List<FieldInfo> fields = target.GetType().IsValueType || !(target is Object)
                ? new List<FieldInfo>(Array.FindAll(target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), Placeholders.IsSerialized))
                : Placeholders.SerializedFields(target.GetType());
            foreach (FieldInfo f in fields)
            {
                JsonElement value;
                if (element.TryGetProperty(f.Name, out value) && !typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    if (IsObjectList(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(target, ReadValue(value, f.FieldType, f.GetValue(target)));
                }
            }
        }

        static bool IsObjectList(Type t)
        {
            Type element = t.IsArray ? t.GetElementType() : (t.IsGenericType ? t.GetGenericArguments()[0] : null);
            return element != null && typeof(IList).IsAssignableFrom(t) && typeof(Object).IsAssignableFrom(element);
        }

        static object ReadValue(JsonElement value, Type type, object existing)
        {
            if (value.ValueKind == JsonValueKind.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return value.GetString();
            }
            if (type == typeof(bool))
            {
                return value.GetBoolean();
            }
            if (type.IsEnum)
            {
                return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString()) : Enum.ToObject(type, (int)value.GetDouble());
            }
            if (type == typeof(int) || type == typeof(long) || type == typeof(float) || type == typeof(double) || type == typeof(uint))
            {
                return Convert.ChangeType(value.GetDouble(), type);
            }
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<object> items = new List<object>();
                foreach (JsonElement item in value.EnumerateArray())
                {
                    items.Add(ReadValue(item, elementType, null));
                }
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(elementType, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in items)
                {
                    list.Add(item);
                }
                return list;
            }
            object target = existing ?? Activator.CreateInstance(type, true);
            ReadInto(value, target);
            return target;
        }
    }
}
