/*
 * Base for enemy spawners that pool their template objects and turn enemy lifecycle events into
 * message bus traffic. Initiate registers every template with the object manager, and subclasses
 * implement Spawn and DoDeath. When an enemy dies, EntityDeath publishes quest tokens chosen from
 * the object's name and then an NpcDeathMessage. When an enemy is returned, Dispose publishes an
 * NpcDisposeMessage that carries its NpcType if the object has an EnemyBase.
 */
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Utilities;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using UnityEngine;
using Assets.Scripts.QuestSystem;

namespace Assets.InGame.Enemies
{
	#region Requires
	//Entity Requires a collider
	[RequireComponent (typeof (Collider2D))]
	#endregion

	[System.Serializable]
	public abstract class EnemyController : DynamicEntityBase 
	{
		#region Override Fields
		public bool IsBoss { get; set; }

		public GameObject[] Templates;
        public bool IsFlying;

        /// <summary>
        /// The dorvodor unit worth of the first entity in the templates array.
        /// </summary>
        public abstract float DorvodorUnits { get; }
        #endregion
        #region Methods

        public override void Initiate()
        {
            // Cleared on each Initiate so a flag from an earlier run does not carry over.
            IsBoss = false;
            Logger.Log("EnemyController", "Initiate", "Start", Logger.Level.Verbose);
            // Each template is registered with the object manager using the same two counts; an
            // empty array registers nothing.
            foreach (var t in Templates)
                GameObjectManager.Instance.Register(t, 20, 10);

            Logger.Log("EnemyController", "Initiate", "End", Logger.Level.Verbose);
        }

	    internal abstract void Spawn(Vector3 pos);

	    /// <summary>
	    /// Virtual so subclasses can add their own cleanup; the base only publishes the dispose
	    /// message.
	    /// </summary>
	    internal virtual void Dispose(GameObject gameObject)
	    {
	        Logger.Log("EnemyController", "Dispose", "Start", Logger.Level.Verbose);

	        PublishDisposeMessage(gameObject);

	        Logger.Log("EnemyController", "Dispose", "End", Logger.Level.Verbose);
	    }

        public abstract void DoDeath();


		protected void PublishDisposeMessage(GameObject entity)
		{
            Logger.Log("EnemyController", "PublishDisposeMessage", "Start", Logger.Level.Verbose);

			// Stays null for objects without an EnemyBase, so subscribers still get a dispose
			// message, just with no type.
			NpcType? theType = null;
			//Store the item's NpcType Type if the item was coming from an enemy (Stored in the gameObject with an EnemyBase)
			EnemyBase theBase = entity.GetComponent<EnemyBase> ();
			if (theBase != null)
				theType = theBase.Type;
			
			var message = new NpcDisposeMessage (entity, theType);
			MessageBus.Instance.PublishMessage (message);

            Logger.Log("EnemyController", "PublishDisposeMessage", "End", Logger.Level.Verbose);
		}

        protected void PublishDeathMessage(GameObject entity, bool gainPoints)
        {
            Logger.Log("EnemyController", "PublishDeathMessage", "Start", Logger.Level.Verbose);

            // GetComponent returns null when the object has no EnemyBase, and that null goes into
            // the message unchanged.
            var message = new NpcDeathMessage(entity, entity.GetComponent<EnemyBase>(), gainPoints);
            MessageBus.Instance.PublishMessage(message);

            Logger.Log("EnemyController", "PublishDeathMessage", "End", Logger.Level.Verbose);
        }

	    internal virtual void EntityDeath(GameObject entity, bool gainPoints)
	    {
            Logger.Log("EnemyController", "EntityDeath", "Start", Logger.Level.Verbose);

            // Quest tokens are published before the death message.
            PublishDeathTokens(entity.name);

            PublishDeathMessage(entity, gainPoints);
            
            Logger.Log("EnemyController", "EntityDeath", "End", Logger.Level.Verbose);
	    }

        private void PublishDeathTokens(string name)
        {
            // Matching lowercases the name and looks for substrings, so a pooled name such as
            // "FireAnt(Clone)" becomes "fireant(clone)" and counts as an ant.
            var entityName = name.ToLower();

            bool isAnt = entityName.Contains("ant");
            bool isAphid = entityName.Contains("aphid");
            bool isBackFly = entityName.Contains("blackfly");
            bool isMosquito = entityName.Contains("mosquito");
            bool isBoss = entityName.Contains("boss");

            Message message = null;
            // The checks form a precedence chain: boss beats every other match, then ant, aphid,
            // blackfly and mosquito in that order. At most one specific token is sent, even if a
            // name contains several of these words.
            if (isBoss)
            {
                message = new QuestTokenMessage(QuestType.BossQuest, 1);
            }
            else if (isAnt)
            {
                message = new QuestTokenMessage(QuestType.AntQuest, 1);
            }
            else if (isAphid)
            {
                message = new QuestTokenMessage(QuestType.AphidQuest, 1);
            }
            else if (isBackFly)
            {
                message = new QuestTokenMessage(QuestType.BlackFlyQuest, 1);
            }
            else if (isMosquito)
            {
                message = new QuestTokenMessage(QuestType.MosquitoQuest, 1);
            }
            if (message != null)
            {
                MessageBus.Instance.PublishMessage(message);
            }

            //Publish an enemy token
            Message m = new QuestTokenMessage(QuestType.EnemyQuest, 1);
            // The generic enemy token is published for every death, including names that match
            // none of the words above, so each death yields one or two token messages.
            MessageBus.Instance.PublishMessage(m);

        }

        /// <summary>
        /// Overridden with an empty body, so nothing runs when another collider leaves this
        /// object's trigger.
        /// </summary>
        protected override void OnTriggerExit2D(Collider2D other)
        {
        }
        #endregion
    }
}
