/*
 * System event carrying one RealMoneyEquipmentTypes value, exposed read-only as
 * RealMoneyEquipmentType and backed by a private field.
 */
using UnityEngine;

namespace Assets.Utilities.MessageBus
{
    public class RealMoneyPaymentMessage : Message
    {
		public RealMoneyPaymentMessage (GameObject sender,EquipmentTypes.RealMoneyEquipmentTypes realmoneyequipment) : base (MessageType.SystemEvent)
		{
			realMoneyEquipmentType=realmoneyequipment;
		}
		
		public EquipmentTypes.RealMoneyEquipmentTypes RealMoneyEquipmentType{get{return realMoneyEquipmentType;}}
        private EquipmentTypes.RealMoneyEquipmentTypes  realMoneyEquipmentType;
    }
}
