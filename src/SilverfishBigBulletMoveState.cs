/*
 * Moves MovingObject each physics step along x and y separately until each axis reaches its
 * distance. It finishes when the y distance is covered, whatever x has done.
 */
using UnityEngine;
using GarnoLin.Infinity.InGame.Player;

public class SilverfishBigBulletMoveState : EnemyMoveBaseState 
{
    protected override void FixedUpdate()
    {
		if (isPlaying)
		{
			//下落时偏移
			if (xHasMovedDic < XMobileDic)
			{
				xHasMovedDic += XMovementSpeed * Time.fixedDeltaTime;
                MovingObject.transform.localPosition += new Vector3(MovingDirection.x * XMovementSpeed * Time.fixedDeltaTime, 0, 0);
			}

			// Example: YMobileDic 5 at YMovementSpeed 10 with a 0.02 s step covers 0.2 per step,
			// so it takes about 25 steps, and the last may overshoot slightly.
			if (yHaxMovedDic < YMobileDic)
			{
				yHaxMovedDic += YMovementSpeed * Time.fixedDeltaTime;
                MovingObject.transform.localPosition += new Vector3(0, MovingDirection.y * YMovementSpeed * Time.fixedDeltaTime, 0);
			}

			//控制停止
			if (yHaxMovedDic >= YMobileDic)
			{
				isPlaying = false;

                yHaxMovedDic = 0;
                xHasMovedDic = 0;
				finished = true;
			}
    }
    }

    /// <summary>
    /// Unlike reaching the end, Stop clears finished, so callers see the state as neither playing
    /// nor finished.
    /// </summary>
    public override void Stop()
    { 
        isPlaying = false;
        finished = false;

        yHaxMovedDic = 0;
        xHasMovedDic = 0;
    }
}
