/*
 * Describes a path piece through its start and end transforms and connector ids, and uses its own
 * Collider2D components as the area where entities may spawn. Start caches the path controller and
 * overwrites entitySpawnArea with the colliders on this object. Return hands off to the
 * controller.
 */
using GarnoLin.Infinity.InGame.Utilities;
using UnityEngine;

namespace GarnoLin.Infinity.InGame.Path {
    public class PathSegment : DynamicEntityBase {

        public Transform startPos;
        public Transform endPos;
        public int startConnectorId;
        public int endConnectorId;

        public Collider2D[] entitySpawnArea;

        public int dorvodorUnits;
        public float helperProbability;

        private PathController controller;

        public override void Start() {
            base.Start();
            controller = PathController.Instance;
            entitySpawnArea = GetComponents<Collider2D>();
        }

        public override void Return() {
            controller.Return();
        }

        public override void Initiate() {

        }

        /// <summary>
        /// Returns true as soon as any collider contains the point. It returns false when none does
        /// or when the array is empty.
        /// </summary>
        public bool PointInSpawnArea(Vector2 point) {
            for (int i = 0; i < entitySpawnArea.Length; i++) {
                if (entitySpawnArea[i].OverlapPoint(point)) {
                    return true;
                }
            }
            return false;
        }
    }
}
