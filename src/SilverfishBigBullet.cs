/*
 * Moves one pooled big bullet down to a set vertical distance, then starts a rotating weapon sweep
 * and hides the bullet once both are done. Play starts the move and tilts the bullet, and
 * FixedUpdate watches the move and rotation states. Stop, disabling, leaving the active zone,
 * explosions or the player all end it early. On a continuing ContinueMessage it asks
 * SilverfishBigBulletControl to hide the whole pool.
 */
using UnityEngine;
using GarnoLin.Infinity.InGame.Player;
using Assets.Utilities.MessageBus;

public class SilverfishBigBullet : MonoBehaviour 
{
    [SerializeField]
    private SilverfishBigBulletMoveState bigBulletMoveState;
    [SerializeField]
    private WeaponRotationBaseState weaponRotationBaseState;
    [SerializeField]
    private WeaponSystem weaponSystem;
    [SerializeField]
	private float HelpAngle = 10f;

    private SilverfishBigBulletControl silverfishBigBulletControl;

    //  大子弹飞到垂直距离多少开始放小子弹
	public float VerticalMoveDistance;
    //  大子弹飞行速度
    public float MovementSpeed;
    //  该大子弹发射的小子弹数量
    public float SmallBulletNumber;

    //  大子弹是否开始放小子弹
    private bool activate;

    public float SmallBulletAngle;
    public float AllAngles;

	protected virtual void OnEnable()
	{
		activate = false;
	}

	void Awake()
	{
		silverfishBigBulletControl = FindObjectOfType<SilverfishBigBulletControl> ();
		MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, SystemEventProcessor);
	}

	protected virtual void Start()
	{
		// The total sweep is the per-bullet angle times the count the control assigned before the
		// first enable. Example: 15 degrees times 6 gives 90 degrees.
		AllAngles = SmallBulletAngle * SmallBulletNumber;

	}

	protected virtual void FixedUpdate()
	{
		// activate lets the sweep start only once per flight, and the bullet hides only when the
		// move and the rotation both report Finished.
		if (activate && bigBulletMoveState.Finished)
		{
			activate = false;

			weaponRotationBaseState.Play (AllAngles, 1000f,SmallBulletAngle);
		}

		if (bigBulletMoveState.Finished && weaponRotationBaseState.Finished)
		{
			bigBulletMoveState.Stop ();

			gameObject.SetActive (false);
		}
	}

	protected virtual void OnDisable()
	{
		activate = false;

		bigBulletMoveState.Stop ();
		weaponRotationBaseState.Stop ();
	}

	protected virtual void OnDestroy()
	{
		MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, SystemEventProcessor);

		Stop ();
	}

	void SystemEventProcessor(Message message)
	{
		if (message is ContinueMessage)
		{
			if ((message as ContinueMessage).WillContinue) 
			{
				silverfishBigBulletControl.HideAllBigBullets ();
			} 
		}
	}

    public void Play(Vector3 movementDirection)
    {
        activate = true;

        // Vector3 is a struct, so the move state receives the direction before z is cleared below.
        // The x distance passed is 1000, while the flight ends on the vertical distance.
        bigBulletMoveState.Play(1000f, VerticalMoveDistance, MovementSpeed, MovementSpeed, movementDirection);

        movementDirection.z = 0;
        float angle = Vector3.Angle(Vector3.down, movementDirection);

        // The angle from straight down (0 to 180) is scaled by the player's x offset and clamped
        // to ±90. Example: 20 degrees with the player 3 units right gives 60; at 6 units it gives
        // 120, which is clamped to 90.
        angle = (PlayerController.Instance.transform.position - transform.position).x * angle;	//左右偏移

		if (angle < -90f)
		{
			angle = -90f;
		}
		else if (angle > 90f)
		{
			angle = 90f;
		}

        transform.rotation = Quaternion.Euler (0, 0, angle);
    }


    /// <summary>
	/// 停止活动
    /// </summary>
	public void Stop()
    {
        activate = false;

		bigBulletMoveState.Stop ();
		weaponRotationBaseState.Stop ();

		gameObject.SetActive(false);
    }

    /// <summary>
    /// 离开Active Zone层停止活动
    /// </summary>
    protected virtual void OnTriggerExit2D(Collider2D other)
    {
		if (other.gameObject.layer == LayerMask.NameToLayer("ActiveZone") || other.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			Stop ();
		}
    }

    /// <summary>
    /// 被爆炸接触停止活动
    /// </summary>
	protected virtual void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.layer == LayerMask.NameToLayer("Explosion"))
		{   
			Stop (); 
		}
	}

    /// <summary>
    /// 被玩家触碰停止活动
    /// </summary>
	protected virtual void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Player")) 
		{
			Stop ();
		}
    }
}
