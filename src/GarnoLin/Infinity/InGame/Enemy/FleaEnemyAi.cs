/*
 * Runs a flea as a small state machine in FixedUpdate. After WaitPlayerTime it hops with
 * FleaMoveState, pauses and laughs, then hops again with its horizontal direction mirrored, so it
 * keeps bouncing back and forth. An obstacle forces the pause and reversal, and a pit or water
 * shrinks it to death. Touching the player strips the shield or one weapon level and drops the
 * flea, or kills the player if neither is left. Every ending goes through DeathHelper and then
 * Owner.Dispose; Initiate resets state and scales timing and speed with the level cycle.
 */
using System.Collections;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;
using Assets.Scripts.Game;
using UnityEngine;


namespace GarnoLin.Infinity.InGame.Enemy
{
    public class FleaEnemyAi : AntEntity {

        /// <summary>
        /// States advance with ++ and --, so this declaration order is part of the logic:
        /// WaitingPlayer to Jump, Jump to WaitingTurnAround, and back to Jump.
        /// </summary>
        private enum FleaStates{
            WaitingPlayer, Jump, WaitingTurnAround, Laugh
        }


        public GameObject ScorePopUp;
        private FleaMoveState fleaMoveState;
        private GameManager game;
        private const int JumpSound = 0;
        private const int PowerDownSound = 1;
        /// <summary>
        /// Frame of the jump clip on which the jump sound is played.
        /// </summary>
        private const int FleaJumpFrame = 2;
        public int JumpAnimationClip;
        public int LaughAnimationClip;
        /// <summary>
        /// Current scale used by ShrinkAnt; Initiate sets it to 1, and after that it only decreases.
        /// </summary>
        private float antSize = 1;

        /// <summary>
        /// Jump direction; its x sign is flipped on every turn-around.
        /// </summary>
        public Vector3 InitialDirectionMovement;
        public float XMobileDistance, YMobileDistance , XMobileSpeed, YMobileSpeed;
        protected float currXMobileSpeed, currYMobileSpeed;
        public float MobileSpeedIncrementor, MobileSpeedMax;
        public float TurnAroundTimeDecrementor, TurnAroundTimeMin;
        protected float currTurnAroundTime;
        public float TurnAroundTime;
        public float WaitPlayerTime;
        public float DropSpeed;

        public float YFreeValue;

        /// <summary>
        /// Timer for the waiting states, reset whenever one of them ends.
        /// </summary>
        private float pastTime = 0;
        /// <summary>
        /// Marks that the current state's one-time setup has run.
        /// </summary>
        private bool isStart = false;
        private FleaStates fleaState;

        public bool FleaSetActive { get {return fleaSetActive;} set{ fleaSetActive = value; } }

        /// <summary>
        /// False after Initiate until set through FleaSetActive, which holds the flea still.
        /// </summary>
        private bool fleaSetActive;

