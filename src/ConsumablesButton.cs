/*
 * Main menu button that runs the base click handling, then starts a purchase of the configured
 * product id. It picks the IAPManager purchase call that matches the chosen IapType.
 */
using UnityEngine;

using SIS;
public class ConsumablesButton : MainMenuButton 
{
	#region Public Fields

	public IAPType IapType;
	[SerializeField]
	private string productId;
	#endregion
	#region UI Event Handlers

	protected override void OnClick()
	{
		base.OnClick();
		switch(IapType)
		{
		case IAPType.consumable:IAPManager.PurchaseConsumableProduct(productId);break;
		case IAPType.nonConsumable:IAPManager.PurchaseNonconsumableProduct(productId);break;
		case IAPType.subscription:IAPManager.PurchaseSubscription(productId);break;
		case IAPType.consumableVirtual:IAPManager.PurchaseConsumableVirtualProduct(productId);break;
		case IAPType.nonConsumableVirtual:IAPManager.PurchaseNonconsumableVirtualProduct(productId);break;
		}
	}


	#endregion
}
