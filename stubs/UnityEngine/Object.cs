// Stand-in for Unity's Object: names, destroyed objects that compare equal to null, Instantiate
// (a copy of the whole tree with its fields), Destroy at the end of the frame, DontDestroyOnLoad
// and FindObjectOfType over the active objects of the loaded scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here, while Unity keeps it in the attribute's header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        string object_name = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return object_name; }
            set { object_name = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return destroyed;
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public static void Destroy(Object obj)
        {
            Engine.ScheduleDestroy(obj);
        }

        /// <summary>
        /// Only a GameObject is taken here: a component passed in fails the cast, where Unity moves
        /// the component's object. The root of the given object's tree is moved, where Unity acts
        /// only on a root object and warns for any other.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).transform.root.gameObject.SetScene(Engine.dont_destroy_scene);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    // Only components are matched, so asking for GameObject finds nothing here,
                    // where Unity returns the active GameObjects.
                    if (c is T t)
                    {
                        found.Add(t);
                    }
                }
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Copy(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Copy(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Copy(original, null, true, position, rotation);
        }

        static T Copy<T>(T original, Transform parent, bool posed, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject can be copied here: a component passed in leaves source null and
            // the copy fails, where Unity copies the component's object and returns the copied
            // component.
            GameObject source = original as GameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            Engine.loading++;
            GameObject copy = CopyTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            Transform t = copy.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            if (parent != null)
            {
                t.SetParent(parent, false);
            }
            if (posed)
            {
                t.position = position;
                t.rotation = rotation;
            }
            Engine.loading--;
            Engine.WakeTree(copy);
            return copy as T;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            // Each copy keeps its source's name here, where Unity adds "(Clone)" to the name of
            // the root copy.
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.active_self = source.active_self;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    if (c is RectTransform && !(copy.transform is RectTransform))
                    {
                        copy.AddComponent<RectTransform>();
                    }
                    map[c] = copy.transform;
                    continue;
                }
                map[c] = copy.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject child_copy = CopyTree(child.gameObject, map);
                child_copy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine_type = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f, engine_type))
                    {
                        continue;
                    }
                    f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, engine_type, 0));
                }
            }
        }

        static bool IsSerialized(FieldInfo f, bool engine_type)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
            {
                return false;
            }
            return engine_type || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, bool engine_type, int depth)
        {
            if (value == null)
            {
                return SerializedDefault(type, engine_type);
            }
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type vt = value.GetType();
            if (vt.IsValueType || value is string || depth > 8)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(vt.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), vt.GetElementType(), map, engine_type, depth + 1), i);
                }
                return copy;
            }
            if (value is IList list && vt.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(vt);
                Type et = vt.GetGenericArguments()[0];
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, et, map, engine_type, depth + 1));
                }
                return copy;
            }
            if (value is IDictionary dict && engine_type)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(vt);
                foreach (DictionaryEntry e in dict)
                {
                    copy[e.Key] = e.Value;
                }
                return copy;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(vt, true);
                for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (IsSerialized(f, engine_type))
                        {
                            f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map, engine_type, depth + 1));
                        }
                    }
                }
                return copy;
            }
            // For a script, a field of a class type without [Serializable] comes out null,
            // overwriting whatever the new instance's initializer put there; Unity leaves such
            // unserialized fields as the new instance set them.
            return engine_type ? value : null;
        }

        /// <summary>
        /// What Unity's serializer leaves in a null field of a script: empty lists and arrays.
        /// </summary>
        internal static object SerializedDefault(Type type, bool engine_type)
        {
            if (engine_type)
            {
                return null;
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            // A null string field, or a null field of a [Serializable] class type, stays null
            // here; Unity's serializer fills such fields with an empty string or a new instance.
            return null;
        }

        /// <summary>
        /// Fills the null list and array fields of a script as the scene loader would.
        /// </summary>
        internal static void FillSerializedDefaults(Component c)
        {
            if (c.GetType().Assembly == typeof(Object).Assembly)
            {
                return;
            }
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f, false) && f.GetValue(c) == null)
                    {
                        f.SetValue(c, SerializedDefault(f.FieldType, false));
                    }
                }
            }
        }
    }
}
