/*
 * Owns a fixed pool of back-attack enemies and starts them on request. Awake builds a grid of
 * pooledEnemyCount instances for each prefab, each parented to this controller at its origin.
 * Attack picks a type that has been unlocked by zone progress and starts the next slot of that
 * type in round-robin order. Message bus events kill every pooled enemy when a boss fight starts,
 * and return them all to the pool on a game reset or an accepted continue.
 */
using GarnoLin.Infinity.InGame;
using Assets.Utilities.MessageBus;
using UnityEngine;
using MessageBus = Assets.Utilities.MessageBus.MessageBus;

namespace Assets.Scripts.Game
{
    public class BackEnemyController : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] prefabs;
        [SerializeField]
        private int pooledEnemyCount = 4;

        /// <summary>
        /// Indexed as [prefab type, slot]. The current array holds, for each type, the slot that
        /// the next Attack will use.
        /// </summary>
        private BackAttackEntityBase[,] pool;
        private int[] current;

        private void Awake()
        {
            pool = new BackAttackEntityBase[prefabs.Length,pooledEnemyCount];
            current = new int[prefabs.Length];
            for (var j = 0; j < prefabs.Length; ++ j)
            {
                current[j] = 0;
                for (var i = 0; i < pooledEnemyCount; ++ i)
                {
                    // Entities are parented here before their own Start runs, so an entity that
                    // records its parent in Start records this controller.
                    var enemy = Instantiate(prefabs[j]);
                    enemy.transform.parent = transform;
                    enemy.transform.localPosition = Vector3.zero;
                    pool[j, i] = enemy.GetComponent<BackAttackEntityBase>();
                }
            }
        }

        private void Start()
        {
            MessageBus.Instance.AddReceiver(Message.MessageType.NpcEvent, ProcessNPCEvents);
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.NpcEvent, ProcessNPCEvents);
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void ProcessNPCEvents(Message msg)
        {
            // Every slot is killed, including slots not attacking at the time.
            if (msg is BossFightStartMessage)
            {
                for (var j = 0; j < prefabs.Length; ++ j)
                {
                    for (var i = 0; i < pooledEnemyCount; ++i)
                    {
                        pool[j,i].StopAllCoroutines();
                        pool[j,i].Kill();
                    }
                }
            }
        }

        private void ProcessSystemEvents(Message msg)
        {
            if (msg is ResetGameMessage || msg is GameResetMessage)
            {
                for (var j = 0; j < prefabs.Length; ++ j)
                {
                    for (var i = 0; i < pooledEnemyCount; ++ i)
                    {
                        pool[j, i].ReturnToPool();
                    }
                }
            }
            else if (msg is ContinueMessage && (msg as ContinueMessage).WillContinue)
            {
                for (var j = 0; j < prefabs.Length; ++ j)
                {
                    for (var i = 0; i < pooledEnemyCount; ++ i)
                    {
                        pool[j, i].ReturnToPool();
                    }
                }
            }
        }

        private int RandomEnemyTypeIndex()
        {
            // The number of types grows with zones passed, capped at the prefab count. With 0
            // zones only type 0 can appear; with 2 zones and 4 prefabs, types 0 to 2 can.
            // Random.Range with ints excludes max.
            var max = Mathf.Min(GameManager.Instance.ZonesPastCount + 1, prefabs.Length);
            return Random.Range(0, max);
        }

        public void Attack()
        {
            var index = RandomEnemyTypeIndex();
            // Slots are reused in a cycle. With 4 slots, the fifth call for a type starts slot 0
            // again whether or not slot 0 is still attacking.
            pool[index, current[index]].BeginBackAttack();
            current[index] = (current[index] + 1) % pooledEnemyCount;
        }
    }
}
