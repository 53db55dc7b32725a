/*
 * Shows one effects object at a time, chosen from the game zone and state, and moves this object
 * to the player's position every frame. Start activates the starting zone's effects and subscribes
 * to system events. A zone-transition message only records the next effects, and the following
 * state change hides the current object and shows the chosen one. A reset goes back to the
 * starting zone's effects.
 */
using UnityEngine;
using GarnoLin.Infinity.InGame;

using Assets.Utilities.MessageBus;
using Assets.InGame.Scripts;
using Assets.Utilities;

public class EnvironmentalController : MonoBehaviour
{
    private GarnoLin.Infinity.InGame.Player.PlayerController player;
    /// <summary>
    /// current is the active effects object; next holds the effects recorded by the last
    /// zone-transition message until a ZoneState change applies them.
    /// </summary>
    private GameObject current, next;

    public GameObject LivingRoomEffects;
    public GameObject KitchenEffects;
    public GameObject GardenEffects;
    public GameObject BedroomEffects;
    public GameObject GarageEffects;
    public GameObject BathroomEffects;
    public GameObject LightSpeedEffects;
    public GameObject WideLivingRoomEffects;

    public void Start()
    {
        player = FindObjectOfType<GarnoLin.Infinity.InGame.Player.PlayerController> ();
		current = SetEffects(FindObjectOfType<GameManager>().startingZoneId);
        // next starts equal to current, so a ZoneState change that arrives before any transition
        // message keeps the starting effects.
        next = current;
		current.SetActive (true);

        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemMessages);
    }

    public void OnDestroy()
    {
        MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemMessages);
    }

    public void Update()
    {
        transform.position = player.transform.position;
    }

    public void ProcessSystemMessages(Message m)
    {
        if (m is EnterZoneTransitionMessage)
        {
            EnterZoneTransitionMessage msg = m as EnterZoneTransitionMessage;
            next = SetEffects(msg.NextZone);
        }
        else if (m is StateChangeMessage)
        {
            StateChangeMessage msg = m as StateChangeMessage;
            // Hiding happens before the switch, so states not listed below hide and then reshow
            // the same object, leaving the effects unchanged.
            current.SetActive(false);
            switch(msg.Name)
            {
                case IGameState.Name.ZoneState:
                    current = next;
                    break;
                case IGameState.Name.IntroState:
                    current = SetEffects(FindObjectOfType<GameManager>().startingZoneId);
                    next = current;
                    break;
                case IGameState.Name.ZoneTransitionState:
                    // During a transition the flight effects replace the zone effects, while next
                    // still holds the destination's effects for the ZoneState change that follows.
                    current = LightSpeedEffects;
                    break;
                default:
                    break;
            }
            current.SetActive(true);
        }
        else if (m is GameResetMessage)
        {
            current.SetActive(false);
            current = SetEffects(FindObjectOfType<GameManager>().startingZoneId);
            next = current;
            current.SetActive(true);
        }
    }

	/// <summary>
	/// Maps a zone to its effects object; Pilot and any zone not listed fall back to the
	/// living-room effects.
	/// </summary>
	private GameObject SetEffects(ZoneName zone)
	{
		switch (zone) 
        {
			case ZoneName.Pilot:
				return LivingRoomEffects;
			case ZoneName.Garage:
				return GarageEffects;
			case ZoneName.Bedroom:
				return BedroomEffects;
			case ZoneName.Kitchen:
				return KitchenEffects;
			case ZoneName.Garden:
				return GardenEffects;
			case ZoneName.Bathroom:
				return BathroomEffects;
            case ZoneName.WideLivingRoom:
                return WideLivingRoomEffects;
			default:
				return LivingRoomEffects;
		}
	}
}
