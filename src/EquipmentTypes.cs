/*
 * Holds two enums: the real-money purchase types carried by payment messages, and the virtual
 * equipment types whose levels the store shows.
 */
using UnityEngine;

public class EquipmentTypes 
{
	#region Public Enums

	public enum RealMoneyEquipmentTypes
	{
		InGameCoins
	}

	public enum VirtualEquipmentTypes
	{
		ShootSpeedPower,
		AttackDamage,
		PlayerHealth,
		BombCount,
		BombDamage,
		BombSize,
		PortalCount,
	}


	#endregion
}
