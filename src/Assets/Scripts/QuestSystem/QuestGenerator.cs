/*
 * Picks a quest type by weight and rolls its threshold between RangeMin and RangeMax inclusive. An
 * empty array, or one with a repeated type, yields null. A single entry is used directly, skipping
 * both the duplicate check and the weights.
 */
using UnityEngine;

namespace Assets.Scripts.QuestSystem {
    public static class QuestGenerator {

        /// <summary>
        /// IsDataValid indexes a table of this size by the enum's integer value, so every QuestType
        /// value must be below 10.
        /// </summary>
        private const int TypeCount = 10;

        public static Quest GenerateQuest(QuestDistribution[] probabilities) {

            if (probabilities.Length == 0) {
                return null;
            }

            if (probabilities.Length == 1) {
                return CraftQuest(probabilities[0]);
                
            }

            if (!IsDataValid(probabilities)) {
                return null;
                
            }

            // Generate a random number between 0 and max sum.  
            int max = GenerateWeightSum(probabilities);
            // The integer Random.Range excludes its max, so the roll runs from 0 to the sum
            // inclusive.
            int result = UnityEngine.Random.Range(0, max + 1);

            return GenerationHelper(result, probabilities);
        }

		/// <summary>
		/// Subtracts weights until the roll is used up, then takes the entry that finished it. With
		/// weights [3, 5]: a roll of 0 or 3 picks entry 0, while a roll of 4 (4-3=1, 1-5=-4) or 8
		/// (8-3=5, 5-5=0) picks entry 1. So entry 0 covers 4 roll values and entry 1 covers 5.
		/// </summary>
		static Quest GenerationHelper(int roll, QuestDistribution[] data) {
			int leftOver = roll;
			bool reachedLast = false;

			int i = 0;
			while (i < data.Length && leftOver > 0) {

				leftOver -= data[i].Weight;

				if (i == data.Length - 1) {
					reachedLast = true;
				}

				i++;
			}

			// `i` stops one past the entry that brought leftOver to zero or below. A roll of 0
			// never enters the loop and keeps index 0.
			int index = (i > 0) ? i - 1 : i;
			return CraftQuest(data[index]);
		}

        static Quest CraftQuest(QuestDistribution data) {
            QuestType type = data.Type;
            // The +1 makes RangeMax inclusive.
            int threshold = UnityEngine.Random.Range(data.RangeMin, data.RangeMax + 1);

            return new Quest(type, threshold);
        }

        static int GenerateWeightSum(QuestDistribution[] data) {
            int sum = 0;

            for (int i = 0; i < data.Length; i++) {
                sum += data[i].Weight;
            }

            return sum;
        }

        static bool IsDataValid(QuestDistribution[] data) {
            bool[] keepTrack = new bool[TypeCount];

            for (int i = 0; i < TypeCount; i++) {
                keepTrack[i] = false;
            }

            for (int i = 0; i < data.Length; i++) {
                int myTypeInt = (int)data[i].Type;

                // A type seen twice fails validation.
                if (!keepTrack[myTypeInt]) {
                    keepTrack[myTypeInt] = true;
                } else {
                    return false;
                }
            }

            return true;
        }
    }

}
