/*
 * Recycles instances of one template. The constructor pre-creates inactive copies parented under
 * CachedGameObjects. Get dequeues one (creating more when empty), then reparents and activates it;
 * Return deactivates it and queues it again. Each instance's DynamicObjectBase Id is set to the
 * pool id, so the template needs that component.
 */
using System.Collections.Generic;
using GarnoLin.Infinity.Utilities;
using UnityEngine;

namespace GarnoLin.Infinity.InGame.Utilities
{
    public class ObjectPool
    {
        private Queue<GameObject> pool;
        private GameObject template;
        private Transform cacheParent;
        private string objectId;

        public ObjectPool(string id, int capacity, int precreate, GameObject template)
        {
            this.template = template;
            // A GameObject named CachedGameObjects must exist in the scene when the pool is built.
            this.cacheParent = GameObject.Find("CachedGameObjects").transform;
            this.objectId = id;
            // capacity only presizes the queue, which grows past it as needed.
            this.pool = new Queue<GameObject>(capacity);

            for (int i = 0; i < precreate; i++)
            {
                this.Create();
            }
        }

        private void Create()
        {
            var go = Object.Instantiate(this.template);
            go.SetActive(false);
            go.transform.parent = cacheParent;
            go.GetComponent<DynamicObjectBase>().Id = this.objectId;
            this.pool.Enqueue(go);
        }

        public GameObject Get(Transform parent)
        {
            if (this.pool.Count <= 0)
            {
                this.Create();
            }

            var go = this.pool.Dequeue();
            go.transform.parent = parent;
            go.GetComponent<DynamicObjectBase>().Id = this.objectId;
            go.SetActive(true);
            return go;
        }

        public void Return(GameObject obj)
        {
            // An object that is already queued is ignored, so returning it twice cannot hand it
            // out twice.
            if (this.pool.Contains(obj))
            {
                return;
            }

            obj.SetActive(false);
            obj.transform.parent = cacheParent;
            this.pool.Enqueue(obj);
        }

        /// <summary>
        /// Only queued objects are destroyed; instances currently handed out stay alive.
        /// </summary>
        internal void Reset()
        {
            foreach (var go in this.pool)
            {
                Object.Destroy(go);
            }

            this.pool.Clear();
            this.template = null;
        }
    }
}
