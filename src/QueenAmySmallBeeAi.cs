/*
 * Steers the helper bee through a small state machine run from Update: Start turns firing off,
 * FindTarget flies toward a chosen enemy or back to the BeeAirport anchor, and WithFlying follows
 * the target's movement while both weapon systems auto-fire at it. Targets are taken from
 * EnemyBase children of the EnemyManager that lie in a box above the player, and every half second
 * the target is dropped if the bee has strayed outside a slightly larger box. Weapon grade and
 * speed level live here and are pushed to both weapon systems together, first after a short delay
 * from Start and then on each power or speed change.
 */
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.Utilities;
using UnityEngine;
using System.Collections;

public class QueenAmySmallBeeAi : MonoBehaviour
{
    public float SeekStrength;
    public float Speed;
    public float TargetChangeDelay;
    /// <summary>
    /// Distance to the target below which FindTarget switches to WithFlying; compared as a squared
    /// length.
    /// </summary>
    public float WithTargetFlyDistance;
    /// <summary>
    /// Half-width in x and height in y of the box above the player where enemies qualify as
    /// targets; the bee's own leash box is derived from it.
    /// </summary>
    public Vector3 TargetWithPlayerDistance;

    protected float lastTargetChange = 0f;
    protected GameObject target = null;
    /// <summary>
    /// Previous-frame positions that WithFlyingHelper uses to measure how far the target and the
    /// bee moved since then.
    /// </summary>
    protected Vector3 targetLastPosition;
    protected Vector3 beeLastPosition;
    public GameObject BeeAirport;
    public float BeeAirportDistance;
    public WeaponSystem RightWeaponSystem;
    public WeaponSystem LeftWeaponSystem;

