/*
 * Keeps the run's coins and the coin effect in object pools. A worthy NPC death drops a coin where
 * the NPC died; a picked-up coin plays the effect on the hero and goes back to its pool. While the
 * magnet power-up lasts, coins on screen fly to the hero.
 */
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;
using UnityEngine;

namespace GarnoLin.Infinity.InGame.Coins
{
    public class CoinController : MonoBehaviour
    {
        [SerializeField]
        private Coin coinPrefab;
        [SerializeField]
        private PlayerCoinsEffect coinEffectPrefab;
        [SerializeField]
        private float coinDepth = -0.1f;
        [SerializeField]
        private float magnetDuration = 10f;
        [SerializeField]
        private float magnetSpeed = 12f;

        private float magnetUntil = -1f;

        public static CoinController Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            GameObjectManager.Instance.Register(coinPrefab.gameObject, 20, 5);
            GameObjectManager.Instance.Register(coinEffectPrefab.gameObject, 5, 1);
            MessageBus.Instance.AddReceiver(Message.MessageType.NpcEvent, ProcessNpcMessage);
            MessageBus.Instance.AddReceiver(Message.MessageType.PlayerEvent, ProcessPlayerMessage);
        }

        private void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.NpcEvent, ProcessNpcMessage);
            MessageBus.Instance.RemoveReceiver(Message.MessageType.PlayerEvent, ProcessPlayerMessage);
        }

        private void ProcessNpcMessage(Message message)
        {
            var death = message as NpcDeathMessage;
            if (death != null && death.WorthPoints && death.Npc != null)
            {
                var pos = death.Npc.transform.position;
                pos.z = coinDepth;
                var coin = GameObjectManager.Instance.Get(coinPrefab.name, transform);
                coin.transform.position = pos;
                coin.GetComponent<Coin>().Initiate();
            }
        }

        private void ProcessPlayerMessage(Message message)
        {
            var acquired = message as PowerupAcquiredMessage;
            if (acquired != null && acquired.PowerUp.GetComponent<Powerup>().PowerupType == Powerup.Type.MagnetPowerup)
            {
                magnetUntil = Time.time + magnetDuration;
            }
        }

        private void Update()
        {
            if (Time.time >= magnetUntil || PlayerController.Instance == null)
            {
                return;
            }
            var target = PlayerController.Instance.transform.position;
            foreach (var coin in GetComponentsInChildren<Coin>())
            {
                var pos = Vector3.MoveTowards(coin.transform.position, target, magnetSpeed * Time.deltaTime);
                pos.z = coinDepth;
                coin.transform.position = pos;
            }
        }

        /// <summary>
        /// Plays the pick-up effect on the hero.
        /// </summary>
        public void CreatCoinEffect()
        {
            var effect = GameObjectManager.Instance.Get(coinEffectPrefab.name, PlayerController.Instance.transform);
            effect.transform.localPosition = Vector3.zero;
            effect.GetComponent<PlayerCoinsEffect>().Initiate();
        }

        /// <summary>
        /// Gives a coin or an effect back to its pool; deactivate says it leaves the screen now.
        /// </summary>
        public void Return(GameObject obj, bool deactivate)
        {
            if (deactivate)
            {
                obj.SetActive(false);
            }
            GameObjectManager.Instance.Return(obj);
        }
    }
}
