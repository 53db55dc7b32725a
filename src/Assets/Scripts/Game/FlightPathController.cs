/*
 * Holds the flight paths that flying enemies take into formation. Each child of the listed path
 * objects is one control point; GetFlightPoints gives the points of a path, as offsets from the
 * path object, in child order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class FlightPathController : MonoBehaviour
    {
        public static FlightPathController Instance { get; private set; }

        [SerializeField]
        private Transform[] flightPaths = new Transform[0];

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public List<Vector3> GetFlightPoints(int pathNumber)
        {
            var points = new List<Vector3>();
            foreach (Transform point in flightPaths[pathNumber])
            {
                points.Add(point.localPosition);
            }
            return points;
        }
    }
}
