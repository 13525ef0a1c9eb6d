// Stand-in for Unity's Resources: LoadAll returns the prefabs the host registered for a folder.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            List<GameObject> list;
            if (Engine.prefabs.TryGetValue(path, out list))
            {
                foreach (GameObject go in list)
                {
                    if (go is T t)
                    {
                        found.Add(t);
                    }
                }
            }
            return found.ToArray();
        }
    }
}
