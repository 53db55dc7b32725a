/*
 * Listens on the message bus for player, system and NPC events and turns them into calls on the
 * QueenAmySmallBeeAi of the SmallBee object. Power messages raise or lower the bee's weapon grade,
 * gated on the player's current upgrade level, and speed messages make it reread the weapon speed
 * level. Entering the zone state shows the bee, a reset either shows it or restarts its AI
 * depending on the stored weapon level, and a boss death hides it. Receivers are added in Start
 * and removed in OnDestroy, so the handlers run only while this component exists.
 */
using UnityEngine;
using GarnoLin.Infinity.InGame.Player;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.Utilities;
using Assets.InGame.Scripts;
using Assets.InGame.Scripts.game;

public class QueenAmyBeeHelper : MonoBehaviour
{
    public GameObject SmallBee;
    /// <summary>
    /// Powerup shows and upgrades the bee only once the player's upgrade level is at least this
    /// value.
    /// </summary>
    private const int OpenDoubleAttackLevel = 3;

    // Use this for initialization
    void Start()
    {
        MessageBus.Instance.AddReceiver(Message.MessageType.PlayerEvent, this.QueenAmyBeeEventProcessor);
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, this.ProcessSystemEvents);
        MessageBus.Instance.AddReceiver(Message.MessageType.NpcEvent, this.NpcEventProcessor);
    }
    void OnDestroy()
    {
        MessageBus.Instance.RemoveReceiver(Message.MessageType.PlayerEvent, this.QueenAmyBeeEventProcessor);
        MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, this.ProcessSystemEvents);
        MessageBus.Instance.RemoveReceiver(Message.MessageType.NpcEvent, this.NpcEventProcessor);
    }
    private void QueenAmyBeeEventProcessor(Message message)
    {
        if (message is QueenAmySmallBeePowerMessage)
        {
            var powerMessage = message as QueenAmySmallBeePowerMessage;
            if (powerMessage.beePowerState == QueenAmySmallBeePowerMessage.BeePowerState.PowerUp)
                this.Powerup();
            else if (powerMessage.beePowerState == QueenAmySmallBeePowerMessage.BeePowerState.PowerDown)
                this.PowerDown();
        }
        else if (message is QueenAmySmallBeeWeaponSpeedSetMessage)
        {
            this.WeaponSpeedSet();
        }

    }
    void Powerup()
    {
        if (GarnoLin.Infinity.InGame.Player.PlayerController.Instance.CurrentUpgradeLevel >= OpenDoubleAttackLevel)
        {
            SmallBee.SetActive(true);
            SmallBee.GetComponent<QueenAmySmallBeeAi>().SmallBeePowerUp();
        }

    }
    void WeaponSpeedSet()
    {
        this.SmallBee.GetComponent<QueenAmySmallBeeAi>().ApplicationWeaponsSpeed();
    }
    void PowerDown()
    {
        // The threshold here is 2, one below OpenDoubleAttackLevel, so a power-down at level 2
        // still lowers the bee's grade.
        if (GarnoLin.Infinity.InGame.Player.PlayerController.Instance.CurrentUpgradeLevel >= 2)
            this.SmallBee.GetComponent<QueenAmySmallBeeAi>().SmallBeePowerDown();
    }
    void ProcessSystemEvents(Message msg)
    {
        if (msg is StateChangeMessage)
        {
            switch ((msg as StateChangeMessage).Name)
            {
                case IGameState.Name.ZoneState:
                    SmallBee.SetActive(true);
                    break;
            }

        }
        else if (msg is GameResetMessage)
        {
            // Above level 2 the bee is only shown; otherwise its AI returns to the Start state
            // with grade 0, and its active state is left as it was.
            if (CharacterState.Instance.WeaponUpgradeLevel > 2)
            {
                this.SmallBee.SetActive(true);
            }
            else
            {
                this.SmallBee.GetComponent<QueenAmySmallBeeAi>().ResetSmallBee();
            }
        }
    }
    private void NpcEventProcessor(Message message)
    {
        if (message is BossDeathMessage)
        {
            // Only hides the bee; its AI state and weapon grade are kept for when it is shown
            // again.
            if (this.SmallBee.activeSelf)
            {
                this.SmallBee.SetActive(false);
            }
     
        }
    }
}
