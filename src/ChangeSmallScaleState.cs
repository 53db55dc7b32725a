/*
 * Animates a transform's uniform scale between 0 and 1 in FixedUpdate. Play takes the current x
 * scale as the start value. Each step adds deltaTime × speed × direction, clamped to [0,1], and
 * Finished is set when the bound matching the direction's sign is reached. Example: speed 2 and
 * direction 1, starting at 0.5, finish after 0.25 s. A direction of zero never finishes.
 */
using UnityEngine;

public class ChangeSmallScaleState : MonoBehaviour
{
	private float objectSize;

	public Transform Object;
	public float ChangeDirection;
	public float ChangeSpeed;
	private bool isPlaying;
	
	private bool finished;
	public bool Finished
	{
		get { return finished; }
		private set { finished = value; }
	}

	public bool IsRunning
	{
		get
		{
			return isPlaying;
		}
	}

	private void FixedUpdate()
	{
		if (isPlaying)
		{
			objectSize = Mathf.Clamp01(objectSize + Time.deltaTime * ChangeSpeed * ChangeDirection);
			Object.transform.localScale = new Vector3(objectSize, objectSize, objectSize);
			if (ChangeDirection > 0)
			{
				if (objectSize >= 1f)
				{
					isPlaying = false;
					Finished = true;
				}
			}
			else if (ChangeDirection < 0)
			{
				if (objectSize <= 0)
				{
					isPlaying = false;
					Finished = true;
				}
			}
		}
	}

	public void Play(float changeSpeed, float changeDirection)
	{
		objectSize = Object.localScale.x;
		ChangeSpeed = changeSpeed;
		ChangeDirection = changeDirection;
		isPlaying = true;
		Finished = false;
	}

	public void Stop()
	{
		isPlaying = false;
	}

	public void Reset()
	{
		isPlaying = false;
		Finished = false;
		
	}
}
