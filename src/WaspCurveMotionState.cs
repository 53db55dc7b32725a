/*
 * On each call it adds the normalized vector to Target, scaled by SeekStrength and frame time, to
 * Direction, renormalizes the result and rotates.
 */
using UnityEngine;

public class WaspCurveMotionState : CurveMotionStateMachineState {
    protected override void MovingToTarget() {
		Vector3 workingPosition = MoveGameObject.position;
		Vector3 workingDirection = Direction.normalized;

		Vector3 toTarget = (Target.position - workingPosition).normalized;

		workingDirection += toTarget * SeekStrength * Time.deltaTime;

		Direction = workingDirection.normalized;
		RotateBee();
	}
}
