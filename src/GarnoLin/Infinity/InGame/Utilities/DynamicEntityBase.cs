/*
 * Base for entities that call Return once they leave a trigger on the ActiveZone layer. Awake
 * caches that layer's index, so an override of Awake must call base.Awake.
 */
using UnityEngine;

namespace GarnoLin.Infinity.InGame.Utilities
{
    public abstract class DynamicEntityBase : DynamicObjectBase
    {
        public virtual void Awake()
        {
            activeZone = LayerMask.NameToLayer("ActiveZone");
        }

        public virtual void Start()
        {
        }

        protected virtual void OnTriggerExit2D( Collider2D other )
        {
            if (other.gameObject.layer == activeZone)
            {
                Return();
            }
        }

        protected int activeZone { get; private set; }
    }
}
