/*
 * Setting message that maps the inherited TurnOn flag to an input type: true gives TAP, false
 * gives GYROSCOPIC.
 */
using GarnoLin.Infinity.Utilities.Controls;

namespace Assets.Utilities.MessageBus
{
    public class ControlTypeSettingMessage : SettingMessage
    {
        public ControlTypeSettingMessage(bool turnOn) : base(turnOn)
        {
        }

        public InputType ControlType
        {
            get { return TurnOn ? InputType.TAP : InputType.GYROSCOPIC; }
        }
    }
}
