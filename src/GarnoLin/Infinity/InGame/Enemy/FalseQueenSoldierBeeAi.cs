/*
 * Runs one soldier bee of the False Queen's formation as a state machine stepped in FixedUpdate:
 * WaitShooting counts FireDelay, ReadyAttack plays the transition clip and turns on autofire,
 * Attack fires for oneFireTime, and TransitionBack plays the return clip before waiting again.
 * Only first-row bees start with weapons enabled; others enable collider and weapon when a
 * FalseQueenSoldierBeeActiveMessage carries their id. On death or Return a bee publishes that
 * message for its id plus ColumnNumber, or a LastRowSoldierBeeDeathMessage if it is in the last
 * row. Initiate must follow Awake, which caches the weapon, collider and animator.
 */
using Assets.Scripts.Game;
using Assets.Utilities.MessageBus;
using UnityEngine;
using Message = Assets.Utilities.MessageBus.Message;

namespace GarnoLin.Infinity.InGame.Enemy
{
    using System.Collections;

    public class FalseQueenSoldierBeeAi : FlyingEntityBase
    {
        /// <summary>
        /// Added to SoldierBeeID on death to name the bee to activate; bee 2 activates bee 8.
        /// </summary>
        protected const int ColumnNumber = 6;

        private enum SoldierBeeState
        {
            WaitShooting, ReadyAttack, Attack, TransitionBack, Death
        }

        public int FlyAnimationclip;
        public int TransitionAnimationclip;
        public int ShootAnimationclip;
        public int TransitionBackAnimationclip;
        public int SoldierBeeID;

        /// <summary>
        /// Chooses which message DeathHelper publishes.
        /// </summary>
        public bool LastRow;
        /// <summary>
        /// Only first-row bees have their weapon enabled by InitializeValues.
        /// </summary>
        public bool FirstRow;
        public float MovementSpeed;
        public float FireDelay;
        /// <summary>
        /// Used as the weapon's fire rate and, times BulletCount, as the volley length.
        /// </summary>
        public float OneShootDelay;
        public float BulletCount;
        public float Smallhealth;

        /// <summary>
        /// BulletCount × OneShootDelay, set in InitializeValues; e.g. 3 × 0.5 = 1.5 seconds of
        /// autofire.
        /// </summary>
        protected float oneFireTime;
        protected float pastTime;

        protected bool isStart;
        public WeaponSystem BeeWeaponSystem;
        public CircleCollider2D CircleCollider2D;
        private bool enemyActive;
        private bool readyAttack;
        private SoldierBeeState soldierBeeState;

        public bool EnemySetActive
        {
            get { return this.enemyActive; }
            set { this.enemyActive = value; }
        }

        /// <summary>
        /// Empty override; the base per-frame behaviour does not run and all logic is in
        /// FixedUpdate.
        /// </summary>
        public override void Update()
        {
        }

        public virtual void FixedUpdate()
        {
            if (IsAlive && EnemySetActive)
            {
                switch (this.soldierBeeState)
                {
                    case SoldierBeeState.WaitShooting:
                        // Waits FireDelay seconds, counted in fixed steps, between volleys.
                        if (TimerHelper(FireDelay))
                        {
                            this.soldierBeeState = SoldierBeeState.ReadyAttack;
                        }
                        break;
                    case SoldierBeeState.ReadyAttack:
                        this.ReadyAttackHelper();
                        break;
                    case SoldierBeeState.Attack:
                        Attack();
                        break;
                    case SoldierBeeState.TransitionBack:
                        TransitionBackHelper();
                        break;
                    case SoldierBeeState.Death:
                        break;
                }
            }
        }

        private void ReadyAttackHelper()
        {
            // isStart makes the clip start only once; ResetCounters clears it for the next state.
            if (!isStart)
            {
                isStart = true;
                anim.Play(anim.GetClipById(this.TransitionAnimationclip));
            }
            if (!anim.IsPlaying(anim.GetClipById(this.TransitionAnimationclip)))
            {
                ResetCounters();
                readyAttack = true;
                anim.Play(anim.GetClipById(this.ShootAnimationclip));

                // Bees whose weapon is still disabled go through the attack animation without
                // firing.
                if (this.BeeWeaponSystem.enabled)
                {
                    this.BeeWeaponSystem.autoFire = true;
                }
                this.soldierBeeState = SoldierBeeState.Attack;
            }
        }



        public override void Attack()
        {
            // Autofire stays on until oneFireTime has been counted in fixed steps.
            if (TimerHelper(oneFireTime))
            {
                this.BeeWeaponSystem.autoFire = false;
                ResetCounters();
                this.soldierBeeState = SoldierBeeState.TransitionBack;
            }
        }

        private void TransitionBackHelper()
        {
            if (!isStart)
            {
                isStart = true;
                anim.Play(anim.GetClipById(this.TransitionBackAnimationclip));
            }
            if (!anim.IsPlaying(anim.GetClipById(this.TransitionBackAnimationclip)))
            {
                // Back to the fly clip and a fresh wait for the next volley.
                anim.Play(anim.GetClipById(FlyAnimationclip));
                ResetCounters();
                this.soldierBeeState = SoldierBeeState.WaitShooting;
            }
        }

