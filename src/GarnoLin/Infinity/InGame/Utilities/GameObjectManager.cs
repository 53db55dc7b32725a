/*
 * Keeps one object pool per registered prefab, keyed by the prefab's name, so scene objects can be
 * taken and given back instead of being created and destroyed each time. A prefab must be
 * registered before Get can hand out its instances, and Get returns null for any unknown id.
 * Return finds the pool through the object's DynamicObjectBase Id, so every pooled object needs
 * that component with the matching Id. Objects whose id has no pool are destroyed instead.
 * UnRegister and Reset reset pools and drop them, after which their ids count as unknown.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Utilities;
using UnityEngine;

namespace GarnoLin.Infinity.InGame.Utilities
{
    /// <summary>
    /// A singleton class, where each "prefab" has its object pool stored using the prefab's name.
    /// </summary>
    public class GameObjectManager
    {
        /// <summary>
        /// Created lazily on the first read of Instance and then shared by every caller.
        /// </summary>
        private static GameObjectManager instance = null;
        private const string classSignature = "GameObjectManager";

        /// <summary>
        /// Maps a prefab name to its pool; an entry exists only from Register until UnRegister or
        /// Reset removes it.
        /// </summary>
        private Dictionary<string, ObjectPool> objectPools = new Dictionary<string, ObjectPool>();

        public static GameObjectManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObjectManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Registers a prefab where necessary object pools are created.
        /// </summary>
        /// <param name="prefab">A gameobject prefab that is required to have a dynamic object base</param>
        /// <remarks>
        /// The id of the game object is set to the prefab name.
        /// </remarks>
        /// <param name="capacity">The maximum the pool can create</param>
        /// <param name="precreate">The amount of instances to generate</param>
        public void Register(GameObject prefab, int capacity, int precreate)
        {
            DynamicObjectBase attr = prefab.GetComponent<DynamicObjectBase>();
            // Writes the name onto the prefab's own component, so Get, Return and UnRegister all
            // use the prefab name as the key.
            attr.Id = prefab.name;
            Logger.Log(classSignature, "Register", "Registering: " + prefab + " id: " + attr.Id, Logger.Level.Verbose);
            
            // Registering the same prefab name twice keeps the first pool; the later capacity and
            // precreate values are ignored.
            if(!objectPools.ContainsKey(attr.Id))
            {
                objectPools[attr.Id] = new ObjectPool(attr.Id, capacity, precreate, prefab);
            }
        }

        /// <summary>
        /// Unregisters a prefab and resets their respective pools as well.
        /// </summary>
        /// <param name="gameObject"></param>
        public void UnRegister(GameObject gameObject)
        {
            DynamicObjectBase attr = gameObject.GetComponent<DynamicObjectBase>();
            // An object whose id was never registered, or was already removed, is left alone.
            if (attr.Id != null && objectPools.ContainsKey(attr.Id))
            {
                objectPools[attr.Id].Reset();
                objectPools.Remove(attr.Id);
            }
        }

        /// <summary>
        /// Gets an instance from the respective pool. Returns null
        /// when no pool is registered under the id.
        /// </summary>
        /// <param name="id">The pool id to access</param>
        /// <param name="parent">The parent of the gameobject requested</param>
        /// <returns></returns>
        public GameObject Get(string id, Transform parent)
        {
            if (objectPools.ContainsKey(id))
            {
                return objectPools[id].Get(parent);
            }
            else
            {
                Logger.Log(classSignature, "Get", "Trying to use bad key: " + id, Logger.Level.Verbose);
                // Callers must handle null here, since with no pool no instance is made.
                return null;
            }
        }

        /// <summary>
        /// Returns the gameobject into the pool.
        /// </summary>
        /// <param name="obj">The gameobject to return to a pool</param>
        public void Return(GameObject obj)
        {
            if (obj == null)
            {
                return;
            }
            DynamicObjectBase attr = obj.GetComponent<DynamicObjectBase>();
            // The null Id is checked first so the dictionary is never asked about a null key.
            if (attr.Id != null && objectPools.ContainsKey(attr.Id))
            {
                objectPools[attr.Id].Return(obj);
            }
            else
            {
                Logger.Log(classSignature, "Return", "Trying to use bad key: '" + attr.Id + "'", Logger.Level.Error);
                Logger.Log(classSignature, "Return", new System.Diagnostics.StackTrace().ToString(), Logger.Level.Verbose);
                // With no pool to take it, the object is destroyed so it does not linger in the
                // scene.
                GameObject.Destroy(obj);
            }
        }

        /// <summary>
        /// Clears all the pools in the gameobject manager
        /// </summary>
        public void Reset()
        {
            foreach (KeyValuePair<string, ObjectPool> pool in objectPools)
            {
                pool.Value.Reset();
            }

            // A fresh dictionary drops every pool, so all ids must be registered again before Get
            // returns anything.
            objectPools = new Dictionary<string, ObjectPool>();
        }
    }
}
