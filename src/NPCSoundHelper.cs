/*
 * Adds death, effect, hit and background sounds for an NPC on top of the base clip player. While
 * enabled, it listens for player events on the MessageBus and mutes death sounds while a
 * WaitForBombMessage reports IsFinished false. When OpenWeaponRandomSound is set, Start gives each
 * child WeaponSystem its own randomly chosen small-shot clip.
 */
using System;
using Assets.Utilities.MessageBus;
using UnityEngine;
using Message = Assets.Utilities.MessageBus.Message;

/// <summary>
/// 处理NPC声音的辅助类
/// </summary>
public class NPCSoundHelper : NPCSoundBaseState
{

    public AudioSource SecondaryExplosionAudioSource;
    /// <summary>
    /// 死亡
    /// </summary>
    public AudioClip[] DeathAudio;
    public AudioClip[] AudioEffects;

    public AudioClip[] SmallShotAudio;
    public bool OpenWeaponRandomSound;
    private WeaponSystem[] weaponSystems;

    public AudioClip HitAudioClip;
    public AudioSource[] BackGroundAudioSource;
    /// <summary>
    /// Death sounds play until a bomb message changes this.
    /// </summary>
    private bool shouldPlayDeath = true;


    public AudioClip GetRandomSmallShot
    {
        get { return SmallShotAudio[UnityEngine.Random.Range(0, SmallShotAudio.Length)]; }
    }

    private void Awake()
    {
        if (OpenWeaponRandomSound)
        {
            // Collected in Awake so that Start can find the weapons.
            weaponSystems = GetComponentsInChildren<WeaponSystem>();
        }
    }

    private void OnEnable()
    {
        // The receiver is added in OnEnable and removed in OnDisable, so a disabled NPC handles no
        // player events.
        MessageBus.Instance.AddReceiver(Message.MessageType.PlayerEvent, ProcessPlayerEvents);
    }

    private void Start()
    {
        if ((SmallShotAudio != null)&&(OpenWeaponRandomSound)&&(weaponSystems!=null))
        {
            foreach (var weaponSystem in weaponSystems)
            {
                // Each weapon gets its own random pick, made once when the object starts.
                weaponSystem.shotFiredClip = GetRandomSmallShot;
            }
        }
    }

    private void OnDisable()
    {
        MessageBus.Instance.RemoveReceiver(Message.MessageType.PlayerEvent, ProcessPlayerEvents);
    }

    void ProcessPlayerEvents(Message msg)
    {
        if (msg is WaitForBombMessage)
        {
            WaitForBombMessage bombMessage = msg as WaitForBombMessage;
            shouldPlayDeath = bombMessage.IsFinished;
        }
    }


    public void RandomPlayDeath()
    {
        if (shouldPlayDeath)
        {
            NPCAudioSource.PlayOneShot(DeathAudio[UnityEngine.Random.Range(0, DeathAudio.Length)]);
        }
    }

    public void PlayEffects(int indx)
    {
        if ((AudioEffects != null)&&(indx<AudioEffects.Length))
        {
            NPCAudioSource.PlayOneShot(AudioEffects[indx]);
        }
    }

    public void RandomPlayEffects(int min,int max)
    {
        // max is exclusive in Random.Range, so a max equal to Length is still a valid index range.
        if ((AudioEffects != null) && (max <= AudioEffects.Length))
        {
            NPCAudioSource.PlayOneShot(AudioEffects[UnityEngine.Random.Range(min, max)]);
        }
    }

    public void PlayHitAudio()
    {
        if (HitAudioClip!=null)
        {
            NPCAudioSource.PlayOneShot(HitAudioClip);
        }
    }

    public void PlayBackGroundMusic(int audionum)
    {
        BackGroundAudioSource[audionum].Play();
    }
}