    /// <summary>
    /// Current heading as a unit vector; starting straight up is what FindTargetHelper reads as
    /// ready to park at the airport.
    /// </summary>
    protected Vector3 direction = new Vector3(0, 1, 0);
    protected EnemyManager enemyManager;
    protected PlayerController player;
    protected float pastTime = 0f;
    /// <summary>
    /// Leash box for the bee relative to the player, derived in Start.
    /// </summary>
    protected float beeToPlayerMaxDicx;
    protected float beeToPlayerMaxDicy;
    enum SmallBeeState
    {
        Start,
        FindTarget,
        WithFlying
    }
    private SmallBeeState beeState;
    int currentGradeWeaponlevel;
    int currentSpeedLevel;
    protected virtual void Awake()
    {
        // Read in Awake so the first delayed equip from Start already has a speed level.
        currentSpeedLevel = CharacterState.Instance.WeaponSpeedLevel;
       
    }
    protected virtual void Start()
    {
        this.beeState = SmallBeeState.Start;
        this.currentGradeWeaponlevel = 0;
        this.enemyManager = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
        this.player = FindObjectOfType(typeof(PlayerController)) as PlayerController;
        // The first equip happens after the coroutine's 0.4 second wait, with grade 0 and the
        // speed level read in Awake.
        StartCoroutine(this.WaitWeaponSystemLoading());
        this.RightWeaponSystem.autoFire = false;
        this.LeftWeaponSystem.autoFire = false;
        // Example: TargetWithPlayerDistance (3, 5) gives a leash of 5 in x and 7 in y, and
        // PlayerDistanceHelper then allows an x gap of up to 7.
        this.beeToPlayerMaxDicx = this.TargetWithPlayerDistance.x + 2;
        this.beeToPlayerMaxDicy = this.TargetWithPlayerDistance.y + 2;
     
    }
    /// <summary>
    /// Back to the Start state with grade 0, and rereads the speed level, which also re-equips both
    /// weapons.
    /// </summary>
    public virtual void ResetSmallBee()
    {
        this.beeState = SmallBeeState.Start;
        this.currentGradeWeaponlevel = 0;
        this.ApplicationWeaponsSpeed();
    }
    protected IEnumerator WaitWeaponSystemLoading()
    {
        yield return new WaitForSeconds(0.4f);
        this.SetWeapons();
    }
    public void SmallBeePowerUp()
    {

        this.currentGradeWeaponlevel++;
        this.SetWeapons();
    }
    public void SmallBeePowerDown()
    {
        this.currentGradeWeaponlevel--;
        this.SetWeapons();
    }
    public void ApplicationWeaponsSpeed()
    {
        this.currentSpeedLevel = CharacterState.Instance.WeaponSpeedLevel;
        this.SetWeapons();
    }
    /// <summary>
    /// Left and right always get the same grade and speed, so the two guns stay matched.
    /// </summary>
    private void SetWeapons()
    {
        this.LeftWeaponSystem.EquipWeaponConfiguration(this.currentGradeWeaponlevel, this.currentSpeedLevel);
        this.RightWeaponSystem.EquipWeaponConfiguration(this.currentGradeWeaponlevel, this.currentSpeedLevel);
    }
    protected virtual void Update()
    {
        switch (this.beeState)
        {
            case SmallBeeState.Start:
                this.RightWeaponSystem.autoFire = false;
                this.LeftWeaponSystem.autoFire = false;
                this.beeState = SmallBeeState.FindTarget;
                break;
            case SmallBeeState.FindTarget:
                this.FindTargetHelper();
                break;
            case SmallBeeState.WithFlying:
                this.WithFlyingHelper();
                break;
        }
        // The leash check runs only when TimerHelper's counter has passed 0.5.
        if (this.TimerHelper(0.5f))
            this.PlayerDistanceHelper();

    }
    protected virtual void PlayerDistanceHelper()
    {
        Vector3 dic = this.transform.position - this.player.transform.position;
        float x = Mathf.Abs(dic.x);
        // Drops the target when the bee is below the player, above the leash height, or sideways
        // beyond leash x plus 2; WithFlying then falls back to FindTarget, which searches again
        // after TargetChangeDelay.
        if (dic.y < 0 || dic.y > this.beeToPlayerMaxDicy || x > beeToPlayerMaxDicx+2)
        {
            this.target = null;
        }
    }
    protected virtual void FindTargetHelper()
    {
        RightWeaponSystem.autoFire = false;
        LeftWeaponSystem.autoFire = false;
        // A deactivated target counts as lost, the same as a null one.
        if (target != null && target.activeSelf)
        {
            MovingToTarget(target.transform.position);
            // Squared lengths avoid a square root; with WithTargetFlyDistance 1.5 the switch
            // happens once the squared distance is under 2.25.
            if ((this.transform.position - target.transform.position).sqrMagnitude < (WithTargetFlyDistance * WithTargetFlyDistance))
            {

                // Snapshots both positions so the first WithFlying frame measures movement from
                // this moment.
                targetLastPosition = target.transform.position;
                beeLastPosition = this.transform.position;

                this.beeState = SmallBeeState.WithFlying;
            }
        }
        else
        {
            //Move to bee airport
            if (Mathf.Abs(direction.x) < 0.5f && direction.y > 0.5f)
            {
                //stay at bee airport
                if ((this.transform.position - BeeAirport.transform.position).magnitude < BeeAirportDistance)
                {
                    direction = Vector3.up;
                    this.transform.eulerAngles = Vector3.zero;
                }
                else
                {
                    MovingToTarget(BeeAirport.transform.position);
                }
            }
            else
            {
                MovingToTarget(BeeAirport.transform.position);
            }
            // While no target is held, searching is throttled to once per TargetChangeDelay
            // seconds.
            if ((Time.time - lastTargetChange) > TargetChangeDelay)
            {
                lastTargetChange = Time.time;
                FindTarget();
            }
        }
    }
    /// <summary>
    /// Adds the goal direction, scaled by SeekStrength and deltaTime, to the current heading and
    /// renormalises, so the bee curves toward the goal rather than turning at once, then moves
    /// Speed units per second along it. Example: heading up, goal to the right, SeekStrength 2 and
    /// deltaTime 0.1 give (0.2, 1), normalised to about (0.196, 0.981).
    /// </summary>
    protected void MovingToTarget(Vector3 targetPosition)
    {
        Vector3 position = this.transform.position;
        Vector3 desiredDir = direction.normalized;
        Vector3 targetDir = (targetPosition - position).normalized;

        desiredDir += targetDir * SeekStrength * Time.deltaTime;
        direction = desiredDir.normalized;

        RotateBee();

        position += Speed * direction * Time.deltaTime;
        this.transform.position = position;
    }
    protected virtual void RotateBee()
    {
        // Subtracting 90 degrees maps a straight-up heading to zero rotation, and negatives wrap
        // into 0 to 2π; heading (1, 0) gives -π/2, wrapped to 3π/2, which is 270 degrees.
        float rad = Mathf.Atan2(direction.y, direction.x) - Mathf.PI / 2;
        if (rad < 0)
        {
            rad = 2 * Mathf.PI + rad;
        }
        this.transform.eulerAngles = new Vector3(0, 0, rad * Mathf.Rad2Deg);
    }
    protected virtual void FindTarget()
    {
        // Takes the first qualifying enemy in child order, not the nearest; if none qualifies,
        // target is left as it was.
        EnemyBase[] aliveEnemies = enemyManager.GetComponentsInChildren<EnemyBase>();
        if (aliveEnemies != null)
        {
            foreach (EnemyBase enemy in aliveEnemies)
            {
                Vector3 dic = enemy.transform.position - player.transform.position;
                float x = Mathf.Abs(dic.x);
                // The enemy must be strictly above the player by less than the box height and
                // within the box half-width to either side.
                if (dic.y < TargetWithPlayerDistance.y && dic.y > 0 && x < TargetWithPlayerDistance.x)
                {
                    target = enemy.gameObject;
                    targetLastPosition = target.transform.position;
                    break;
                }

            }
        }
    }
    protected virtual void WithFlyingHelper()
    {
        //Flying with target
        if (target != null && target.activeSelf)
        {
            RightWeaponSystem.autoFire = true;
            LeftWeaponSystem.autoFire = true;
            RightWeaponSystem.target = target.transform;
            LeftWeaponSystem.target = target.transform;
            // beeSpeed is movement the bee got since last frame from outside this method, such as
            // from a moving parent; subtracting it and adding the target's movement makes the
            // bee's net motion match the target's, keeping their offset.
            Vector3 beeSpeed = this.transform.position - beeLastPosition;
            Vector3 TargetSpeed = target.transform.position - targetLastPosition;
            this.transform.localPosition += TargetSpeed - beeSpeed;
            targetLastPosition = target.transform.position;
            beeLastPosition = this.transform.position;
        }
        else
        {
            RightWeaponSystem.autoFire = false;
            LeftWeaponSystem.autoFire = false;
            this.beeState = SmallBeeState.FindTarget;
        }
    }
    /// <summary>
    /// Adds deltaTime on each call, and on the first call after reaching the limit resets and
    /// returns true; called from Update, it counts the frames' own time.
    /// </summary>
    protected virtual bool TimerHelper(float time)
    {
        if (this.pastTime >= time)
        {
            this.pastTime = 0;
            return true;
        }
        this.pastTime += Time.deltaTime;
        return false;
    }
}
