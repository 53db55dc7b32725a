/*
 * Keeps a whole-number price only as the text of its display mesh; setting a negative value is
 * ignored, and reading parses the text back.
 */
using UnityEngine;

using Assets.Utilities.MessageBus;
using Assets.Scripts.SoundEffects;
namespace Assets.Scripts.UI.Store
{
	public class PurchaseButton : MonoBehaviour 
	{
		[SerializeField]
		private tk2dTextMesh priceDisplay;
		public int Price
		{
			set
			{
				if( value >= 0 )
				{
					priceDisplay.text = value.ToString();				
				}
			}
			
			get
			{
				return int.Parse( priceDisplay.text );
			}
		}
		
	}
}
