/*
 * Base for flyers that hold at the start of a NURBS curve, fly along it into formation and then
 * hand their movement to a subclass. Update dispatches on state: while Waiting the flyer sits at
 * the first control point, while FlyingToFormation it follows the spline by the elapsed fraction
 * of duration, and after arriving it runs the subclass's attack-ready or attacking movement.
 * InitializeFlightPath must be called before FlyToFormation, since the spline and duration come
 * from it.
 */
using GarnoLin.Infinity.InGame.Path;
using Assets.Utilities;
using System.Collections.Generic;
using UnityEngine;

namespace GarnoLin.Infinity.InGame.Enemy
{
	public abstract class SplinedFlyingEntityBase : FlyingEntityBase
	{
		protected enum State
		{
			Waiting,
			FlyingToFormation,
			AttackReady,
			Attacking
		}

		protected State state;
		protected float duration;
		protected NURBS spline;
		protected List<Vector3> ctrlpts = new List<Vector3>();

		protected float startTime;

		public override void Update()
		{
			switch (state)
			{
                case State.Waiting:
                    UpdateWaitPosition();
                    break;
                case State.FlyingToFormation:
                    UpdateSplinePosition();
                    break;
                case State.Attacking:
                    UpdateAttackPosition();
                    break;
                // Only AttackReady reaches this branch, and it is also the only state that runs
                // the base class Update.
                default:
                    UpdateWaitingForAttackPosition();
                    base.Update();
                    break;
			}
		}

        protected virtual void UpdateWaitPosition()
        {
            if (ctrlpts.Count > 0) 
				{
					transform.localPosition = ctrlpts[0];
				}
		}

		protected virtual void UpdateSplinePosition()
		{
			// For example, with a duration of 2, 1 s after FlyToFormation the flyer is at t = 0.5.
			// Once t passes 1, the state changes without a last placement at the end point.
			float t = (Time.time - startTime) / duration;
			if (t > 1)
			{
				state = State.AttackReady;
			}
			else
			{
				transform.localPosition = spline.GetPointOnCurve(t);
			}
		}

		protected abstract void UpdateAttackPosition();

		protected abstract void UpdateWaitingForAttackPosition();

		public virtual void InitializeFlightPath(Vector3 start, Vector3 end, List<Vector3> points, float duration)
		{
			// The points are copied into a new list, so adding the start and end here leaves the
			// caller's list, which all flyers share, unchanged; the curve is built with degree 3.
			ctrlpts = new List<Vector3>(points);
			ctrlpts.Insert(0, start);
			ctrlpts.Add(end);

			this.duration = duration;
			spline = new NURBS();
			spline.Initialize(ctrlpts, 3);
		}

		public virtual void FlyToFormation()
		{
			startTime = Time.time;
			state = State.FlyingToFormation;
		}

	}
}
