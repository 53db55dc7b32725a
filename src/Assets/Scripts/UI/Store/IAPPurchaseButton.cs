/*
 * Shows a store item's buy button in an online or offline form and keeps its price text matched to
 * a cached price. Setting IsOnline or Price rewrites the text from PriceString, formatted as
 * currency with two decimals. Reading Price may instead parse a price back out of the text the
 * mesh already shows. The parent object's IAPItem, fetched in Awake, supplies productId, and a
 * "restore" item reports a zero price and empty text.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Store
{
	public class IAPPurchaseButton : MonoBehaviour 
	{
		#region Serialized fields

		[SerializeField]
		private GameObject onlineButton;
		[SerializeField]
		private GameObject offlineButton;
		[SerializeField]
		private tk2dTextMesh displayText;
		#endregion

		#region Private Fields

		private bool isOnline;
		private float currentPrice;
		private bool setToZero = false;
		private SIS.IAPItem iapController;

		#endregion

		#region Public Properties

		public bool IsOnline
		{
			get { return isOnline; }
			set 
			{ 
				ChangeStateHelper(value);
				isOnline = value; 
			}
		}

		public float Price
		{
			get 
			{ 
				if(iapController.productId == "restore")
				{
					return 0;
				}
				// Parses only while nothing is cached and no zero price was set: for example, text
				// "$1.99" drops the "$" and caches 1.99, which later reads return directly.
				if(displayText.text != "0" && displayText.text != "0.00" && currentPrice == 0 && !setToZero)
				{
					string priceString = displayText.text;
					if(priceString.ToCharArray()[0] == '$')
					{
						priceString = priceString.Substring(1);
					}
					currentPrice = float.Parse(priceString);
				}
				return currentPrice;
			}
			set 
			{
				if(value < 0)
				{
					return;
				}
				if(value == 0)
				{
					setToZero = true;
				}
				currentPrice = value;
				if(isOnline)
				{
					UpdateDisplayText();
				}
			}
		}

		public string PriceString
		{
			get 
			{ 
				if(iapController.productId == "restore")
				{
					return string.Empty;
				}
				return Price.ToString("c2"); 
			}
			set
			{
				Price = float.Parse(value);
			}
		}
		#endregion

		#region Unity methods

		private void Awake()
		{
			iapController = transform.parent.GetComponent<SIS.IAPItem>();
		}

		private void Start()
		{
			ChangeStateHelper(isOnline);
		}
		#endregion

		#region Private Helper

		private void ChangeStateHelper(bool isOn)
		{
			onlineButton.SetActive(isOn);
			offlineButton.SetActive(!isOn);

			if(isOn)
			{
				UpdateDisplayText();
			}
		}

		private void UpdateDisplayText()
		{
			displayText.text = PriceString;
		}
		#endregion
	}
}
