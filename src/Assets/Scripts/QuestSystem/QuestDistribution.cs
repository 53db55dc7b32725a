/*
 * One weighted entry: a quest type, its selection weight, and an inclusive threshold range.
 */
using UnityEngine;

namespace Assets.Scripts.QuestSystem {

    [System.Serializable]
    public class QuestDistribution {

        public QuestType Type;

        public int Weight;

        public int RangeMin;

        public int RangeMax;

    }
}