        private void FixedUpdate()
        {
            // Nothing moves or plays until the flea is alive and switched on.
            if (IsAlive && FleaSetActive)
            {
                switch (fleaState)
                {
                    case FleaStates.WaitingPlayer:
                        if (pastTime >= WaitPlayerTime)
                        {
                            fleaState++;
                            isStart = false;
                            pastTime = 0;
                        }
                        else
                        {
                            if (!isStart)
                            {
                                animator.Play(AnimationLibrary.GetClipById(JumpAnimationClip));
                                
                                isStart = true;
                            }
                            pastTime += Time.fixedDeltaTime;

                        }
                        break;

                    case FleaStates.Jump:
                        if (!isStart)
                        {
                            isStart = true;
                            animator.Play(AnimationLibrary.GetClipById(JumpAnimationClip));
                            // Starts the hop once; FleaMoveState then moves the flea each physics
                            // step until both distances are covered.
                            fleaMoveState.Play(XMobileDistance, YMobileDistance , currXMobileSpeed , currYMobileSpeed, InitialDirectionMovement);
                        }           
                        // Finished turns true when the hop completes, and also after any Stop.
                        if (fleaMoveState.Finished)
                        {
                            fleaState++;
                            isStart = false;
                        }
                        break;

                    case FleaStates.WaitingTurnAround:
                        // Example: with currTurnAroundTime 1 and fixedDeltaTime 0.02, the flea
                        // laughs for about 50 steps before it mirrors its direction and returns to
                        // Jump.
                        if (pastTime >= currTurnAroundTime)
                        {
                            fleaState--;
                            InitialDirectionMovement = new Vector3(-InitialDirectionMovement.x, InitialDirectionMovement.y, InitialDirectionMovement.z);
                            isStart = false;
                            pastTime = 0;
                        }
                        else
                        {
                            if (!isStart)
                            {
                                // The hop is halted here, which also covers turn-arounds forced by
                                // an obstacle mid-hop.
                                fleaMoveState.Stop();
                                
                                animator.Play(AnimationLibrary.GetClipById(LaughAnimationClip));
                                isStart = true;
                            }
                            pastTime += Time.fixedDeltaTime;
                        }
                        break;
                    case FleaStates.Laugh:
                        // Idle state where every player contact or pit outcome parks the flea.
                        break;
                }
                // The jump sound is tied to one frame of the jump clip, not to the moment a hop
                // starts.
                if(animator.IsPlaying(animator.GetClipById(JumpAnimationClip)) && animator.CurrentFrame == FleaJumpFrame)
                {
                    EnemySoundHelper.PlayEffects(JumpSound);
                }
                
            }
        }

        protected override void OnTriggerEnter2D(Collider2D other)
        {
            base.OnTriggerEnter2D(other);

            if (IsAlive && fleaSetActive)
            {
                // Player contact always ends the flea's movement; the shield is checked first,
                // then the weapon level, and only with neither left is the player killed.
                if(other.gameObject.layer == playerLayer)
                {
                    fleaState = FleaStates.Laugh;
                    fleaMoveState.Stop();

                    if (PlayerController.Instance.IsShieldOn)
                    {
                        PlayerController.Instance.DeactivateShield();
                        StartCoroutine(FleaDrop());
                    }
                    else if (PlayerController.Instance.CurrentUpgradeLevel > 0)
                    {
                        EnemySoundHelper.PlayEffects(PowerDownSound);
                        StartCoroutine(FleaDrop());
                        StartCoroutine(WhenDowngradeWeapon());
                    }
                    else
                    {
                        animator.Play(AnimationLibrary.GetClipById(LaughAnimationClip));
                        game.PlayerDeath(GarnoLin.Infinity.InGame.Player.CauseOfDeath.EnemyCollision);
                    }
                }

                else if(other.gameObject.layer == pitfallLayer || other.gameObject.layer == waterLayer)
                {
                    // Falling into a pit or water marks the cause as Pitfall so DoDeath skips the
                    // splat wait, then the flea shrinks away.
                    animator.Stop();

                    fleaState = FleaStates.Laugh;
                    fleaMoveState.Stop();
                    CauseOfDeath = NpcCauseOfDeath.Pitfall;
                    StartCoroutine(ShrinkAnt());
                    
                }
                else if(other.gameObject.layer == obstacleLayer)
                {
                    // An obstacle starts the turn-around; clearing isStart makes the next step
                    // stop the hop and play the laugh.
                    fleaState = FleaStates.WaitingTurnAround;
                    isStart = false;
                }
            }
        }

        /// <summary>
        /// Empty override, so the inherited collision handling never runs for a flea; it reacts
        /// only through triggers.
        /// </summary>
        protected override void OnCollisionEnter2D(Collision2D other)
        {
        }

