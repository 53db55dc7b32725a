/*
 * Holds one pooled powerup built from Template and hands it back to the pool once it is picked up.
 * Initiate pulls an instance keyed by the Template's Id, parents it at this object's origin, links
 * it back through Owner and starts listening for player events. A PowerupAcquiredMessage naming
 * that instance returns it, and the Powerup's own Return comes back through Return(GameObject),
 * which also ends the subscription.
 */
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Utilities;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace Assets.InGame.Game
{
    public class PowerupController : DynamicEntityBase
    {
        public GameObject Template;
        /// <summary>
        /// Null whenever no instance is held, which PlayerEventProcessor checks before comparing.
        /// </summary>
        GameObject entity;
        internal PowerupManager Owner;

        public override void Return()
        {
            Logger.Log("PowerupController", "Return", "Start", Logger.Level.Verbose);
            GameObjectManager.Instance.Return(entity);
            entity = null;
            Logger.Log("FlyingEntityController", "Return", "End", Logger.Level.Verbose);
        }

        public void Return(GameObject powerup)
        {
            Logger.Log("PowerupController", "Return", "Start", Logger.Level.Verbose);
            // Only the held instance goes back to the pool; any other object is ignored, but the
            // player-event receiver is removed either way.
            if (powerup == entity)
            {
                GameObjectManager.Instance.Return(powerup);
                entity = null;
            }
            MessageBus.Instance.RemoveReceiver(Message.MessageType.PlayerEvent, PlayerEventProcessor);

            Logger.Log("FlyingEntityController", "Return", "End", Logger.Level.Verbose);
        }

        public override void Initiate()
        {
            Logger.Log("PowerupController", "Initiate", "Start", Logger.Level.Verbose);
            GameObjectManager.Instance.Register(Template, 5, 5);
            // Template must carry a DynamicEntityBase, otherwise this line throws.
            string key = Template.GetComponent<DynamicEntityBase>().Id;
            entity = GameObjectManager.Instance.Get(key, transform);
            entity.transform.parent = transform;
            entity.transform.localPosition = Vector3.zero;
            // Owner is set before Initiate so the Powerup can route its own Return back here.
            entity.GetComponent<Powerup>().Owner = this;
            entity.SetActive(true);
            entity.GetComponent<Powerup>().Initiate();

            MessageBus.Instance.AddReceiver(Message.MessageType.PlayerEvent, PlayerEventProcessor);
            Logger.Log("PowerupController", "Initiate", "End", Logger.Level.Verbose);
        }

        private void PlayerEventProcessor(Message message)
        {
            if (message is PowerupAcquiredMessage
                && entity != null && (message as PowerupAcquiredMessage).PowerUp == entity.gameObject)
            {
                Return();
            }
        }
    }
    
}
