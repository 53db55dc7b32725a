/*
 * Lays the zone's path segments one after another ahead of the player. SetSegments takes the
 * zone's segment prefabs and registers them with the GameObjectManager; Reset gives every laid
 * segment back and lays segmentsAhead new ones from below the player upwards. Each segment is
 * placed so its start point meets the previous segment's end point, choosing the next prefab in
 * the list whose start connector matches that end's connector. When the oldest segment leaves the
 * active zone, Return gives it back and lays the next. GetCenterLinePos gives the point of the
 * centre line (start to end point of the segment there) at a height. Transitioning is set during
 * the lightspeed zone transition; the new zone's path is laid once the screen is covered.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;
using UnityEngine;

namespace GarnoLin.Infinity.InGame.Path
{
    public class PathController : MonoBehaviour
    {
        public static PathController Instance { get; private set; }

        [SerializeField]
        private int segmentsAhead = 3;
        [SerializeField]
        private float startBelowPlayer = 4f;

        private GameObject[] segmentPrefabs = new GameObject[0];
        private readonly List<PathSegment> laid = new List<PathSegment>();
        private int lastPrefab = -1;

        public bool Transitioning { get; set; }

        public IList<PathSegment> Segments { get { return laid.AsReadOnly(); } }

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemMessage);
        }

        private void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemMessage);
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void SetSegments(GameObject[] segments)
        {
            segmentPrefabs = segments ?? new GameObject[0];
            foreach (var prefab in segmentPrefabs)
            {
                GameObjectManager.Instance.Register(prefab, segmentsAhead + 1, 1);
            }
            lastPrefab = -1;
        }

        public void Reset()
        {
            foreach (var segment in laid)
            {
                GameObjectManager.Instance.Return(segment.gameObject);
            }
            laid.Clear();
            lastPrefab = -1;
            Vector3 start = PlayerController.Instance != null ? PlayerController.Instance.transform.position : transform.position;
            start.y -= startBelowPlayer;
            for (int i = 0; i < segmentsAhead; i++)
            {
                Lay(i == 0 ? start : laid[laid.Count - 1].endPos.position);
            }
        }

        /// <summary>
        /// The oldest segment has left the active zone: back to its pool, and the next one laid.
        /// </summary>
        public void Return()
        {
            if (laid.Count == 0)
            {
                return;
            }
            var oldest = laid[0];
            laid.RemoveAt(0);
            GameObjectManager.Instance.Return(oldest.gameObject);
            if (laid.Count > 0)
            {
                Lay(laid[laid.Count - 1].endPos.position);
            }
        }

        private void Lay(Vector3 at)
        {
            if (segmentPrefabs.Length == 0)
            {
                return;
            }
            int connector = laid.Count > 0 ? laid[laid.Count - 1].endConnectorId : -1;
            int index = (lastPrefab + 1) % segmentPrefabs.Length;
            for (int i = 0; i < segmentPrefabs.Length; i++)
            {
                int candidate = (lastPrefab + 1 + i) % segmentPrefabs.Length;
                if (connector < 0 || segmentPrefabs[candidate].GetComponent<PathSegment>().startConnectorId == connector)
                {
                    index = candidate;
                    break;
                }
            }
            lastPrefab = index;

            var go = GameObjectManager.Instance.Get(segmentPrefabs[index].name, transform);
            var segment = go.GetComponent<PathSegment>();
            go.transform.position += at - segment.startPos.position;
            segment.Initiate();
            laid.Add(segment);
            Logger.Log("PathController", "Lay", "Laid " + segmentPrefabs[index].name + " from " + segment.startPos.position.y + " to " + segment.endPos.position.y, Logger.Level.Verbose);
            if (EnemyManager.Instance != null && !Transitioning)
            {
                EnemyManager.Instance.SegmentPlaced(segment);
            }
        }

        /// <summary>
        /// The centre line's point at pos's height: on the segment spanning that height, between
        /// its start and end points; past either end of the path, that end's x.
        /// </summary>
        public Vector3 GetCenterLinePos(Vector3 pos)
        {
            if (laid.Count == 0)
            {
                return new Vector3(transform.position.x, pos.y, pos.z);
            }
            var segment = laid.FirstOrDefault(s => pos.y >= s.startPos.position.y && pos.y <= s.endPos.position.y);
            if (segment == null)
            {
                segment = pos.y < laid[0].startPos.position.y ? laid[0] : laid[laid.Count - 1];
            }
            Vector3 a = segment.startPos.position, b = segment.endPos.position;
            float t = b.y > a.y ? Mathf.Clamp01((pos.y - a.y) / (b.y - a.y)) : 0f;
            return new Vector3(Mathf.Lerp(a.x, b.x, t), pos.y, pos.z);
        }

        private void ProcessSystemMessage(Message msg)
        {
            if (msg is EnterZoneTransitionMessage)
            {
                Transitioning = true;
            }
            else if (msg is SetUpNewZoneMessage)
            {
                SetSegments(GameManager.Instance.CurrentZone.pathSegments);
                Reset();
            }
        }
    }
}
