/*
 * Animates the settings button in and out in step with main-menu messages, and each move also
 * publishes ColliderEnableMessage so colliders follow the button: exit disables them, entrance
 * enables them. Clicking publishes MainMenuSettingsMessage(true) and exits; a
 * MainMenuSettingsMessage with EnteringSettings false brings it back.
 * MainMenuButtonActivationMessage enters when true, while QuestMenuMessage works the other way
 * round, exiting when the quest menu is shown.
 */
using UnityEngine;
using Assets.Utilities.MessageBus;
using Assets.Scripts.SoundEffects;

namespace Assets.Scripts.UI.MainMenu
{
	public class SettingsButtonOverlay : MainMenuSubpanel
	{
		private Animation anim;
		
		protected override void Start()
		{
			base.Start();
			anim = gameObject.GetComponent<Animation>();
			MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
		}
		
		void OnDestroy()
		{
			MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
		}
		
		private void ProcessSystemEvents(Message msg)
		{
			if (msg is MainMenuSettingsMessage)
			{
                // Only leaving settings is acted on; entering is already covered by the click's
                // own exit.
                if (!(msg as MainMenuSettingsMessage).EnteringSettings)
					SubmenuEntrance();
			}
			else if (msg is MainMenuButtonActivationMessage)
			{
				bool active = (msg as MainMenuButtonActivationMessage).ShouldActivate;
				if (active)
					SubmenuEntrance();
				else
					SubmenuExit();
			}
			else if (msg is QuestMenuMessage)
			{
				bool show = (msg as QuestMenuMessage).Show;
				if (show)
                {
                    SubmenuExit();
                }                    
				else
					SubmenuEntrance();
			}
		}

		public void SettingsButtonClicked()
		{
			MainMenuSoundEffects.Instance.PlayButtonClick();
			MessageBus.Instance.PublishMessage(new MainMenuSettingsMessage(true));
			SubmenuExit();
		}
		
		private void SubmenuExit()
		{
			anim.Play("SettingsButtonExit");
			MessageBus.Instance.PublishMessage(new ColliderEnableMessage(false));
		}
		
		private void SubmenuEntrance()
		{
			anim.Play("SettingsButtonEntrance");
			MessageBus.Instance.PublishMessage(new ColliderEnableMessage(true));
		}
	}
}
