/*
 * SystemEvent message carrying one IGameState.Name, which is set at construction and read-only
 * outside the class.
 */
using Assets.InGame.Scripts;

namespace Assets.Utilities.MessageBus
{
    public class StateChangeMessage : Message
    {
        public StateChangeMessage(IGameState.Name newState)
            : base(MessageType.SystemEvent)
        {
            Name = newState;
        }

        public IGameState.Name Name { get; private set; }
    }
}
