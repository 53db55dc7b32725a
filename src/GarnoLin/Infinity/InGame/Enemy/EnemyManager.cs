/*
 * Spawns the zone's NPCs as the run advances. SetNpcList takes the zone's list, registers each NPC
 * controller prefab with the GameObjectManager and turns spawning on. Each path segment the
 * PathController lays while spawning is on gets NPCs up to its dorvodor units, scaled by the
 * enemy difficulty of the current interval: NPCs are drawn by weight from those the level cycle
 * allows, taken from their pools as children of this object, initiated and spawned at a point of
 * the segment's spawn area. A dying NPC or boss runs its death, and a disposed pooled NPC goes back to its
 * pool. A boss is spawned on request ahead of the player. When spawning stops at the end of the
 * lightspeed zone, AllNpcsClearedMessage follows once no NPC is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame.Path;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;
using UnityEngine;

namespace GarnoLin.Infinity.InGame.Enemy
{
    public class EnemyManager : MonoBehaviour
    {
        [Serializable]
        public class NpcInfo
        {
            /// <summary>
            /// The NPC controller prefab.
            /// </summary>
            public GameObject npc;
            /// <summary>
            /// Relative chance of being drawn.
            /// </summary>
            public float weight = 1f;
            /// <summary>
            /// First level cycle the NPC may appear in.
            /// </summary>
            public int minLevelCycle;
        }

        public static EnemyManager Instance { get; private set; }

        [SerializeField]
        private float bossDistanceAhead = 6f;
        [SerializeField]
        private NpcInfo[] lightSpeedNpcs = new NpcInfo[0];

        private NpcInfo[] npcs = new NpcInfo[0];
        private readonly List<PathSegment> pending = new List<PathSegment>();
        private bool spawning;
        private bool clearing;
        private float enemyDifficulty = 1f;

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            MessageBus.Instance.AddReceiver(Message.MessageType.NpcEvent, ProcessNpcMessage);
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemMessage);
        }

        private void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.NpcEvent, ProcessNpcMessage);
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemMessage);
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void SetNpcList(NpcInfo[] list)
        {
            npcs = list ?? new NpcInfo[0];
            foreach (var info in npcs)
            {
                GameObjectManager.Instance.Register(info.npc, 4, 1);
            }
            spawning = true;
            clearing = false;
        }

        /// <summary>
        /// Called by the PathController for each segment it lays; its NPCs come once the segment
        /// has started and knows its spawn area.
        /// </summary>
        public void SegmentPlaced(PathSegment segment)
        {
            if (spawning && npcs.Length > 0)
            {
                pending.Add(segment);
            }
        }

        private void Populate(PathSegment segment)
        {
            int count = Mathf.RoundToInt(segment.dorvodorUnits * enemyDifficulty);
            for (int i = 0; i < count; i++)
            {
                var info = Draw();
                if (info == null)
                {
                    return;
                }
                Spawn(info.npc, SpawnPoint(segment));
            }
        }

        private NpcInfo Draw()
        {
            int cycle = GameManager.Instance != null ? GameManager.Instance.CurrentLevelCycle : 0;
            var allowed = npcs.Where(n => n.npc != null && n.minLevelCycle <= cycle).ToArray();
            float total = allowed.Sum(n => n.weight);
            float pick = UnityEngine.Random.value * total;
            foreach (var info in allowed)
            {
                pick -= info.weight;
                if (pick <= 0f)
                {
                    return info;
                }
            }
            return allowed.LastOrDefault();
        }

        private static Vector3 SpawnPoint(PathSegment segment)
        {
            var areas = segment.entitySpawnArea;
            Vector3 point = Vector3.Lerp(segment.startPos.position, segment.endPos.position, UnityEngine.Random.value);
            if (areas.Length == 0)
            {
                return point;
            }
            var bounds = areas[0].bounds;
            for (int tries = 0; tries < 10; tries++)
            {
                var p = new Vector2(UnityEngine.Random.Range(bounds.min.x, bounds.max.x), UnityEngine.Random.Range(bounds.min.y, bounds.max.y));
                if (segment.PointInSpawnArea(p))
                {
                    return new Vector3(p.x, p.y, point.z);
                }
            }
            return point;
        }

        private GameObject Spawn(GameObject prefab, Vector3 pos)
        {
            GameObjectManager.Instance.Register(prefab, 4, 1);
            var go = GameObjectManager.Instance.Get(prefab.name, transform);
            Logger.Log("EnemyManager", "Spawn", "Spawning " + prefab.name + " at " + pos, Logger.Level.Verbose);
            go.transform.position = pos;
            go.GetComponent<DynamicObjectBase>().Initiate();
            go.SendMessage("Spawn", pos, SendMessageOptions.DontRequireReceiver);
            return go;
        }

        private int LiveNpcs()
        {
            return transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);
        }

        private void Update()
        {
            foreach (var segment in pending.Where(p => p.entitySpawnArea != null).ToArray())
            {
                pending.Remove(segment);
                if (spawning && segment.gameObject.activeSelf)
                {
                    Populate(segment);
                }
            }
            if (clearing && LiveNpcs() == 0)
            {
                clearing = false;
                MessageBus.Instance.PublishMessage(new AllNpcsClearedMessage());
            }
        }

        private void ProcessNpcMessage(Message msg)
        {
            if (msg is NpcDisposeMessage)
            {
                var entity = (msg as NpcDisposeMessage).Entity;
                if (entity != null && entity.GetComponent<DynamicObjectBase>().Id != null)
                {
                    GameObjectManager.Instance.Return(entity);
                }
            }
            else if (msg is NpcDeathMessage)
            {
                var npc = (msg as NpcDeathMessage).Npc;
                if (npc != null)
                {
                    StartCoroutine(npc.DoDeath());
                }
            }
            else if (msg is BossDeathMessage)
            {
                var boss = (msg as BossDeathMessage).Entity.GetComponent<EnemyBase>();
                if (boss.IsAlive)
                {
                    boss.StartCoroutine(boss.DoDeath());
                }
            }
            else if (msg is DisableNpcSpawnMessage)
            {
                spawning = false;
            }
            else if (msg is SpawnBossMessage)
            {
                var boss = (msg as SpawnBossMessage).Boss;
                Vector3 pos = PlayerController.Instance.transform.position + Vector3.up * bossDistanceAhead;
                if (PathController.Instance != null)
                {
                    pos = PathController.Instance.GetCenterLinePos(pos);
                }
                Spawn(boss, pos);
                MessageBus.Instance.PublishMessage(new BossSpawnSuccessMessage());
            }
        }

        private void ProcessSystemMessage(Message msg)
        {
            if (msg is DifficultyIntervalMessage)
            {
                enemyDifficulty = (msg as DifficultyIntervalMessage).EnemyDifficulty;
            }
            else if (msg is EnterZoneTransitionMessage)
            {
                ReturnAll();
                SetNpcList(lightSpeedNpcs);
            }
            else if (msg is EndLightSpeedZoneMessage)
            {
                spawning = false;
                clearing = true;
            }
            else if (msg is GameResetMessage)
            {
                spawning = false;
                ReturnAll();
            }
        }

        /// <summary>
        /// Gives every live NPC back to its pool.
        /// </summary>
        private void ReturnAll()
        {
            pending.Clear();
            foreach (Transform t in transform.Cast<Transform>().ToArray())
            {
                if (t.gameObject.activeSelf)
                {
                    t.gameObject.GetComponent<DynamicObjectBase>().Return();
                }
            }
        }
    }
}
