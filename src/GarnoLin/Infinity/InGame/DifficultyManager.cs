/*
 * Splits the run's distance into difficulty intervals and keeps NumberOfPreloadedIntervals of
 * them queued ahead of the player. Each new interval is announced with a DifficultyIntervalMessage
 * carrying its start and end distance and its path and enemy difficulty. While the difficulty is
 * increasing, every interval the player passes raises the GameManager's level cycle (up to
 * maxLevelCycle) and the following intervals are one step harder; otherwise they keep the last
 * level.
 */
using System.Collections.Generic;
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace GarnoLin.Infinity.InGame
{
    public class DifficultyManager : MonoBehaviour
    {
        public static DifficultyManager Instance { get; private set; }

        public int NumberOfPreloadedIntervals = 3;

        [SerializeField]
        private float intervalLength = 150f;
        [SerializeField]
        private float pathDifficultyStep = 0.1f;
        [SerializeField]
        private float enemyDifficultyStep = 0.1f;
        [SerializeField]
        private int maxLevelCycle = 10;

        private struct Interval
        {
            public float Start, End;
        }

        private readonly Queue<Interval> intervals = new Queue<Interval>();
        private float nextStart;
        private int level;

        public float PathDifficulty { get { return level * pathDifficultyStep; } }
        public float EnemyDifficulty { get { return 1f + level * enemyDifficultyStep; } }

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

        /// <summary>
        /// Drops the interval the player has left and queues one more when fewer than
        /// NumberOfPreloadedIntervals lie ahead.
        /// </summary>
        public void UpdateIntervals(float distance, bool increasing)
        {
            if (intervals.Count > 0 && intervals.Peek().End <= distance)
            {
                intervals.Dequeue();
                if (increasing && GameManager.Instance.CurrentLevelCycle < maxLevelCycle)
                {
                    level++;
                    GameManager.Instance.IncreaseLevelCycle();
                }
            }

            if (intervals.Count < NumberOfPreloadedIntervals)
            {
                var next = new Interval { Start = Mathf.Max(nextStart, distance), End = Mathf.Max(nextStart, distance) + intervalLength };
                nextStart = next.End;
                intervals.Enqueue(next);
                MessageBus.Instance.PublishMessage(new DifficultyIntervalMessage(next.Start, next.End, PathDifficulty, EnemyDifficulty));
            }
        }

        public void Reset()
        {
            intervals.Clear();
            nextStart = 0f;
            level = 0;
        }
    }
}
