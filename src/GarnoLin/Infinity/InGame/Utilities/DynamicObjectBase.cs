/*
 * Abstract component with Initiate and Return hooks and an Id, which ObjectPool assigns.
 */
using UnityEngine;

namespace GarnoLin.Infinity.InGame.Utilities
{
    public abstract class DynamicObjectBase : MonoBehaviour
    {
        public abstract void Initiate();

        public abstract void Return();

        public string Id { get; set; }
    }
}
