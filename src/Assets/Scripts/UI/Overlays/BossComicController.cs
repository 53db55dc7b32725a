/*
 * Shows the boss comic overlay when asked and, once that overlay has left, keeps requesting the
 * current zone's boss until an NPC event confirms the spawn. The overlay prefab is registered with
 * GameObjectManager in Start and unregistered in OnDestroy, together with the two bus
 * subscriptions. keepSpawning links the two handlers: the comic's exit sets it and starts the
 * retry loop, and BossSpawnSuccessMessage clears it.
 */
using UnityEngine;
using System.Collections;
using Assets.Utilities.MessageBus;
using Assets.Scripts.Game;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Utilities;

namespace Assets.Scripts.UI.Overlays
{
	public class BossComicController : PooledChoreographer
	{
		[SerializeField]
		private OverlayInformation bossComicInfo;
		private bool keepSpawning;
		[SerializeField]
		private float spawnBossRepeatDelay = 0.33f;
		
		void Start()
		{
			GameObjectManager.Instance.Register(bossComicInfo.OverlayPrefab.gameObject, 1, 1);
			MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
			MessageBus.Instance.AddReceiver(Message.MessageType.NpcEvent, ProcessNpcEvents);
		}
		
		void OnDestroy()
		{
			GameObjectManager.Instance.UnRegister(bossComicInfo.OverlayPrefab.gameObject);
			MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
			MessageBus.Instance.RemoveReceiver(Message.MessageType.NpcEvent, ProcessNpcEvents);
		}
		
		private void ProcessSystemEvents(Message msg)
		{
			if (msg is TransitionOutDoneMessage)
			{
				OverlayType ot = (msg as TransitionOutDoneMessage).Type;
				
				if (ot == OverlayType.BossComic)
				{
					keepSpawning = true;
					StartCoroutine(SpawnBossWithFeedback());
				}
			}
			else if (msg is ShowBossComicMessage)
			{
				SummonBossComicHelper((msg as ShowBossComicMessage));
			}
		}
		
		private void ProcessNpcEvents(Message msg)
		{
			if (msg is BossSpawnSuccessMessage)
			{
				keepSpawning = false;
			}
		}
		
		// Spawn bosses every so often until they spawn
		private IEnumerator SpawnBossWithFeedback()
		{
			// The flag is checked after each wait, so with the default 0.33 s delay and success at
			// 0.8 s, requests go out at 0, 0.33 and 0.66 s and the loop ends at 0.99 s.
			while (keepSpawning)
			{
				MessageBus.Instance.PublishMessage(new SpawnBossMessage(GameManager.Instance.CurrentZone.boss));
				yield return new WaitForSeconds(spawnBossRepeatDelay);
			}
			yield break;
		}
		
		private void SummonBossComicHelper(ShowBossComicMessage message)
		{
			GameObject go = SummonOverlayHelper(bossComicInfo);
			BossComicOverlay overlay = go.GetComponent<BossComicOverlay>();
			overlay.SetBossDataWithMessage(message);
		}
	}
}