        private IEnumerator FleaDrop()
        {
            float laughTime = 0;
            animator.Play(AnimationLibrary.GetClipById(LaughAnimationClip));
            // Waits about half a second of frame time with the laugh clip, then drops the flea
            // straight down at DropSpeed with no horizontal movement.
            while (laughTime < 0.5)
            {
                laughTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            animator.Play(AnimationLibrary.GetClipById(JumpAnimationClip));
            fleaMoveState.Play(0, 500, 0, DropSpeed , Vector3.down);
        }

        private IEnumerator WhenDowngradeWeapon()
        {
            // The popup appears at the player's position before the weapon level is lowered.
            PopupController.Instance.CreatePowerDownMessage(PlayerController.Instance.transform.position);
            fleaState = FleaStates.Laugh;
            PlayerController.Instance.DowngradeWeapon();
            yield return null;
        }

        public override IEnumerator DoDeath()
        {
            // DeathHelper clears IsAlive at once, so a second call does nothing and Owner.Dispose
            // runs at most once from here.
            if (IsAlive)
            {
                DeathHelper();
                EnemySoundHelper.RandomPlayDeath();

                switch (CauseOfDeath)
                {
                    case NpcCauseOfDeath.Projectile:
                        // A projectile kill waits for the splat animation before the flea is
                        // disposed; other causes dispose at once.
                        yield return StartCoroutine(Helpers.WaitOnAnimation(animator, "splat"));
                        break;

                    case NpcCauseOfDeath.Pitfall:
                        break;
                    default:
                        break;
                }

                Owner.Dispose(gameObject);
            }
        }

        private void DeathHelper()
        {
            IsAlive = false;
            FleaSetActive = false;
            // Collider off so the dying flea triggers nothing more; StopAllCoroutines also ends
            // any pending drop or shrink.
            antCollider.enabled = false;
            
            StopAllCoroutines();
            animator.Stop();
            fleaMoveState.Stop();
        }

        private IEnumerator ShrinkAnt()
        {
            // antSize drops by frame time, so from 1 the shrink takes about 0.95 s. DeathHelper
            // runs only after it, and the Dispose that follows still runs since nothing yields in
            // between.
            while (antSize > 0.05f)
            {
                transform.localScale = new Vector3(antSize, antSize, antSize);
                antSize -= Time.deltaTime;
                yield return null;
            }

            DeathHelper();

            Owner.Dispose(gameObject);
        }

        public override void Return()
        {

            // Return takes the same path as death but without sound or animation.
            DeathHelper();

            Owner.Dispose(gameObject);
        }

        #region Unity event functions
        public void Awake()
        {
            base.Awake();
            fleaMoveState = GetComponentInChildren<FleaMoveState>();
        }


        public void OnEnable()
        {
            // Any hop left over from an earlier use is halted when the object is enabled again;
            // Awake has already found fleaMoveState by then.
            fleaMoveState.Stop();
        }
        #endregion

        public override void Initiate()
        {
            base.Initiate();

            pastTime = 0;
            isStart = false;
            antSize = 1;
            FleaSetActive = false;
            fleaState = FleaStates.WaitingPlayer;
            animator.Play(AnimationLibrary.GetClipById(JumpAnimationClip));
            game = GameManager.Instance;
            fleaMoveState.Stop();
            // Example: TurnAroundTime 2, decrementor 0.25 and level cycle 4 give 1, raised to
            // TurnAroundTimeMin if that is larger.
            currTurnAroundTime = TurnAroundTime - GameManager.Instance.CurrentLevelCycle * TurnAroundTimeDecrementor;
            currTurnAroundTime = currTurnAroundTime < TurnAroundTimeMin ? TurnAroundTimeMin : currTurnAroundTime;
            // Both axis speeds grow by the same MobileSpeedIncrementor and share one cap,
            // MobileSpeedMax.
            currXMobileSpeed = XMobileSpeed + GameManager.Instance.CurrentLevelCycle * MobileSpeedIncrementor;
            currXMobileSpeed = currXMobileSpeed > MobileSpeedMax ? MobileSpeedMax : currXMobileSpeed;
            currYMobileSpeed = YMobileSpeed + GameManager.Instance.CurrentLevelCycle * MobileSpeedIncrementor;
            currYMobileSpeed = currYMobileSpeed > MobileSpeedMax ? MobileSpeedMax : currYMobileSpeed;
        }
    }
}
