/*
 * Adds an inspector-set number of coins to the player's wallet whenever a real-money payment
 * message for in-game coins arrives on the system event channel. Every instance subscribed between
 * Start and OnDestroy credits its own amount for each such payment.
 */
using UnityEngine;

using Assets.Utilities.MessageBus;

public class BuyGameCoins : MonoBehaviour 
{
	#region Private Fields

	[SerializeField]
	private int gameCoins;
	#endregion
	#region Unity Methods

	private void Start()
	{
		MessageBus.Instance.AddReceiver( Message.MessageType.SystemEvent, PaymentSuccess );
	}
	private void OnDestroy()
	{
		MessageBus.Instance.RemoveReceiver( Message.MessageType.SystemEvent, PaymentSuccess );
	}
	private void PaymentSuccess( Message message )
	{
		if( message is RealMoneyPaymentMessage )
		{
			RealMoneyPaymentMessage msg = message as RealMoneyPaymentMessage;
			if( msg.RealMoneyEquipmentType == EquipmentTypes.RealMoneyEquipmentTypes.InGameCoins )
			{
				PlayerWallet.Instance.AddMoney( gameCoins );
			}
		}
	}
	#endregion
}
