/*
 * System event reporting a dialog outcome: which OverlayType the dialog was and its bool Result,
 * both fixed at construction.
 */
using Assets.Scripts.UI.Overlays;

namespace Assets.Utilities.MessageBus
{
    public class DialogResultMessage : Message
    {
        public DialogResultMessage(OverlayType dialogType, bool result)
            : base(MessageType.SystemEvent)
        {
            DialogType = dialogType;
            Result = result;
        }

        public OverlayType DialogType { get; private set; }

        public bool Result { get; private set; }
    }
}
