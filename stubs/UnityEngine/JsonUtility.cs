// Stand-in for Unity's JsonUtility: public and [SerializeField] fields of [Serializable] classes to and from JSON (nested classes, lists and arrays, enums as numbers); bad text throws ArgumentException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        // Unity's serializer stops at this nesting depth.
        const int max_depth = 10;

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            WriteObject(sb, obj, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return default(T);
            }
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new ArgumentException("JSON must represent an object type.");
                }
                object result = Activator.CreateInstance(typeof(T), true);
                ReadObject(doc.RootElement, result, 0);
                return (T)result;
            }
        }

        // ---- which fields ----

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Supported(f.FieldType, true))
                    {
                        yield return f;
                    }
                }
            }
        }

        static bool Supported(Type t, bool allowList)
        {
            if (t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr) && t != typeof(char))
            {
                return true;
            }
            if (t == typeof(string) || t.IsEnum)
            {
                return true;
            }
            if (allowList && t.IsArray && t.GetArrayRank() == 1)
            {
                return Supported(t.GetElementType(), false);
            }
            if (allowList && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Supported(t.GetGenericArguments()[0], false);
            }
            return IsComposite(t);
        }

        // A [Serializable] class or struct, or one of the engine's value types (Vector3, Color...).
        static bool IsComposite(Type t)
        {
            if (t.IsGenericType || t.IsAbstract || typeof(Object).IsAssignableFrom(t) || t.Namespace == "System")
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
        }

        // ---- writing ----

        static void WriteObject(StringBuilder sb, object obj, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (depth >= max_depth && IsComposite(f.FieldType))
                {
                    continue;
                }
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                WriteString(sb, f.Name);
                sb.Append(':');
                WriteValue(sb, f.GetValue(obj), f.FieldType, depth);
            }
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object value, Type type, int depth)
        {
            if (type == typeof(string))
            {
                WriteString(sb, (string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (type.IsEnum)
            {
                sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            }
            else if (type == typeof(float) || type == typeof(double))
            {
                double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                if (double.IsNaN(d) || double.IsInfinity(d))
                {
                    WriteString(sb, d.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    sb.Append(type == typeof(float) ? ((float)value).ToString("R", CultureInfo.InvariantCulture) : d.ToString("R", CultureInfo.InvariantCulture));
                }
            }
            else if (type.IsPrimitive)
            {
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (type.IsArray || type.IsGenericType)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                sb.Append('[');
                if (value != null && (!IsComposite(element) || depth + 1 < max_depth))
                {
                    bool first = true;
                    foreach (object item in (IList)value)
                    {
                        if (!first)
                        {
                            sb.Append(',');
                        }
                        first = false;
                        WriteValue(sb, item, element, depth + 1);
                    }
                }
                sb.Append(']');
            }
            else
            {
                // Unity has no null for a serializable class: it writes a default one.
                WriteObject(sb, value ?? Activator.CreateInstance(type, true), depth + 1);
            }
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20)
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }

        // ---- reading ----

        // Sets the fields named in the JSON object; the others keep what the constructor gave them.
        static void ReadObject(JsonElement json, object target, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                JsonElement item;
                if (!json.TryGetProperty(f.Name, out item))
                {
                    continue;
                }
                object value;
                if (ReadValue(item, f.FieldType, f.GetValue(target), depth, out value))
                {
                    f.SetValue(target, value);
                }
            }
        }

        // False when the JSON value does not fit the type (the field then keeps its value).
        static bool ReadValue(JsonElement json, Type type, object current, int depth, out object value)
        {
            value = null;
            switch (json.ValueKind)
            {
                case JsonValueKind.String:
                    if (type == typeof(string))
                    {
                        value = json.GetString();
                        return true;
                    }
                    if (type == typeof(float) || type == typeof(double))
                    {
                        double d;
                        if (double.TryParse(json.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                        {
                            value = type == typeof(float) ? (object)(float)d : d;
                            return true;
                        }
                    }
                    return false;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    if (type == typeof(bool))
                    {
                        value = json.GetBoolean();
                        return true;
                    }
                    return false;
                case JsonValueKind.Number:
                    return ReadNumber(json, type, out value);
                case JsonValueKind.Array:
                    if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                    {
                        Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                        IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                        foreach (JsonElement e in json.EnumerateArray())
                        {
                            object v;
                            items.Add(ReadValue(e, element, null, depth + 1, out v) ? v : Default(element));
                        }
                        if (type.IsArray)
                        {
                            Array array = Array.CreateInstance(element, items.Count);
                            items.CopyTo(array, 0);
                            value = array;
                        }
                        else
                        {
                            value = items;
                        }
                        return true;
                    }
                    return false;
                case JsonValueKind.Object:
                    if (IsComposite(type) && depth < max_depth)
                    {
                        value = current ?? Activator.CreateInstance(type, true);
                        ReadObject(json, value, depth + 1);
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }

        static bool ReadNumber(JsonElement json, Type type, out object value)
        {
            value = null;
            if (type == typeof(float) || type == typeof(double))
            {
                double d = json.GetDouble();
                value = type == typeof(float) ? (object)(float)d : d;
                return true;
            }
            if (type.IsEnum || (type.IsPrimitive && type != typeof(bool)))
            {
                decimal n;
                if (!json.TryGetDecimal(out n) || n != decimal.Truncate(n))
                {
                    return false;
                }
                try
                {
                    Type target = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
                    object v = Convert.ChangeType(n, target, CultureInfo.InvariantCulture);
                    value = type.IsEnum ? Enum.ToObject(type, v) : v;
                    return true;
                }
                catch (OverflowException)
                {
                    return false;
                }
            }
            return false;
        }

        static object Default(Type t)
        {
            if (t == typeof(string))
            {
                return "";
            }
            return t.IsValueType || IsComposite(t) ? Activator.CreateInstance(t, true) : null;
        }
    }
}
