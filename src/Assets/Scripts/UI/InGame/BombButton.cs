/*
 * Drives the in-game bomb button: it tracks from bus messages whether a bomb may be used. On a
 * valid click it spends a bomb, updates the count label and publishes an explosion above the
 * player. System, NPC and player events open and close IsPressable. isLightSpeed is set on boss
 * death and cleared on entering the zone state, and it blocks clicks whatever IsPressable says.
 */
using Assets.InGame.Scripts;
using Assets.Scripts.Online;
using Assets.Scripts.QuestSystem;
using Assets.Scripts.SoundEffects;
using Assets.Scripts.UI.Overlays;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.Utilities;
using UnityEngine;

namespace Assets.Scripts.UI.InGame {
public class BombButton : MonoBehaviour
{
   [SerializeField] 
	tk2dTextMesh text;

	/// <summary>
	/// Cleared after each use and reopened only by the messages handled below. OnClick also checks
	/// isLightSpeed, since ending a pause can set this true after a boss death.
	/// </summary>
	public bool IsPressable { get; private set; }

	private bool isLightSpeed;

   private void Start()
   {
		text.text = CharacterState.Instance.BombCount.ToString();
		IsPressable = false;

		MessageBus.Instance.AddReceiver( Message.MessageType.SystemEvent, this.ProcessSystemEvents );
		MessageBus.Instance.AddReceiver( Message.MessageType.NpcEvent, this.ProcessNPCEvents );
		MessageBus.Instance.AddReceiver( Message.MessageType.PlayerEvent, this.ProcessPlayerEvents );
	}
	
	private void OnDestroy()
	{
		MessageBus.Instance.RemoveReceiver( Message.MessageType.SystemEvent, this.ProcessSystemEvents );
		MessageBus.Instance.RemoveReceiver( Message.MessageType.NpcEvent, this.ProcessNPCEvents );
		MessageBus.Instance.RemoveReceiver( Message.MessageType.PlayerEvent, this.ProcessPlayerEvents );
	}

	private void ProcessSystemEvents( Message msg )
	{
		if( msg is RetryMessage )
		{
			IsPressable = true;
		}
		else if( msg is PauseMessage )
		{
				bool started = (msg as PauseMessage).StartPause;
				if( started ) IsPressable = false;
				else IsPressable = true;
		}
		else if( msg is ContinueMessage )
		{
				if((msg as ContinueMessage).WillContinue)
					IsPressable = true;
		}
		else if ( msg is TransitionInDoneMessage )
		{
			OverlayType t = (msg as TransitionInDoneMessage).Type;
			if (t == OverlayType.Continue)
				IsPressable = false;
		}
		else if ( msg is StateChangeMessage )
		{
			StateChangeMessage scm = ((StateChangeMessage) msg);
			if (scm.Name == IGameState.Name.ZoneState)
			{
				IsPressable = true;
				isLightSpeed = false;
			}
		}
		else if (msg is TransitionOutDoneMessage)
		{
			OverlayType t = (msg as TransitionOutDoneMessage).Type;
			// The end of the zone banner reopens the button, unless a boss has died and
			// isLightSpeed is still set.
			if (t == OverlayType.ZoneBanner && !isLightSpeed)
				IsPressable = true;
		}
	}

	private void ProcessNPCEvents( Message msg )
	{
		if( msg is BossDeathMessage )
		{
			IsPressable = false;
			isLightSpeed = true;
		}
	}

	private void ProcessPlayerEvents( Message msg )
	{
		if ( msg is WaitForBombMessage && (msg as WaitForBombMessage).IsFinished )
			IsPressable = true;
	}
	
	public void OnClick()
	{
		if (!GameManager.Instance.GameIsRunning) return;
		if (CharacterState.Instance.BombCount <= 0) return;
		if (!IsPressable) return;
		if (isLightSpeed) return;

		// Clearing IsPressable first blocks further clicks until a WaitForBombMessage with
		// IsFinished true arrives.
		IsPressable = false;
		GameSoundEffects.Instance.PlayButtonClick();
		
		CharacterState.Instance.BombCount--;
		AnalyticsHelper.TrackBombUse();
		MessageBus.Instance.PublishMessage( new QuestTokenMessage( QuestType.BombQuest, 1 ) );
		text.text = CharacterState.Instance.BombCount.ToString();
		// ProcessPlayerEvents reopens the button only when a WaitForBombMessage whose IsFinished
		// is true is published.
		MessageBus.Instance.PublishMessage( new WaitForBombMessage( false ) );

		PublishExplosionMessage();
	}
	
	private void PublishExplosionMessage()
	{
		// Find the bomb damage in the array
		int maxIndex = PlayerController.Instance.bombDamageLevels.Length - 1;
		// BombDamageLevel counts from one and the array from zero, so the index is clamped: with
		// three entries, level 5 uses index 2 and level 0 uses index 0.
		int myIndex = CharacterState.Instance.BombDamageLevel - 1;
		int index = Mathf.Max(0, Mathf.Min(maxIndex, myIndex));
		if (Application.isEditor && myIndex > maxIndex)
		{
			Debug.LogWarning(PlayerController.Instance.name +
				" is only specified for " + (maxIndex + 1) +
				" bomb levels, but you are trying to access level " + (myIndex + 1));
		}
		float damage = PlayerController.Instance.bombDamageLevels[index];

		// Publish the message
		int radius = 1;

		// The explosion spawns radius units above the player, here one unit.
		Vector3 spawnLocation = PlayerController.Instance.transform.position + Vector3.up * radius;
		var explosion = new CreateExplosionMessage(spawnLocation, Game.Explosion.Source.Bomb, radius, damage);
		MessageBus.Instance.PublishMessage(explosion);
	}
}
}
