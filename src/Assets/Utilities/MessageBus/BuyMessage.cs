/*
 * System event carrying one virtual equipment type, kept in a private field and exposed only
 * through the read-only EquipmentType getter.
 */
namespace Assets.Utilities.MessageBus
{
    public class BuyMessage : Message
    {
        private EquipmentTypes.VirtualEquipmentTypes equipmentTypes;

		public BuyMessage(EquipmentTypes.VirtualEquipmentTypes equipmenttype)
			: base(MessageType.SystemEvent)
        {
            equipmentTypes = equipmenttype;
        }

        public EquipmentTypes.VirtualEquipmentTypes EquipmentType
        {
            get
            {
                return equipmentTypes;
            }
        }
    }
}
