/*
 * Plays one-shot clips from AudioClips through NPCAudioSource, either by index or chosen at
 * random.
 */
#region Using Directives

using System;
using Assets.Utilities.MessageBus;
using UnityEngine;
using Message = Assets.Utilities.MessageBus.Message;
#endregion

/// <summary>
/// 播放音效的类
/// </summary>
public class NPCSoundBaseState : MonoBehaviour
{

    #region Member Variables
    #endregion

    #region Member Functions

    /// <summary>
    /// 播放某个音效
    /// </summary>
    /// <param name = "number">序列号</param>
    public virtual void Play(int number)
    {
        NPCAudioSource.PlayOneShot(AudioClips[number]);
    }

    /// <summary>
    /// 随机播放其中某个音效
    /// </summary>
    public virtual void RandomPlay()
    {
        // Integer Random.Range excludes its upper bound, so every index from 0 to Length - 1 can
        // be picked.
        NPCAudioSource.PlayOneShot(AudioClips[UnityEngine.Random.Range(0, AudioClips.Length)]);
    }

    /// <summary>
    /// 停止
    /// </summary>
    public virtual void Stop()
    {
        NPCAudioSource.Stop();
    }

    #endregion

    public AudioSource NPCAudioSource;
    public AudioClip[] AudioClips;
}
