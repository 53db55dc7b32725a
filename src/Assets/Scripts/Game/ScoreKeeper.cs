/*
 * Read-only view of the run's statistics. Each property forwards to the GameManager found on
 * Awake, so values are read live and not stored.
 */
namespace Assets.Scripts.Game
{
	using GarnoLin.Infinity.InGame;

	using UnityEngine;

	public class ScoreKeeper : MonoBehaviour
	{
		private GameManager manager;

		#region UNITY_CB
		private void Awake() 
		{
			// If the scene has no GameManager, manager stays null and every property throws when
			// read.
			manager = FindObjectOfType<GameManager>();
		}
		#endregion

#region PUBLIC
		public int BugsKilled
		{
			get
			{
				return manager.BugsKilled;
			}
		}
		
		public int TotalDistanceTravelled
		{
			get
			{
				return manager.TotalDistanceTravelled;
			}
		}
		public int CoinsCollected
		{
			get
			{
				return manager.CoinsCollected;
			}
		}
		public int CurrentScore
		{
			get
			{
				return manager.CurrentScore;
			}
		}
#endregion
	}
}
