/*
 * Moves MovingObject's local position separately along x and y each physics step until the
 * distance counted on each axis reaches its target, then stops itself and reports Finished. Play
 * sets the targets, speeds and direction and restarts the counters; Stop ends movement and also
 * sets Finished.
 */
using GarnoLin.Infinity.InGame.Enemy;
using UnityEngine;

public class FleaMoveState : MonoBehaviour
{
    public Transform MovingObject;

    // total distance needed to travel
    public float XMobileDic, YMobileDic;
    // direction to apply the movement
    public Vector3 MovingDirection;
    // speed the object moves
    public float XMovementSpeed, YMovementSpeed;

    // internal state
    private bool isPlaying;
    /// <summary>
    /// Distance covered per axis, counted as speed times step regardless of direction, so a
    /// direction x of -1 reverses movement without changing the count.
    /// </summary>
    private float xHasMovedDic, yHaxMovedDic;
    private bool finished;

    public bool Finished
    {
        get
        {
            return finished;
        }
    }

    public bool IsRunning
    {
        get
        {
            return isPlaying;
        }
    }

    // Update is called once per frame
    protected virtual void FixedUpdate()
    {
        if (isPlaying)
        {

            // Example: XMobileDic 2 with XMovementSpeed 4 and a 0.02 step adds 0.08 per step and
            // ends after about 25 steps; the last step can overshoot the target.
            if (xHasMovedDic < XMobileDic)
            {
                // translate object along axis
                xHasMovedDic += XMovementSpeed * Time.fixedDeltaTime;
                MovingObject.transform.localPosition += new Vector3(MovingDirection.x * XMovementSpeed * Time.fixedDeltaTime, 0, 0);
            }
            if (yHaxMovedDic < YMobileDic)
            {
                // translate object along axis
                yHaxMovedDic += YMovementSpeed * Time.fixedDeltaTime;
                MovingObject.transform.localPosition += new Vector3(0, MovingDirection.y * YMovementSpeed * Time.fixedDeltaTime, 0);
            }
            // check if end is reached
            if (xHasMovedDic >= XMobileDic && yHaxMovedDic >= YMobileDic)
            {
                Stop();
            }
        }
    }

    public virtual void Play(float xDic,float yDic, float xmovementSpeed, float ymovementSpeed, Vector3 direction)
    {
        XMobileDic = xDic;
        YMobileDic = yDic;
        MovingDirection = direction;
        XMovementSpeed = xmovementSpeed;
        YMovementSpeed = ymovementSpeed;
        yHaxMovedDic = 0;
        xHasMovedDic = 0;
        isPlaying = true;
        finished = false;
    }

    /// <summary>
    /// Restarts with the distances, speeds and direction already set.
    /// </summary>
    public virtual void Play()
    {
        yHaxMovedDic = 0;
        xHasMovedDic = 0;
        isPlaying = true;
        finished = false;
    }

    public virtual void Stop()
    {
        isPlaying = false;
        finished = true;
        yHaxMovedDic = 0;
        xHasMovedDic = 0;
    }
}
