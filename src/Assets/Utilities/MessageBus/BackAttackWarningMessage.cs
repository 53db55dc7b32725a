/*
 * System event marking a warning phase: IsStarting tells start from stop, and Direction holds the
 * WarningSign attack direction, both fixed at construction.
 */
using Assets.Scripts.Game;

namespace Assets.Utilities.MessageBus
{
    public class BackAttackWarningMessage : Message
    {
        public BackAttackWarningMessage(bool starting, WarningSign.AttackDirection dir)
            : base(MessageType.SystemEvent)
        {
            IsStarting = starting;
            Direction = dir;
        }

        public bool IsStarting { get; private set; }
        public WarningSign.AttackDirection Direction { get; private set; }
    }
}
