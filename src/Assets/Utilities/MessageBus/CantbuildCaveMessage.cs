using UnityEngine;

namespace Assets.Utilities.MessageBus
{
    public class CantbuildCaveMessage : Message
    {
        public CantbuildCaveMessage(GameObject caveWorldPostion)
            : base(MessageType.SystemEvent)
        {
            caveTransfrom = caveWorldPostion;
        }

        public GameObject caveTransfrom;
    }
}
