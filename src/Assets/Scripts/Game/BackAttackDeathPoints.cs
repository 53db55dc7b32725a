/*
 * Awards score when the sibling back-attack entity is killed by the player. It subscribes to the
 * entity's OnKilledByPlayer event and publishes an EnemyPointsMessage at its own position, with a
 * value that grows with the level cycle.
 */
using UnityEngine;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame;

namespace Assets.Scripts.Game
{
	[RequireComponent(typeof(BackAttackEntityBase))]
	public class BackAttackDeathPoints : MonoBehaviour
	{
		[SerializeField] private int basePointValue = 100;
		[SerializeField] private int pointIncrementor = 20;

		private BackAttackEntityBase entity;

		private int CurrentPoints
		{
			get
			{
				// For example, at cycle 3 with the defaults this gives 100 + 3 * 20 = 160.
				return basePointValue + GameManager.Instance.CurrentLevelCycle * pointIncrementor;
			}
		}

		void Awake()
		{
			entity = GetComponent<BackAttackEntityBase>();
		}

		void Start()
		{
			entity.OnKilledByPlayer += SpawnPoints;
		}

		void OnDestroy()
		{
			entity.OnKilledByPlayer -= SpawnPoints;
		}

		private void SpawnPoints()
		{
			MessageBus.Instance.PublishMessage(new EnemyPointsMessage(transform.position, CurrentPoints));

		}
	}
}
