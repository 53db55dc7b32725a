/*
 * System event holding a cave GameObject in a public, writable field named caveTransfrom.
 */
using UnityEngine;

namespace Assets.Utilities.MessageBus
{
    public class CantbuildCaveMessage : Message
    {
        public CantbuildCaveMessage(GameObject cave)
            : base(MessageType.SystemEvent)
        {
            caveTransfrom = cave;
        }

        public GameObject caveTransfrom;
    }
}
