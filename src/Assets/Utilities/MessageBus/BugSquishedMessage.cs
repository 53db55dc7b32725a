/*
 * System event pairing a location Transform with a Reward, exposed as Location and Gift and fixed
 * at construction.
 */
using UnityEngine;

using Assets.Scripts.Rewards;

namespace Assets.Utilities.MessageBus
{
    public class BugSquishedMessage : Message
    {
        public BugSquishedMessage(Transform location, Reward reward)
            : base(MessageType.SystemEvent)
        {
            Location = location;
            Gift = reward;
        }

        public Transform Location { get; private set; }
        public Reward Gift { get; private set; }
    }
}
