/*
 * Binds a two-option tk2d toggle group to one setting. Start selects option 0 when the setting is
 * on, or TAP for control type, and option 1 otherwise. UpdateSettings plays a click and publishes
 * a factory-built settings message with the toggle type and whether option 0 is selected.
 * SettingsListener and similar receivers then apply that message.
 */
using UnityEngine;
using GarnoLin.Infinity.Utilities;
using Assets.Utilities.MessageBus;
using Assets.Scripts.SoundEffects;

public class SettingsToggleButton : MonoBehaviour
{
    [SerializeField]
    private SettingsType toggleType;
    [SerializeField]
    private tk2dUIToggleButtonGroup toggleReference;
    [SerializeField]
    private bool shouldSendMessage;

    private UISoundEffectManager sfx;
    private Assets.Scripts.SoundEffects.SoundEffectsBase properSfx;
    private SettingsMessageFactory factory = new SettingsMessageFactory();

    private void Awake()
    {
        properSfx = FindObjectOfType<Assets.Scripts.SoundEffects.SoundEffectsBase>();
        sfx = FindObjectOfType<UISoundEffectManager>();
    }

    // Use this for initialization
    private void Start()
    {
        toggleReference.SelectedIndex = GetToggleIndex();
    }

    /// <summary>
    /// Index 0 always means on or TAP and index 1 means off or the other control type. A toggle
    /// type not handled here returns -1.
    /// </summary>
    private int GetToggleIndex()
    {
        if (toggleType == SettingsType.MUSIC)
        {
            return SystemState.Instance.IsMusicEnabled ? 0 : 1;
        }
        else if (toggleType == SettingsType.SOUND_EFFECTS)
        {
            return SystemState.Instance.IsSfxEnabled ? 0 : 1;
        }
        else if (toggleType == SettingsType.CONTROL_TYPE)
        {
            return SystemState.Instance.SelectedControlType == GarnoLin.Infinity.Utilities.Controls.InputType.TAP ? 0 : 1;
        }
        else if (toggleType == SettingsType.SOCIAL_MEDIA)
        {
            return SystemState.Instance.IsCloudSaveEnabled ? 0 : 1;
        }

        return -1;
    }

    /// <summary>
    /// This reverses the GetToggleIndex mapping: index 0 becomes true and any other index becomes
    /// false.
    /// </summary>
    private bool OnOrOff()
    {
        return toggleReference.SelectedIndex == 0;
    }

    /// <summary>
    /// The click prefers SoundEffectsBase and falls back to UISoundEffectManager. With neither
    /// present, it logs an error only inside the editor. The message is published in every case.
    /// </summary>
    private void UpdateSettings()
    {
        if (properSfx != null)
            properSfx.PlayButtonClick();
        else if (sfx != null)
            sfx.PlayButtonClickSFX();
        else if (Application.isEditor)
            Debug.LogError("There is no standard sound effects object in-scene");

        MessageBus.Instance.PublishMessage(factory.CreateSettingsMessage(toggleType, OnOrOff()));
    }
}
