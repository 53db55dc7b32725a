/*
 * Serializable per-zone settings: path segment prefabs, NPC info, the boss prefab, token, music
 * and trigger distance, ambient and background music, and the id of the following zone.
 */
using System;
using UnityEngine;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Path;
using Assets.Scripts.Game;
using Lean;

namespace GarnoLin.Infinity.InGame {
    [Serializable]
    public class Zone {

        public ZoneName Id;
        public ZoneName nextZoneId;
        public GameObject[] pathSegments;
        public EnemyManager.NpcInfo[] npcs;

        //Boss Settings

        public GameObject boss;
        public BossToken BossName;
        public AudioClip bossMusic;
        public float bossTriggerDistance;

        //Music

        public AudioClip backgroundMusic;
        public AudioClip AmbientMusic;

        // Properties

        public String Name
        {
            get {
                // Uses the enum name of Id as the lookup key and also passes it as the second
                // argument.
                return DynamicTranslator.GetLocalizedText(Id.ToString(), Id.ToString ());
            }
        }
    }
}
