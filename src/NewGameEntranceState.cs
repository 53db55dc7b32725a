/*
 * Starts a new run in the starting zone. TransitionIn bumps the scene number, selects the zone by
 * startingZoneId, resets scroll speed, resumes the player with movement and shooting off, loads
 * the zone's path, parks the camera at height 6 over the player and cross-fades music. Update
 * waits for the player to reach y 6, then reattaches the camera and enters GamePlayState;
 * TransitionOut restores movement and shows the zone banner.
 */
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Path;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Ui;
using GarnoLin.Infinity.Utilities;
using Assets.InGame.Scripts.States;
using UnityEngine;
using System.Linq;

public class NewGameEntranceState : Assets.InGame.Scripts.IGameState
{
	CameraScript camScript;
	GameManager game;
	PlayerController player;
	PathController path;

	public NewGameEntranceState () {
	}

	public override void TransitionIn()
	{
		WorldState.Instance.SceneNumber++;
		game = GameManager.Instance;
		player = PlayerController.Instance;
		path = PathController.Instance;

		// First() throws if no zone has startingZoneId.
		game.CurrentZone = game.zones.Where(z => z.Id == game.startingZoneId ).First();

		game.CurrentScrollSpeed = game.verticalMoveSpeed;
		player.VerticalMoveSpeed = game.CurrentScrollSpeed;
		player.Resume();
		player.StopMovementControls();
		player.StopShooting ();
		path.SetSegments (game.CurrentZone.pathSegments);
		path.Reset();
		camScript = GameObject.FindObjectOfType<CameraScript> ();
		Vector3 camPos = camScript.gameObject.transform.position;
		camPos.x = player.gameObject.transform.position.x;
		camPos.y = 6;
		camScript.gameObject.transform.position = camPos;
		camScript.Attached = false;
		AudioHelper.Instance.CrossFadeBgMusic(game.CurrentZone.backgroundMusic, 2f);
		AmbientSoundHelper.Instance.CrossFadeBgMusic(game.CurrentZone.AmbientMusic, 2f);
	}

	public override void TransitionOut()
	{
		PlayerPrefs.SetInt ("ActCount", 0);
		player.StartMovementControls();
		MessageBus.Instance.PublishMessage (new ShowZoneBannerMessage (game.CurrentZone.Name, true, false));
	}

	public override void Update ()
	{
		// Same height the camera was parked at in TransitionIn, so the camera stays still until
		// the player reaches it; false because music was already cross-faded here.
		if (player.transform.position.y >= 6.0f) {
			camScript.SmoothAttach ();
			game.StateTransition (new GamePlayState (false));
		}
	}

}
