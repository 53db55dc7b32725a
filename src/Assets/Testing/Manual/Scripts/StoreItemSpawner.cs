/*
 * Each Spawn call instantiates another copy of the prefab under the configured parent, for store
 * layout tests.
 */
using UnityEngine;

namespace Assets.Testing.Manual.Scripts
{
    public class StoreItemSpawner : MonoBehaviour
    {
        [SerializeField]
        private GameObject prefab;
        [SerializeField]
        private GameObject parent;

        public void Spawn()
        {
            var item = GameObject.Instantiate(prefab);
            // SetParent with one argument keeps the item's world position rather than its local
            // offset.
            item.transform.SetParent(parent.transform);
        }
    }
}
