/*
 * NpcEvent message carrying one integer identifier, SoldierBeeID, set once at construction.
 */
namespace Assets.Utilities.MessageBus
{
    public class FalseQueenSoldierBeeActiveMessage : Message
    {
        public FalseQueenSoldierBeeActiveMessage(int soldierBeeID)
            : base(MessageType.NpcEvent)
        {
            SoldierBeeID = soldierBeeID;
        }

        public int SoldierBeeID { get; private set; }
    }
}
