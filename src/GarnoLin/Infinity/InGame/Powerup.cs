using UnityEngine;
using GarnoLin.Infinity.InGame.Utilities;
using Assets.InGame.Game;

namespace GarnoLin.Infinity.InGame
{
    public class Powerup : DynamicEntityBase
    {
        public enum Type{
            WeaponPowerup,
            MagnetPowerup,
            ShieldPowerup
        }

        public Type PowerupType;
        internal PowerupController Owner;


        public override void Awake()
        {
            base.Awake();

        }

        public override void Return()
        {
            Owner.Return(gameObject);
        }
        //Don't think powerups need much initialization, because they will use singletons that are placed in the scene, 
        //instead of scripts attached to them.  This method is more for things that need to know the position of the powerup, for example, the magnet.
        public override void Initiate()
        {

        }
    }
}
