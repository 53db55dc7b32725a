/*
 * Counts fixed-step time up to AllTime and sets Finished once it passes. It also sets Alarm once
 * PromptTime has passed since Play or since Alarm was last assigned.
 */
#region Using Directives

using UnityEngine;
#endregion

/// <summary>
/// 这个类用来管理一段时间是否已经过去，但如果直接调用停止这个类的功能，时间也会停止，但其他功能不会暂停
/// </summary>
public class PhaseTimeBaseHelper : MonoBehaviour
{
    #region Member Variables
    public float AllTime;
    private bool alarm;
    private float allfinishedTime;

    public float PromptTime;
    private float promptfinishedTime;

    private bool finished;
    private bool isPlaying;
    private float finishedAngle;
    #endregion

    #region Member Functions

    public bool Finished
    {
        get { return finished; }
    }

    public bool IsRunning
    {
        get { return isPlaying; }
    }

    public bool Alarm
    {
        get { return alarm; }
        set
        {
            // Assigning Alarm restarts the prompt count, so setting it to false arms it again for
            // another PromptTime.
            promptfinishedTime = 0;
            alarm = value;
        }
    }

    /// <summary>
    /// 持续检测
    /// </summary>
    protected virtual void FixedUpdate()
    {
        if (isPlaying)
        {
            // For example, with AllTime 3, PromptTime 2 and a 0.02 step, Alarm turns on after
            // about 2 seconds and Finished after about 3.
            if (allfinishedTime <= AllTime)
            {
                //当达到提示时间时，设置提示标记
                if (promptfinishedTime > PromptTime)
                {
                    // Alarm stays true until it is assigned again or Play or Stop runs.
                    alarm = true;
                }
                    promptfinishedTime += Time.fixedDeltaTime;
                allfinishedTime += Time.fixedDeltaTime;
            }
            else
            {
                finished = true;
                isPlaying = false;
            }
        }
    }
    /// <summary>
    /// 播放
    /// </summary>
    public virtual void Play(float allTime, float promptTime)
    {
        finished = false;
        isPlaying = true;
        alarm = false;
        allfinishedTime = 0;
        promptfinishedTime = 0;
        AllTime = allTime;
        PromptTime = promptTime;

    }

    /// <summary>
    /// 停止播放
    /// </summary>
    public virtual void Stop()
    {
        // Stop leaves Finished as it was.
        isPlaying = false;
        alarm = false;
        allfinishedTime = 0;
        promptfinishedTime = 0;
    }
    #endregion
}
