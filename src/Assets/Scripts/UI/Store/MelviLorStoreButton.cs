/*
 * Button handler that plays the store click sound and then opens the external shop page through
 * Application.OpenURL.
 */
using UnityEngine;

using Assets.Scripts.SoundEffects;
namespace Assets.Scripts.UI.Store
{
	public class MelviLorStoreButton : MonoBehaviour 
	{
		#region Private Fields
		
		private const string MelviLorStoreURL = "http://shop.example/shop/";

		#endregion
		#region Public Methods

		public void OpenOnlineStore()
		{
			StoreSoundEffects.Instance.PlayButtonClick();
			Application.OpenURL(MelviLorStoreURL);
		}
		#endregion
	}
}
