/*
 * Store popup that blocks other input while shown: enabling it publishes
 * ColliderEnableMessage(false) and disabling it publishes true, so Close restores colliders just
 * by deactivating the object.
 */
using UnityEngine;

using Assets.Scripts.SoundEffects;
using Assets.Utilities.MessageBus;

namespace Assets.Scripts.UI.Store
{
	public class MessageBox : MonoBehaviour 
	{
		#region Unity methods

		private void OnEnable()
		{
			MessageBus.Instance.PublishMessage( new ColliderEnableMessage(false));
		}

		private void OnDisable()
		{
			MessageBus.Instance.PublishMessage( new ColliderEnableMessage(true));
		}
		#endregion
		#region Public Methods

		public void Close()
		{
			StoreSoundEffects.Instance.PlayButtonClick();
			gameObject.SetActive(false);
		}
		#endregion
	}
}
