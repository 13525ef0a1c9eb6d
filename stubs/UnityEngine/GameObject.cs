// Stand-in for Unity's GameObject: components, tag and layer, SetActive with Awake/OnEnable/OnDisable,
// SendMessage/BroadcastMessage and the tag searches over active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Transform transform_component;
        internal bool active_self = true;
        internal bool is_asset;
        internal int scene_handle;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            scene_handle = Engine.active_scene.handle;
            transform_component = new Transform();
            transform_component.go = this;
            components.Add(transform_component);
            Engine.objects.Add(this);
            foreach (Type t in types)
            {
                AddComponent(t);
            }
        }

        public Transform transform
        {
            get { return transform_component; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active_self; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform_component; t != null; t = t.parent)
                {
                    if (!t.gameObject.active_self)
                    {
                        return false;
                    }
                }
                return !is_asset && !destroyed;
            }
        }

        internal void SetScene(int handle)
        {
            scene_handle = handle;
            foreach (Transform child in transform_component.children)
            {
                child.gameObject.SetScene(handle);
            }
        }

        public void SetActive(bool value)
        {
            if (value == active_self)
            {
                return;
            }
            bool was = activeInHierarchy;
            if (!value && was)
            {
                Engine.DisableTree(this);
            }
            active_self = value;
            if (value && activeInHierarchy)
            {
                Engine.WakeTree(this);
            }
        }

        public bool CompareTag(string t)
        {
            return tag == t;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (!(transform_component is RectTransform))
                {
                    RectTransform rt = new RectTransform();
                    rt.go = this;
                    rt.TakeOver(transform_component);
                    components[components.IndexOf(transform_component)] = rt;
                    transform_component = rt;
                }
                return transform_component;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb && Engine.loading == 0 && activeInHierarchy)
            {
                Engine.Wake(mb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.active_self)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (c is T t && !c.destroyed)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in go.transform_component.children)
            {
                CollectInChildren(child.gameObject, includeInactive, found);
            }
        }

        /// <summary>
        /// Every object up the chain is searched, active or not, where Unity by default skips
        /// components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform_component; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.Send(this, methodName, value, true) && options == SendMessageOptions.RequireReceiver)
            {
                Engine.LogMessage("error: SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in TreeOf(this))
            {
                if (go.activeInHierarchy)
                {
                    received |= Engine.Send(go, methodName, parameter, true);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Engine.LogMessage("error: BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        internal static List<GameObject> TreeOf(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            all.Add(root);
            for (int i = 0; i < all.Count; i++)
            {
                foreach (Transform child in all[i].transform_component.children)
                {
                    all.Add(child.gameObject);
                }
            }
            return all;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array here, and null from
            // FindGameObjectWithTag, unlike Unity, which throws for an undefined tag.
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.objects)
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// An active object by name, or by a path from a root object such as "GUI/editor/main".
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
                {
                    continue;
                }
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.name == parts[i];
                }
                if (match)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
