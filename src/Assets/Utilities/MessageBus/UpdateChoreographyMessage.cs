/*
 * System event carrying one OverlayType, read as Summon and fixed at construction.
 */
using Assets.Scripts.UI.Overlays;

namespace Assets.Utilities.MessageBus
{
    public class UpdateChoreographyMessage : Message
    {
        public UpdateChoreographyMessage(OverlayType summon)
            : base(MessageType.SystemEvent)
        {
            Summon = summon;
        }

        public OverlayType Summon { get; private set; }
    }
}
