/*
 * Animates a target Transform's uniform scale between 0 and 1. Play takes the current x scale as
 * the starting size and sets speed and direction. Each FixedUpdate adds Time.deltaTime × speed ×
 * direction, clamps the result to 0–1 and applies it. It calls Stop once the bound it is heading
 * for is reached, which sets Finished. For example, starting from 0 at speed 2 and direction 1, it
 * reaches 1 after half a second.
 */
using UnityEngine;

public class BedbugScaleState : MonoBehaviour
{

    private float objectSize;
    public Transform Object;
    public float ChangeDirection;
    public float ChangeSpeed;

    private bool isPlaying = false;
    private bool isFinished = false;

    public bool Finished
    {
        get { return isFinished; }
    }

    public bool IsRunning
    {
        get { return isPlaying; }
    }


    private void FixedUpdate()
    {
        if (isPlaying)
        {
            objectSize = Mathf.Clamp01(objectSize + Time.deltaTime * ChangeSpeed * ChangeDirection);
            Object.transform.localScale = new Vector3(objectSize, objectSize, objectSize);

            // A zero direction matches neither check, so the animation keeps running and never
            // finishes.
            if ((ChangeDirection > 0) && (objectSize >= 1.0f))
            {
                Stop();
            }
            else if ((ChangeDirection < 0) && (objectSize <= 0.0f))
            {
                Stop();
            }
        }
    }

    public void Play(float changeSpeed, float changeDirection)
    {
        objectSize = Object.localScale.x;
        ChangeSpeed = changeSpeed;
        ChangeDirection = changeDirection;
        isPlaying = true;
        isFinished = false;
    }

    public void Stop()
    {
        isPlaying = false;
        isFinished = true;
    }
}
