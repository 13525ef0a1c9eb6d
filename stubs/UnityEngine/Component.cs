// Stand-in for Unity's Component, Behaviour and MonoBehaviour: the component's object, enabled with
// OnEnable/OnDisable, coroutines and the yield instructions they wait on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        /// <summary>
        /// Read-only here, whereas Unity's Component.tag can also be set.
        /// </summary>
        public string tag
        {
            get { return go.tag; }
        }

        public bool CompareTag(string t)
        {
            return go.tag == t;
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return go.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            go.SendMessage(methodName, options);
        }
    }

    public class Behaviour : Component
    {
        bool is_enabled = true;

        public bool enabled
        {
            get { return is_enabled; }
            set
            {
                if (value == is_enabled)
                {
                    return;
                }
                is_enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy)
                {
                    Engine.Call(mb, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return is_enabled && go.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [System.NonSerialized]
        internal bool awoken;
        [System.NonSerialized]
        internal bool started;

        /// <summary>
        /// On an object that is not active in the hierarchy, Advance marks the coroutine done
        /// without running or logging anything, whereas Unity logs an error and starts nothing.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines)
            {
                if (c.owner == this)
                {
                    c.done = true;
                }
            }
        }

        public static void print(object message)
        {
            Engine.LogMessage(message == null ? "Null" : message.ToString());
        }
    }

    public abstract class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// A running coroutine: a stack of iterators and what the top one waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;
        internal float wait_until;
        internal int wait_frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool EndOfFrame
        {
            get { return wait is WaitForEndOfFrame; }
        }

        /// <summary>
        /// True when what the coroutine waits for is over (end-of-frame waits are the driver's).
        /// </summary>
        internal bool Ready()
        {
            if (wait is WaitForSeconds)
            {
                return Time.time >= wait_until;
            }
            if (wait is Coroutine c)
            {
                return c.done;
            }
            if (wait is AsyncOperation op)
            {
                return op.isDone;
            }
            return Time.frameCount > wait_frame;
        }

        internal void Advance()
        {
            while (!done)
            {
                if (owner == null || !owner.gameObject.activeInHierarchy)
                {
                    done = true;
                    return;
                }
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Engine.LogException(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        done = true;
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = current;
                wait_frame = Time.frameCount;
                if (current is WaitForSeconds ws)
                {
                    wait_until = Time.time + ws.seconds;
                }
                return;
            }
        }
    }
}
