using UnityEngine;
using Random = UnityEngine.Random;

public class CurveMotionStateMachineState : MonoBehaviour
{
	/// <summary>
	/// Gameobject holding the bee art and its collider.
	/// </summary>
	public Transform MoveGameObject;
	public Vector3 Direction;
	/// <summary>
	/// The strength of the pull of direction towards the target.
	/// </summary>
	public float SeekStrength;
	/// <summary>
	/// The speed of the movement(not direction).
	/// </summary>
	public float Speed;
	/// <summary>
	/// The target the bee will seek for.
	/// </summary>
	public Transform Target;
	
	private bool isPlaying;

	protected virtual void Update()
	{
		if (isPlaying && Target != null)
		{
			MovingToTarget();
		}
	}

	protected virtual void MovingToTarget()
	{
		var pos = MoveGameObject.position;
		var desired = Direction.normalized;

		var distance = (Target.position - pos);
		var seek = distance.normalized;

		desired += seek * SeekStrength * Time.deltaTime;

		Direction = desired.normalized;

		RotateBee();
		pos += Speed * Direction*Time.deltaTime;
		MoveGameObject.position = pos;
	}

	protected virtual void RotateBee()
	{
		float angle = Mathf.Atan2(this.Direction.y, this.Direction.x) + ((float)System.Math.PI/2);

		if (angle < 0)
			angle = ((float)System.Math.PI*2)+angle; 

		MoveGameObject.eulerAngles = new Vector3(0.0f, 0.0f, angle*Mathf.Rad2Deg);
	}

	public void Play(Transform target)
	{
		Target = target;
		isPlaying = true;
	}

	public void Stop()
	{
		Target = null;
		isPlaying = false;
	}
}
