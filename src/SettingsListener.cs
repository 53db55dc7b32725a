/*
 * Applies settings changes. It receives music, sound-effect, control-type and social-media
 * messages on the SystemEvent channel between Start and OnDestroy. It stores each new value in
 * SystemState and, for audio, mutes or unmutes AudioHelper and AmbientSoundHelper.
 * AudioToggleChanged reapplies the same audio rules from the flags already stored in SystemState.
 * Its ambient track is meant to play only when music is off and sound effects are on.
 */
using System;
using UnityEngine;
using GarnoLin.Infinity.Utilities;
using Assets.Utilities.MessageBus;
using Assets.Utilities;

public abstract class SettingsListener : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    private void OnDestroy()
    {
        MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    /// <summary>
    /// Each audio branch writes SystemState first and then adjusts mutes. Music on mutes ambient.
    /// Music off unmutes ambient only if sound effects are not muted. Sound effects on unmute
    /// ambient only if music is muted. Sound effects off always mute ambient.
    /// </summary>
    private void ProcessSystemEvents(Message msg)
    {
        if (msg is MusicSettingMessage)
        {
            SystemState.Instance.IsMusicEnabled = (msg as MusicSettingMessage).TurnOn;
            if (SystemState.Instance.IsMusicEnabled)
            {
                AudioHelper.Instance.UnMuteMusic();
                AmbientSoundHelper.Instance.MuteMusic();
            }
            else
            {
                AudioHelper.Instance.MuteMusic();
                // This checks AudioHelper's actual mute state, not the SystemState flag.
                if (!AudioHelper.Instance.IsSfxMuted())
                    AmbientSoundHelper.Instance.UnMuteMusic();
            }
        }
        else if (msg is SoundEffectSettingMessage)
        {
            SystemState.Instance.IsSfxEnabled = (msg as SoundEffectSettingMessage).TurnOn;
            if (SystemState.Instance.IsSfxEnabled)
            {
                AudioHelper.Instance.UnMuteSfx();
                if (AudioHelper.Instance.IsMusicMuted())
                    AmbientSoundHelper.Instance.UnMuteMusic();
            }
            else
            {
                AudioHelper.Instance.MuteSfx();
                AmbientSoundHelper.Instance.MuteMusic();
            }
        }
        else if (msg is ControlTypeSettingMessage)
        {
            // Control-type and social-media changes only update SystemState; nothing is muted or
            // applied here.
            SystemState.Instance.SelectedControlType = (msg as ControlTypeSettingMessage).ControlType;
        }
        else if (msg is SocialMediaSettingMessage)
        {
            SystemState.Instance.IsCloudSaveEnabled = (msg as SocialMediaSettingMessage).TurnOn;
        }
    }

    /// <summary>
    /// Unlike the message handler, this writes nothing to SystemState, so the caller must set the
    /// flags before calling. Any type other than MUSIC or SOUND_EFFECTS is only logged at Verbose
    /// level.
    /// </summary>
    internal void AudioToggleChanged(SettingsType st)
    {
        if (st == SettingsType.MUSIC)
        {
            if (SystemState.Instance.IsMusicEnabled)
            {
                AudioHelper.Instance.UnMuteMusic();
                AmbientSoundHelper.Instance.MuteMusic();
            }
            else
            {
                AudioHelper.Instance.MuteMusic();
                if (SystemState.Instance.IsSfxEnabled)
                    AmbientSoundHelper.Instance.UnMuteMusic();
            }
        }
        else if (st == SettingsType.SOUND_EFFECTS)
        {
            if (SystemState.Instance.IsSfxEnabled)
            {
                AudioHelper.Instance.UnMuteSfx();
                if (!SystemState.Instance.IsMusicEnabled)
                    AmbientSoundHelper.Instance.UnMuteMusic();
            }
            else
            {
                AudioHelper.Instance.MuteSfx();
                AmbientSoundHelper.Instance.MuteMusic();
            }
        }
        else
        {
            Assets.Utilities.Logger.Log("SettingsListenerBase", "AudioToggleChanged", "Inappropriate Settings Type Selected!", Assets.Utilities.Logger.Level.Verbose);
        }
    }
}
