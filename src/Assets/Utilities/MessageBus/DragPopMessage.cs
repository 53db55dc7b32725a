/*
 * System event carrying one flag, OpenPopDrag, copied from the constructor's bool argument into a
 * private field.
 */
using UnityEngine;

namespace Assets.Utilities.MessageBus
{
    public class DragPopMessage : Message
    {
        public DragPopMessage(GameObject sender,bool opendrag)
            : base(MessageType.SystemEvent)
        { 
            openPopDrag=opendrag;
        }

        public bool OpenPopDrag
        {
            get
            {
                return openPopDrag;
            }
        }



        private bool openPopDrag=true;
    }
}
