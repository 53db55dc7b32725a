/*
 * System event naming the next ZoneName, kept in the read-only NextZone property.
 */
using GarnoLin.Infinity.InGame;

namespace Assets.Utilities.MessageBus
{
    public class EnterZoneTransitionMessage : Message
    {
        public EnterZoneTransitionMessage(ZoneName nextZone)
            : base(MessageType.SystemEvent)
        {
            NextZone = nextZone;
        }

        public ZoneName NextZone { get; private set; }        
    }
}
