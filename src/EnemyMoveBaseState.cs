/*
 * Moves MovingObject in local space along x and y, each at its own speed, until each axis has
 * covered its own distance, then stops and sets Finished. The five-argument Play sets the
 * distances, speeds and direction. The parameterless Play restarts with the current values. Stop
 * halts the move without setting Finished.
 */
#region Using Directives

using UnityEngine;
#endregion


public class EnemyMoveBaseState : MonoBehaviour
{
    #region Member Variables

    public Transform MovingObject;

    public bool Finished
    {
        get { return finished; }
    }

    public bool IsRunning
    {
        get { return isPlaying; }
    }

    public float XMobileDic;

    public float YMobileDic;

    public Vector3 MovingDirection;

    public float XMovementSpeed;

    public float YMovementSpeed;
    #endregion

    #region Member Functions

    protected bool isPlaying;
    protected float xHasMovedDic;
    protected float yHaxMovedDic;
    protected bool finished;

    protected virtual void FixedUpdate()
    {
        if (isPlaying)
        {
            // Progress grows by speed times step, whatever the size of the direction component,
            // while the movement is scaled by that component. For example, a y distance of 1000 at
            // speed 50 with a 0.02 step takes 1000 steps.
            if (xHasMovedDic < XMobileDic)
            {
                xHasMovedDic += XMovementSpeed * Time.fixedDeltaTime;
                MovingObject.transform.localPosition +=
                    new Vector3(MovingDirection.x * XMovementSpeed * Time.fixedDeltaTime, 0, 0);
            }
            // An axis with a distance of 0 never moves and counts as done at once.
            if (yHaxMovedDic < YMobileDic)
            {
                yHaxMovedDic += YMovementSpeed * Time.fixedDeltaTime;
                MovingObject.transform.localPosition +=
                    new Vector3(0, MovingDirection.y * YMovementSpeed * Time.fixedDeltaTime, 0);
            }
            // The last step can carry an axis past its distance by up to one step's worth.
            if (xHasMovedDic >= XMobileDic && yHaxMovedDic >= YMobileDic)
            {
                isPlaying = false;
                yHaxMovedDic = 0;
                xHasMovedDic = 0;
                finished = true;
            }
        }
    }

    public virtual void Play(float xDic, float yDic, float xmovementSpeed, float ymovementSpeed, Vector3 direction)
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

    public virtual void Play()
    {
        yHaxMovedDic = 0;
        xHasMovedDic = 0;
        isPlaying = true;
        finished = false;
    }

    public virtual void Stop()
    {
        // Finished is left unchanged, so it keeps whatever value it had before.
        isPlaying = false;
        yHaxMovedDic = 0;
        xHasMovedDic = 0;
    }

    #endregion
}