        /// <summary>
        /// WaitDeath is started after DeathHelper's StopAllCoroutines, so it survives and
        /// deactivates the bee after 0.3 seconds, which also ends the splat wait.
        /// </summary>
        public override IEnumerator DoDeath()
        {
            this.DeathHelper();
            this.EnemySoundHelper.RandomPlayDeath();
            StartCoroutine(WaitDeath());
            anim.Play("splat");
            while (anim.IsPlaying("splat"))
            {
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Also called from Return, so returning a bee activates the next one or reports the last
        /// row just as a death does.
        /// </summary>
        public void DeathHelper()
        {
            this.StopAllCoroutines();
            this.IsAlive = false;
            this.EnemySetActive = false;
            this.BeeWeaponSystem.autoFire = false;
            this.BeeWeaponSystem.enabled = false;
            readyAttack = false;
            this.CircleCollider2D.enabled = false;
            anim.Stop();
            this.IsAlive = false;
            if (!this.LastRow)
            {
                MessageBus.Instance.PublishMessage(new FalseQueenSoldierBeeActiveMessage(this.SoldierBeeID + ColumnNumber));
            }
            else
            {
                MessageBus.Instance.PublishMessage(new LastRowSoldierBeeDeathMessage());
            }
        }

        IEnumerator WaitDeath()
        {
            yield return new WaitForSeconds(0.3f);
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Health at or below zero starts the death coroutine; otherwise the hit sound and flash
        /// play.
        /// </summary>
        protected override void TakeDamage(float dmg)
        {
            this.CurrHealth -= dmg;
            if (this.CurrHealth <= 0)
            {
                StartCoroutine(this.DoDeath());
            }
            else
            {
                this.EnemySoundHelper.PlayHitAudio();
                this.Flasher.OnHit();
            }
        }

        public override void Return()
        {
            this.DeathHelper();
            this.gameObject.SetActive(false);
        }
        protected override void OnTriggerExit2D(Collider2D other)
        {
            
        }

        protected override void OnTriggerEnter2D(Collider2D other)
        {
            
            // Only player-owned bullets damage the bee; explosions on either explosion layer
            // damage it regardless of owner.
            if (other.gameObject.layer == this.projectileLayer)
            {
                var bullet = other.GetComponent<Bullet>();

                if (bullet.bulletOwner == Bullet.BulletOwner.Player)
                {
                    this.TakeDamage(bullet.GetDamage());
                    bullet.OnHit();
                }
            }
            else if (other.gameObject.layer == this.explosionLayer || other.gameObject.layer == this.bulletExplosion)
            {
                var explosion = other.GetComponent<Explosion>();
                this.TakeDamage(explosion.Damage);
            }
        }

        /// <summary>
        /// Same fixed-step timer as the boss: true on the call after pastTime reaches the time,
        /// then counters reset.
        /// </summary>
        protected virtual bool TimerHelper(float time)
        {
            if (pastTime >= time)
            {
                this.ResetCounters();
                return true;
            }

            // Add the time between frames to our counter:
            pastTime += Time.fixedDeltaTime;
            return false;
        }

        protected virtual void ResetCounters()
        {
            this.isStart = false;
            pastTime = 0;
        }

        public new void Awake()
        {
            base.Awake();
            this.BeeWeaponSystem = GetComponentInChildren<WeaponSystem>();
            this.CircleCollider2D = GetComponent<CircleCollider2D>();
            this.anim = GetComponentInChildren<tk2dSpriteAnimator>();
        }

        public override void Start()
        {
            base.Start();
            MessageBus.Instance.AddReceiver(Message.MessageType.NpcEvent, this.NpcEventProcessor);
        }

        public void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.NpcEvent, this.NpcEventProcessor);
        }

        /// <summary>
        /// Clearing enemyActive makes a disabled bee ignore activation messages.
        /// </summary>
        public void OnDisable()
        {
            this.anim.Stop();
            this.BeeWeaponSystem.autoFire = false;
            this.CircleCollider2D.enabled = false;
            this.enemyActive = false;
        }

        private void NpcEventProcessor(Message message)
        {
            if (EnemySetActive)
            {
                if (message is FalseQueenSoldierBeeActiveMessage)
                {
                    var soldierBeeActiveMessage = message as FalseQueenSoldierBeeActiveMessage;
                    // Only the bee whose id matches is switched on, and only if it is already
                    // active.
                    if (soldierBeeActiveMessage.SoldierBeeID == this.SoldierBeeID)
                    {
                        this.CircleCollider2D.enabled = true;
                        this.BeeWeaponSystem.enabled = true;
                    }
                }
            }
        }

        public override void Initiate()
        {
            base.Initiate();
            this.InitializeValues();
        }

        /// <summary>
        /// Starts each life in WaitShooting with collider off and autofire off; only the weapon's
        /// enabled state depends on FirstRow.
        /// </summary>
        protected virtual void InitializeValues()
        {
            this.pastTime = 0;
            this.soldierBeeState = SoldierBeeState.WaitShooting;
            this.isStart = false;
            this.enemyActive = false;
            this.readyAttack = false;
            this.CircleCollider2D.enabled = false;
            this.BeeWeaponSystem.autoFire = false;
            if (!this.FirstRow)
            {
                this.BeeWeaponSystem.enabled = false;
            }
            else
            {
                this.BeeWeaponSystem.enabled = true;
            }
            this.oneFireTime = this.BulletCount * this.OneShootDelay;
            // The weapon's fire rate is set to the per-shot delay.
            this.BeeWeaponSystem.currentFireRate = this.OneShootDelay;

            anim.Play(anim.GetClipById(FlyAnimationclip));
        }
    }
}
