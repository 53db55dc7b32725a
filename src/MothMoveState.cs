using GarnoLin.Infinity.InGame.Enemy;
using UnityEngine;

public class MothMoveState : MonoBehaviour
{
    public Transform MovingObject;
    /// <summary>
    /// Finished is used to check whether the MoveState is finished.
    /// </summary>
    public bool Finished
    {
        get { return this.finished; }
    }

    /// <summary>
    /// IsRunning  is used to check whether the MoveState is running.
    /// </summary>
    public bool IsRunning
    {
        get { return isPlaying; }
    }

    [HideInInspector]
    public float MobileTime;
    [HideInInspector]
    public Vector3 MovingDirection;
    [HideInInspector]
    public float MovementSpeed;

    private bool finished;
    private bool isPlaying;
    private float hasMovedTime;

    protected virtual void FixedUpdate()
    {

        if (this.isPlaying)
        {
            if (this.hasMovedTime <= this.MobileTime)
            {
                MovingObject.localPosition += this.MovingDirection * this.MovementSpeed * Time.fixedDeltaTime;
                hasMovedTime += Time.fixedDeltaTime;
            }
            else
            {
                this.hasMovedTime = 0.0f;
                this.finished = true;
                this.isPlaying = false;
            }
        }
    }

    /// <summary>
    /// Play the movestate.
    /// </summary>
    public virtual void Play(float time, float movementSpeed, Vector3 direction)
    {
        this.MobileTime = time;
        this.MovingDirection = direction;
        this.MovementSpeed = movementSpeed;
        this.finished = false;
        this.isPlaying = true;
    }
}
