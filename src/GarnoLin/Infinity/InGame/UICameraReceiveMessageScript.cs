/*
 * Drives the in-game pause and settings buttons. Each button slides in or out with a named clip on
 * its Animation, and its collider is switched on or off at the same time. Settings open and close
 * by publishing ShowSettingsUIMessage on the MessageBus. Start looks up the colliders and the
 * sound manager once, so the other methods must not be called before it runs.
 */
using Assets.Utilities.MessageBus;
using UnityEngine;
namespace GarnoLin.Infinity.InGame
{
    public class UICameraReceiveMessageScript : MonoBehaviour
    {
        [SerializeField]
        private Animation pauseAnimation;
        [SerializeField]
        private Animation settingsAnim;
        private Collider pauseCollider;
        private Collider settingsCollider;
        private UISoundEffectManager sfx;
        void Start()
        {
            pauseCollider = pauseAnimation.gameObject.GetComponent<Collider>();
            settingsCollider = settingsAnim.gameObject.GetComponent<Collider>();
            sfx = gameObject.GetComponent<UISoundEffectManager>();
        }
        public void SettingsButtonClicked()
        {
            sfx.PlayButtonClickSFX();
            MessageBus.Instance.PublishMessage(new ShowSettingsUIMessage(true));
        }
        public void ReturnSettingsButton()
        {
            settingsCollider.enabled = true;
            settingsAnim.Play("SettingsButtonEnter");
        }
        /// <summary>
        /// The collider is turned off before the exit clip plays, so the button cannot be clicked
        /// while it slides away. ReturnSettingsButton turns it back on.
        /// </summary>
        public void RemoveSettingsButton()
        {
            settingsCollider.enabled = false;
            settingsAnim.Play("SettingsButtonExit");
        }
        public void ReturnPauseButton()
        {
            pauseCollider.enabled = true;
            pauseAnimation.Play("pausebuttonback");
        }
        public void RemovePauseButton()
        {
            pauseCollider.enabled = false;
            pauseAnimation.Play("pausebuttonout");
        }
        public void ExitSettingsMenu()
        {
            MessageBus.Instance.PublishMessage(new ShowSettingsUIMessage(false));
            ReturnSettingsButton();
        }
    }
}
