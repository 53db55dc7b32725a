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

		private BackAttackEntityBase baeb;

		private int CurrentPoints
		{
			get
			{
				return basePointValue + GameManager.Instance.CurrentLevelCycle * pointIncrementor;
			}
		}

		void Awake()
		{
			baeb = GetComponent<BackAttackEntityBase>();
		}

		void Start()
		{
			baeb.OnKilledByPlayer += SpawnPoints;
		}

		void OnDestroy()
		{
			baeb.OnKilledByPlayer -= SpawnPoints;
		}

		private void SpawnPoints()
		{
			Vector3 spawnPos = transform.position;
			int pts = CurrentPoints;

			MessageBus.Instance.PublishMessage(new EnemyPointsMessage(spawnPos, pts));

		}
	}
}
