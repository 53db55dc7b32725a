/*
 * Runs one pooled boss tentacle through a fixed cycle: hidden shadow, surfacing, aiming, a burst
 * of shots, idle, then self-deactivation. BossSilverfishTentacleControl activates it and calls
 * Play. After that, FixedUpdate pins it to the play position and dispatches to one helper per
 * state. Each helper uses isStart to do its entry work once, and TimerHelper or ResetCounters
 * clear that flag so the next state gets its own entry step. Stop, disabling and destruction all
 * go through Reset, which puts the tentacle back in its shadow state with the collider and the
 * rotating shooter turned off.
 */
using UnityEngine;
using GarnoLin.Infinity.InGame.Enemy;
using Assets.Utilities.MessageBus;

 public class BossSilverfishTentacle : MonoBehaviour 
{
	//  shadowTime 潜伏时间  interval 射击间隔  bulletNumbe 发射子弹的数量
    private enum TentacleStates
    {
        Shadow,
        OutWater,
        ReadyFire,
        Fire,
        Idle
    }

    public int TentacleShadowAnimationClip;
    public int TentacleIdleAnimationClip;
    public int TentacleOutAnimationClip;

    public float ShadowTime;
    public float IntervalFiring;
    public float BulletsNumber;
	public float LifeTime;

    [SerializeField]
	private NPCSoundHelper nPCSoundHelper;

    private tk2dSpriteAnimator animator;
    private Collider2D collider2d;
    private RandomRotationShootBaseState randomRotationShootState;
    private WeaponSystem weaponSystem;

    private BossSilverfishTentacleControl bossSilverfishTentacleControl;
    private TentacleStates tentacleState;

    //  控制触手是否开始动作
    private bool active;       
    //  触手过去的一段时间
    private float pastTime;   
    //  触手是否开始动作
    private bool isStart;
    //  触手已经射出的子弹数量
    private float hasShootBulletNumbe;
    private Vector3 playPosition;

	void Awake()
	{
		active = false;

		animator = GetComponentInChildren<tk2dSpriteAnimator>();
        collider2d = GetComponent<Collider2D>();
        // Takes the first control found in the scene; SystemEventProcessor uses it to hide the
        // whole pool.
        bossSilverfishTentacleControl = FindObjectOfType<BossSilverfishTentacleControl>();
        weaponSystem = GetComponentInChildren<WeaponSystem>();
        randomRotationShootState = GetComponent<RandomRotationShootBaseState>();
	}

	void Start()
	{
		MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, SystemEventProcessor);

