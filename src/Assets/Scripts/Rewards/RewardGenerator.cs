/*
 * Picks a reward from weighted entries and doubles coin rewards while the player's double-coins
 * flag is set.
 */
using UnityEngine;
using GarnoLin.Infinity.Utilities;

namespace Assets.Scripts.Rewards {
	public static class RewardGenerator  {

        
		public static Reward Generate(RewardDistribution[] distribution) {
			int sumOfWeights = SummedWeights (distribution);
			// The roll runs from 0 to the sum, and the first entry whose running weight reaches it
			// wins. With weights [2, 3], rolls 0–2 pick the first entry and rolls 3–5 pick the
			// second.
			int value = Random.Range(0, sumOfWeights + 1);

			for (int i = 0; i < distribution.Length; i++) {
				value -= distribution[i].Weight;

				if (value <= 0) {
					Reward thePrize = distribution[i].Items;

					if (thePrize.Type == RewardType.Coins && PlayerState.Instance.DoubleCoins == true) {
						// Reward is a struct, so the doubling changes only the returned copy, not
						// the distribution data.
						thePrize.Quantity *= 2;
					}

                    return thePrize;
				}
			} 

			// Control flow shouldn't reach this point.
			return new Reward();
		}

		static int SummedWeights(RewardDistribution[] dist) {
			int sum = 0;

			for (int i = 0; i < dist.Length; i++) {
				sum += dist[i].Weight;
			}

			return sum;
		}
	}
}
