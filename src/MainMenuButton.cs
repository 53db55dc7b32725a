/*
 * Base for menu buttons that play a click sound through MainMenuSFXManager. Each button switches
 * its own collider on system-event messages, so it stops taking clicks while settings are open or
 * when told to deactivate.
 */
using UnityEngine;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using Assets.Scripts.UI.MainMenu;

/// <summary>
/// Dynamically sets colliders on buttons.
/// </summary>
public abstract class MainMenuButton : MonoBehaviour {
   
    private MainMenuSFXManager sfx;
    private Collider col;

    protected virtual void Start() {
        sfx = FindObjectOfType<MainMenuSFXManager>();
        col = gameObject.GetComponent<Collider>();

        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemMessages);
    }

    protected virtual void OnDestroy() {
        MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemMessages);
    }

    private void ProcessSystemMessages(Message msg) {
        if (msg is MainMenuSettingsMessage) {
            bool enteringSettings = (msg as MainMenuSettingsMessage).EnteringSettings;
            // Leaving settings re-enables the collider.
            col.enabled = !enteringSettings;
        } else if (msg is MainMenuButtonActivationMessage) {
            bool shouldActivate = (msg as MainMenuButtonActivationMessage).ShouldActivate;
            col.enabled = shouldActivate;
        }
    }

    /// <summary>
    /// Subclasses that override this must call the base to keep the click sound.
    /// </summary>
    protected virtual void OnClick() {
        sfx.PlayButtonClickSFX();
    }
}
