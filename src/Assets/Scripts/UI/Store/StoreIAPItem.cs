/*
 * Drives one in-app purchase entry in the store. It picks the icon from the product id, shows a
 * sold marker instead of the buy button for owned non-consumables, and switches the button between
 * its online and offline looks. Start reads the game service connection once. After that, the item
 * follows connection changes and requests to re-check ownership from the message bus until
 * OnDestroy. Each evaluation that finds an owned non-consumable in the purchase database also
 * re-applies its player flag.
 */
using UnityEngine;

using SIS;
using Assets.Scripts.Online;
using Assets.Utilities.MessageBus;
using Assets.Scripts.SoundEffects;
namespace Assets.Scripts.UI.Store
{
	[RequireComponent(typeof(IAPItem))]
	public class StoreIAPItem : MonoBehaviour 
	{
		#region Private consts

		/// <summary>
		/// Sprite names in the icon's sprite collection, chosen by product id in SetIconHelper.
		/// </summary>
		private const string SmallCoinPackIcon = "CoinPack1"; 
		private const string MediumCoinPackIcon = "CoinPack2"; 
		private const string LargeCoinPackIcon = "CoinPack3"; 
		private const string HugeCoinPackIcon = "CoinPack4"; 
		private const string NoAdsIcon = "NoAds"; 
		private const string DoubleCoinsIcon = "Double Coins";
		private const string RestoreIcon = "PlaceHolderItemIcon";

		#endregion
		#region Serialzied field

		[SerializeField]
		private IAPPurchaseButton purchaseButton;
		[SerializeField]
		private tk2dSprite icon;
		[SerializeField]
		private GameObject soldIcon;
		#endregion

		#region Private fields

		private IAPItem item;
		#endregion
		#region Unity messages

		private void Awake()
		{
			item = GetComponent<IAPItem>();
		}

		private void Start()
		{
			EvaluatePurchaseStatus();
			SetOnlineState(SA_Singleton<UM_GameServiceManager>.Instance.IsConnected);
			SetIconHelper( item.productId );
			MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemMessages);
		}

		private void OnDestroy()
		{
			MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemMessages);
		}
		#endregion
		#region Event handlers

		private void ProcessSystemMessages( Message msg )
		{
			if( msg is StoreConnectionStateMessage )
			{
				SetOnlineState( (msg as StoreConnectionStateMessage).IsOnline );
			}
			else if( msg is ReEvaluatePurchaseStatusMessage)
			{
				EvaluatePurchaseStatus();
			}
		}
		#endregion
		#region Private Helper Methods

		private void SetOnlineState( bool isConnected )
		{
			// Ownership is re-checked only on connecting; going offline leaves the sold marker and
			// button visibility as they were.
			if(isConnected )
			{
				EvaluatePurchaseStatus();
			}

			purchaseButton.IsOnline = isConnected;
		}

		private void EvaluatePurchaseStatus()
		{
			bool isNonConsumable = item.type == IAPType.nonConsumable;
			bool isPremiumProduct = DBManager.isPurchased(item.productId);

			// Consumable items match neither branch, so their sold marker and button are left
			// untouched here.
			if( isNonConsumable && isPremiumProduct )
			{
				soldIcon.SetActive(true);
				purchaseButton.gameObject.SetActive(false);

				ValidatePruchase();
			}
			else if(isNonConsumable)
			{
				soldIcon.SetActive(false);
				purchaseButton.gameObject.SetActive(true);
			}
		}

		private void ValidatePruchase()
		{
			switch(item.productId)
			{
			// Only these two product ids set a player flag; other owned non-consumables just show
			// as sold.
			case "eliminate_ads": GarnoLin.Infinity.Utilities.PlayerState.Instance.NoAds = true; break; 
			case "double_coins":GarnoLin.Infinity.Utilities.PlayerState.Instance.DoubleCoins = true; break;
			}
		}

		private void SetIconHelper( string productID )
		{
			string spriteString = string.Empty;
			switch(productID)
			{
				case "small_coin_pack":  spriteString = SmallCoinPackIcon;break;
				case "medium_coin_pack": spriteString = MediumCoinPackIcon;break;
				case "large_coin_pack":  spriteString = LargeCoinPackIcon;break;
				case "huge_coin_pack":   spriteString = HugeCoinPackIcon;break; 
				case "double_coins":	spriteString = DoubleCoinsIcon;break;
				case "eliminate_ads": 	spriteString = NoAdsIcon;break;
				case "restore": 		spriteString = RestoreIcon;break;

	
			}
			
			icon.SetSprite(spriteString);
		}

		/// <summary>
		/// Plays the click and publishes AttemptConnectionMessage; this class reacts only when a
		/// StoreConnectionStateMessage later reaches ProcessSystemMessages.
		/// </summary>
		public void AttemptGPGLogin()
		{
			StoreSoundEffects.Instance.PlayButtonClick();
			MessageBus.Instance.PublishMessage( new AttemptConnectionMessage() );
		}
		#endregion
	}
}
