/*
 * Caches Resources.Load results by path in a static Hashtable that lasts for the whole session.
 * The first request for a path loads and stores it, and later requests return the stored object
 * and increment that entry's counter.
 */
using System.Collections;
using UnityEngine;

public class ResourcesLoadManager
{
    static System.Collections.Hashtable m_HashTable = new System.Collections.Hashtable();
    
    public static Object Load(string path)
    {
        Object obj = null;
        ResourcesLoadData data = null;

        float start = Time.realtimeSinceStartup;

        bool Exist = m_HashTable.ContainsKey(path);
        if (Exist)
        {
            data = (ResourcesLoadData)m_HashTable[path];
            obj = data.GetObject();
        }
        else
        {
            obj = Resources.Load(path);
            // A load that returns null is stored as well, so later requests for that path return
            // null without calling Resources.Load again.
            m_HashTable.Add(path, new ResourcesLoadData(obj, Time.realtimeSinceStartup));
        }

        float end = Time.realtimeSinceStartup - start;

        return obj;
    }

    private class ResourcesLoadData
    {
        public ResourcesLoadData(Object obj, float time)
        {
            ResourceObject = obj;

            CreationTime = time;

            ReferenceCounting = 0;
        }

        public Object GetObject()
        {
            // Counts only cache hits, because the first load stores the entry with a count of 0.
            ++ReferenceCounting;
            return ResourceObject;
        }

        private Object ResourceObject;

        private float CreationTime;

        private int ReferenceCounting;
    }
}
