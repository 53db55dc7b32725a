/*
 * Dialog overlay whose confirm and cancel handlers play the click, publish a DialogResultMessage
 * with this overlay's type and the choice, then transition out, so listeners get the answer before
 * the exit.
 */
using UnityEngine;
using Assets.Utilities.MessageBus;

namespace Assets.Scripts.UI.Overlays
{
	public abstract class DialogBase : OverlayBase
	{
		protected DialogBase() : base() {}

		public virtual void OnConfirmPressed()
		{
			PlayButtonClick();
			MessageBus.Instance.PublishMessage(new DialogResultMessage(TypeOfOverlay, true));
			TransitionOut();
		}
		
		public virtual void OnCancelPressed()
		{
			PlayButtonClick();
			MessageBus.Instance.PublishMessage(new DialogResultMessage(TypeOfOverlay, false));
			TransitionOut();
		}
	}
}
