/*
 * Wraps one enemy GameObject for the enemy system. Awake makes this controller the owner of that
 * object's EnemyBase, so the entity's death and return calls route back here. DoDeath reports a
 * death only while the entity is still alive. Every report is published as an NpcDeathMessage on
 * the MessageBus.
 */
using GarnoLin.Infinity.InGame.Enemy;
using Assets.Utilities.MessageBus;
using UnityEngine;
using GarnoLin.Infinity.InGame.Utilities;

namespace  Assets.InGame.Enemies
{
	public class KingGooEnemyController : EnemyController
	{
		public GameObject Enemy;

		public override float DorvodorUnits {get{return 0;}}

		public override void Awake()
		{
			base.Awake ();
            // Must run after base.Awake; the entity later calls Owner.EntityDeath and
            // Owner.Dispose on this controller.
            Enemy.GetComponent<EnemyBase>().Owner = this;
		}

        public override void Initiate()
        {
            
        }

              
        internal override void Spawn(Vector3 pos)
        {
        }

        public override void DoDeath()
        {
            StopAllCoroutines();
            if (Enemy != null)
            {
                var entityBase = Enemy.GetComponent<EnemyBase>();
                if (entityBase.IsAlive)
                {
                    EntityDeath(Enemy,false);
                }
            }
        }

        public override void Return()
        {
            GameObjectManager.Instance.Return(Enemy);
            StopAllCoroutines();
        }

        internal override void EntityDeath(GameObject entity, bool gainPoints)
        {
			PublishDeathMessage (entity, gainPoints);
        }

        protected void PublishDeathMessage(GameObject entity, bool gainPoints)
        {
            // The third constructor argument is always false here, whatever gainPoints holds.
            var message = new NpcDeathMessage(entity, entity.GetComponent<EnemyBase>(), false);
            MessageBus.Instance.PublishMessage(message);
        }
        
    }
}