		hasShootBulletNumbe = 0f;
		tentacleState = TentacleStates.Shadow;
	}

	/// <summary>
	/// Every tentacle that has run Start registers this receiver, so one continuing ContinueMessage
	/// makes HideAll run once per such tentacle.
	/// </summary>
	void SystemEventProcessor(Message message)
	{
		if (message is ContinueMessage)
		{
			if ((message as ContinueMessage).WillContinue) 
			{
				bossSilverfishTentacleControl.HideAll ();
			} 
		}
	}

	void FixedUpdate()
	{
		if (active)
		{
			// Resetting to the position captured in Play keeps the tentacle in place for its whole
			// cycle.
			transform.position = playPosition;

			switch (tentacleState)
			{
			case TentacleStates.Shadow:
				ShadowHelper ();
				break;
			case TentacleStates.OutWater:
				OutWaterHelper ();
				break;
			case TentacleStates.ReadyFire:
				ReadyFireHelper ();
				break;
			case TentacleStates.Fire:
				FireHelper ();
				break;
			case TentacleStates.Idle:
				if (TimerHelper (LifeTime)) 
				{
					Stop ();
				}
				break;
			}
		}
	}

	//公共
	public void Play()
	{
		// The collider stays off until the surfacing clip has finished in OutWaterHelper.
		playPosition = transform.position;

		ResetCounters ();
		active = true;

		collider2d.enabled = false;
		hasShootBulletNumbe = 0f;
		tentacleState = TentacleStates.Shadow;
	}

    //从水里出来
	void OutWaterHelper()
	{
		if (!isStart) 
		{
			isStart = true;

			animator.Play (animator.GetClipById (TentacleOutAnimationClip));

			nPCSoundHelper.PlayEffects (0);
		}

		// Checked on every step, including the entry step, so the state advances as soon as the
		// surfacing clip stops playing.
		if (!animator.IsPlaying (animator.GetClipById (TentacleOutAnimationClip))) 
		{
			collider2d.enabled = true;

			ResetCounters ();
			tentacleState = TentacleStates.ReadyFire;
		}
	}

    //睡眠状态
	void ShadowHelper()
	{
		if (!isStart) 
		{
			isStart = true;
			collider2d.enabled = false;

			animator.Play (animator.GetClipById (TentacleShadowAnimationClip));
		}

		if (TimerHelper (ShadowTime)) 
		{
            //睡醒了
			tentacleState = TentacleStates.OutWater;
		}
	}

    //准备发射
	void ReadyFireHelper()
	{
		if (!isStart) 
		{
			randomRotationShootState.AutomaticallyPlay = true;

			isStart = true;

			animator.Play (animator.GetClipById (TentacleIdleAnimationClip));
		}

		if (TimerHelper (IntervalFiring)) 
		{
			ResetCounters ();
			tentacleState = TentacleStates.Fire;
		}
	}

    //发射
	void FireHelper()
	{
		// Makes one ShootWithCoolDown call per physics step, and the count rises per call.
		// BulletsNumber 3 therefore means three calls over three steps before Idle.
		if (hasShootBulletNumbe < BulletsNumber)
		{
			weaponSystem.ShootWithCoolDown ();
			hasShootBulletNumbe++;
		}
		else 
		{
			randomRotationShootState.AutomaticallyPlay = false;

			tentacleState = TentacleStates.Idle;
		}
	}
		
    //计数器
	protected virtual bool TimerHelper(float time)
	{
		// Adds fixedDeltaTime on each call and, once the total reaches time, resets and returns
		// true. Example: with time 1 and a 0.02 s step, pastTime is about 1 after 50 calls, so
		// roughly the 51st call returns true.
		if (pastTime >= time)
		{ 
			ResetCounters ();
			return true;
		}

		pastTime += Time.fixedDeltaTime;

		return false;
	}

    //重置计数器
	protected virtual void ResetCounters()
	{
		isStart = false;
		pastTime = 0f;
	}
    
	protected virtual void OnDestroy()
	{
		Reset ();
		MessageBus.Instance.RemoveReceiver (Message.MessageType.SystemEvent, SystemEventProcessor);
	}

	protected virtual void OnDisable()
	{
		Reset ();
	}

	/// <summary>
	/// Stop reaches this twice: once directly, and once through OnDisable when SetActive(false)
	/// fires. Every assignment here gives the same result the second time.
	/// </summary>
	protected virtual void Reset()
	{
		animator.Play (animator.GetClipById (TentacleShadowAnimationClip));

		tentacleState = TentacleStates.Shadow;
		hasShootBulletNumbe = 0f;
		active = false;
		collider2d.enabled = false;

		animator.Stop ();

		ResetCounters ();

        randomRotationShootState.AutomaticallyPlay = false;
	}

    /// <summary>
    /// 停止活动
    /// </summary>
    public void Stop()
    {
        Reset();

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Leaving the ActiveZone or player trigger, touching an explosion, or bumping into the player
    /// each ends the tentacle's cycle.
    /// </summary>
    protected virtual void OnTriggerExit2D(Collider2D other)  
	{        
        if (other.gameObject.layer == LayerMask.NameToLayer("ActiveZone") || other.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			Stop ();
		}
    }

	protected virtual void OnTriggerEnter2D(Collider2D other)
	{     
        if(other.gameObject.layer == LayerMask.NameToLayer("Explosion"))
        {            
			Stop (); 
        }
    }

	protected virtual void OnCollisionEnter2D(Collision2D other)  
	{ 
		if (other.gameObject.layer == LayerMask.NameToLayer("Player")) 
		{
			Stop ();
		}
    }
}
