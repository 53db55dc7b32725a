/*
 * The player's hero. While alive it scrolls up at VerticalMoveSpeed; with the movement controls
 * on it steers sideways by the selected input controls (tap or tilt), and with shooting on its
 * WeaponSystem fires on its own. The weapon starts at the hero's bought upgrade level and speed
 * level; weapon power-ups raise the upgrade level, and a hit with the shield off takes one level
 * away, or kills the hero when none is left. Pitfalls, water and fatal obstacles kill at once.
 * Power-ups and coins are picked up on contact. The hero grows for the lightspeed transition and
 * shrinks back after it, and plays its walk or death animation.
 */
using System;
using System.Collections;
using Assets.InGame.Player;
using Assets.Scripts.Game;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame.Coins;
using GarnoLin.Infinity.Utilities;
using GarnoLin.Infinity.Utilities.SaveMechanics;
using GarnoLin.Infinity.Utilities.Controls;
using UnityEngine;

namespace GarnoLin.Infinity.InGame.Player
{
    /// <summary>
    /// The hero's state rests on a few flags. IsAlive gates Update, collisions, triggers and hits,
    /// while scrolling and movementControls each switch one part of the per-frame move. Death goes
    /// through GameManager.PlayerDeath, which calls Die only while the game is running, and
    /// ResetPlayer or Resume undo it. CurrentUpgradeLevel is the one number that pickups, hits and
    /// the weapon share, and each change to it is followed by EquipWeapon. Grow and shrink run as
    /// coroutines that publish a completion message once the target scale is reached.
    /// </summary>
    public class PlayerController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy only while it still points here; GameManager
        /// reaches the hero through it.
        /// </summary>
        public static PlayerController Instance { get; private set; }

        [SerializeField]
        private WeaponSystem weapon;
        [SerializeField]
        private GameObject shield;
        [SerializeField]
        private Explosion bombExplosion;
        [SerializeField]
        private float horizontalMoveSpeed = 4f;
        [SerializeField]
        private float growScale = 2f;
        [SerializeField]
        private float growTime = 1f;

        /// <summary>
        /// Damage of the hero's bomb at each bomb damage level.
        /// </summary>
        public float[] bombDamageLevels = { 10f, 20f, 30f };
        /// <summary>
        /// Tint of the sparks the hero's bullets leave.
        /// </summary>
        public Color SparkColor = Color.white;

        public IControls inputControls;

        /// <summary>
        /// Raised when the hero picks up a power-up.
        /// </summary>
        public event Action OnCookiePickedUp;

        /// <summary>
        /// Only Resume sets it and only Die clears it, together with IsAlive.
        /// </summary>
        private bool scrolling;
        /// <summary>
        /// Start/StopMovementControls switch this from outside, so steering can stop while the hero
        /// is still alive and scrolling.
        /// </summary>
        private bool movementControls;
        /// <summary>
        /// Captured in Awake before any grow. It is the base for grow (normalScale * growScale) and
        /// the shrink target, and ResetPlayer restores it.
        /// </summary>
        private Vector3 normalScale;
        /// <summary>
        /// Captured before ResetPlayer runs in Awake, so that first reset moves the hero nowhere;
        /// later resets return the hero here.
        /// </summary>
        private Vector3 startPosition;
        private IPlayerAnimation animations;
        private tk2dSpriteAnimator animator;
        /// <summary>
        /// Looked up by name once. Unity returns -1 for an unknown layer name, which matches no
        /// object's layer, so that branch never fires.
        /// </summary>
        private int pitfallLayer, waterLayer, fatalObstacleLayer, obstacleLayer, projectileLayer;

        public float VerticalMoveSpeed { get; set; }
        public int CurrentUpgradeLevel { get; private set; }
        public bool IsShieldOn { get; private set; }
        public bool IsAlive { get; private set; }
        public CauseOfDeath CauseOfDeath { get; private set; }
        public WeaponSystem Weapon { get { return weapon; } }

        private void Awake()
        {
            Instance = this;
            pitfallLayer = LayerMask.NameToLayer("Pitfall");
            waterLayer = LayerMask.NameToLayer("Water");
            fatalObstacleLayer = LayerMask.NameToLayer("FatalObstacle");
            obstacleLayer = LayerMask.NameToLayer("Obstacle");
            projectileLayer = LayerMask.NameToLayer("Projectile");
            normalScale = transform.localScale;
            startPosition = transform.position;
            animator = GetComponentInChildren<tk2dSpriteAnimator>();
            // Chosen once, from the selection held at Awake; any key not listed falls back to
            // Alex's animations.
            animations = AnimationsOf(CharacterState.Instance.SelectedCharacterKey);
            // ControlTypeSettingMessage can swap the controls later through the same method.
            SelectControls(SystemState.Instance.SelectedControlType);
            if (weapon != null)
            {
                weapon.owner = Bullet.BulletOwner.Player;
            }
            // Leaves the hero alive, equipped and walking before Start subscribes to the bus; it
            // reads CharacterState, so that must already exist.
            ResetPlayer();
        }

        private void Start()
        {
            // Subscribed in Start, so bus messages sent before the first frame never reach the
            // hero.
            MessageBus.Instance.AddReceiver(Message.MessageType.PlayerEvent, ProcessPlayerMessage);
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemMessage);
        }

        private void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.PlayerEvent, ProcessPlayerMessage);
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemMessage);
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private static IPlayerAnimation AnimationsOf(string character)
        {
            switch (character)
            {
                case CharacterKeys.Adam: return new AdamPlayerAnimation();
                case CharacterKeys.Alyssa: return new AlyssaPlayerAnimation();
                case CharacterKeys.Antoni: return new AntoniAnimation();
                case CharacterKeys.Dorvodor: return new DorvodorPlayerAnimation();
                case CharacterKeys.PrincessDove: return new PrincessDoveAnimation();
                case CharacterKeys.QueenAmy: return new QueenAmyAnimation();
                default: return new AlexPlayerAnimation();
            }
        }

        /// <summary>
        /// Tap or tilt, as the settings hold it.
        /// </summary>
        private void SelectControls(InputType type)
        {
            if (type == InputType.GYROSCOPIC)
            {
                inputControls = new GyroscopicControls();
            }
            else
            {
                inputControls = new TouchControls();
            }
        }

        private void Update()
        {
            if (!IsAlive)
            {
                return;
            }
            // Worked example: VerticalMoveSpeed 4 and deltaTime 0.02 raise y by 0.08 this frame; a
            // Direction of 1 with horizontalMoveSpeed 4 adds 0.08 to x.
            Vector3 pos = transform.position;
            if (scrolling)
            {
                pos.y += VerticalMoveSpeed * Time.deltaTime;
            }
            if (movementControls)
            {
                pos.x += inputControls.Direction * horizontalMoveSpeed * Time.deltaTime;
            }
            transform.position = pos;
        }

        /// <summary>
        /// The hero as a run starts: at the start, alive, scrolling, weapon at the bought levels,
        /// no shield.
        /// </summary>
        public void ResetPlayer()
        {
            transform.position = startPosition;
            transform.localScale = normalScale;
            DeactivateShield();
            // The bought level is clamped to the weapon's maximum, so bought 5 with a maximum of 3
            // gives 3; without a weapon it stays unclamped.
            CurrentUpgradeLevel = CharacterState.Instance.WeaponUpgradeLevel;
            if (weapon != null)
            {
                CurrentUpgradeLevel = Mathf.Min(CurrentUpgradeLevel, weapon.MaxUpgradeLevel);
            }
            EquipWeapon();
            // Comes last, so the flags and walk clip start only after the weapon is configured.
            Resume();
        }

        /// <summary>
        /// Alive again: scrolling, steering and shooting.
        /// </summary>
        public void Resume()
        {
            IsAlive = true;
            scrolling = true;
            StartMovementControls();
            StartShooting();
            PlayAnimation(animations.Walk);
        }

        public void StartMovementControls()
        {
            movementControls = true;
        }

        public void StopMovementControls()
        {
            movementControls = false;
        }

        public void StartShooting()
        {
            if (weapon != null)
            {
                weapon.autoFire = true;
            }
        }

        public void StopShooting()
        {
            if (weapon != null)
            {
                weapon.autoFire = false;
            }
        }

        public void UpgradeWeapon()
        {
            // At the maximum level nothing changes, but the PowerUp bee message is still
            // published, and PickUp still raises OnCookiePickedUp.
            if (weapon != null && CurrentUpgradeLevel < weapon.MaxUpgradeLevel)
            {
                CurrentUpgradeLevel++;
                EquipWeapon();
            }
            MessageBus.Instance.PublishMessage(new QueenAmySmallBeePowerMessage(QueenAmySmallBeePowerMessage.BeePowerState.PowerUp));
        }

        public void DowngradeWeapon()
        {
            // At level 0 nothing happens, not even the message; otherwise the PowerDown message
            // goes out before the level drops.
            if (CurrentUpgradeLevel > 0)
            {
                MessageBus.Instance.PublishMessage(new QueenAmySmallBeePowerMessage(QueenAmySmallBeePowerMessage.BeePowerState.PowerDown));
                CurrentUpgradeLevel--;
                EquipWeapon();
            }
        }

        private void EquipWeapon()
        {
            if (weapon != null)
            {
                // The speed level always comes from CharacterState; pickups and hits change only
                // the upgrade level.
                weapon.EquipWeaponConfiguration(CurrentUpgradeLevel, CharacterState.Instance.WeaponSpeedLevel);
            }
        }

        public void ActivateShield()
        {
            IsShieldOn = true;
            if (shield != null)
            {
                shield.SetActive(true);
            }
        }

        public void DeactivateShield()
        {
            IsShieldOn = false;
            if (shield != null)
            {
                shield.SetActive(false);
            }
        }

        /// <summary>
        /// A hit that is not fatal by itself: the shield takes it, else a weapon level, else the
        /// hero dies of it.
        /// </summary>
        public void TakeHit(CauseOfDeath cause)
        {
            if (!IsAlive)
            {
                return;
            }
            // Example: shield on at level 2 gives four hits to die: shield off, level 1, level 0,
            // then death.
            if (IsShieldOn)
            {
                DeactivateShield();
            }
            else if (CurrentUpgradeLevel > 0)
            {
                DowngradeWeapon();
            }
            else
            {
                // PlayerDeath calls back into Die, which clears IsAlive, so later hits return
                // early.
                GameManager.Instance.PlayerDeath(cause);
            }
        }

        /// <summary>
        /// Called by the GameManager: stops the hero and plays the death of the cause.
        /// </summary>
        public void Die(CauseOfDeath cause)
        {
            // Die does not check IsAlive itself; the guard is in GameManager.PlayerDeath.
            CauseOfDeath = cause;
            IsAlive = false;
            scrolling = false;
            StopMovementControls();
            StopShooting();
            // Only Pitfall and Water have their own clips; FatalObstacle, Obstacle and Projectile
            // all play the projectile death.
            switch (cause)
            {
                case CauseOfDeath.Pitfall:
                    PlayAnimation(animations.DeathFall);
                    break;
                case CauseOfDeath.Water:
                    PlayAnimation(animations.DeathWater);
                    break;
                default:
                    PlayAnimation(animations.DeathProjectile);
                    break;
            }
        }

        private void PlayAnimation(string clip)
        {
            // A clip name the animator lacks is skipped, and the current clip keeps playing.
            if (animator != null && animator.GetClipByName(clip) != null)
            {
                animator.Play(clip);
            }
        }

        private void OnCollisionEnter2D(Collision2D c)
        {
            int layer = c.gameObject.layer;
            if (!IsAlive)
            {
                return;
            }
            // Pitfall, water and fatal-obstacle layers skip TakeHit, so they kill even with the
            // shield on; only the obstacle layer goes through the shield and weapon levels.
            if (layer == pitfallLayer)
            {
                GameManager.Instance.PlayerDeath(CauseOfDeath.Pitfall);
            }
            else if (layer == waterLayer)
            {
                GameManager.Instance.PlayerDeath(CauseOfDeath.Water);
            }
            else if (layer == fatalObstacleLayer)
            {
                GameManager.Instance.PlayerDeath(CauseOfDeath.FatalObstacle);
            }
            else if (layer == obstacleLayer)
            {
                TakeHit(CauseOfDeath.Obstacle);
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!IsAlive)
            {
                return;
            }
            var powerup = other.GetComponent<Powerup>();
            var coin = other.GetComponent<Coin>();
            // The power-up is checked before the coin, so an object carrying both counts only as a
            // power-up. The projectile layer is tested only when it is neither.
            if (powerup != null)
            {
                PickUp(powerup);
            }
            else if (coin != null)
            {
                // The coroutine runs on the coin's own object, while the count goes through
                // GameManager.
                coin.StartCoroutine(coin.DoAcquired());
                GameManager.Instance.CoinCollected();
            }
            else if (other.gameObject.layer == projectileLayer)
            {
                var bullet = other.GetComponent<Bullet>();
                // Bullets owned by the player, and projectile-layer objects without a Bullet, are
                // ignored. The bullet's OnHit runs before the hero takes the hit.
                if (bullet != null && bullet.bulletOwner != Bullet.BulletOwner.Player)
                {
                    bullet.OnHit();
                    TakeHit(CauseOfDeath.Projectile);
                }
            }
        }

        private void PickUp(Powerup powerup)
        {
            if (powerup.PowerupType == Powerup.Type.WeaponPowerup)
            {
                UpgradeWeapon();
                if (OnCookiePickedUp != null)
                {
                    OnCookiePickedUp();
                }
            }
            else if (powerup.PowerupType == Powerup.Type.ShieldPowerup)
            {
                ActivateShield();
            }
            // Published for every power-up type, including ones that are neither weapon nor
            // shield.
            MessageBus.Instance.PublishMessage(new PowerupAcquiredMessage(powerup.gameObject));
        }

        /// <summary>
        /// A bomb's explosion where the message says; it flashes the screen, and the explosion's
        /// own DestroyBomb ends it and lets the next bomb go.
        /// </summary>
        private void Explode(CreateExplosionMessage msg)
        {
            var explosion = Instantiate(bombExplosion, msg.Position, Quaternion.identity);
            explosion.gameObject.SetActive(true);
            explosion.Initialize(msg.Damage, msg.Scale, msg.ExplosionSource);
            MessageBus.Instance.PublishMessage(new BombFlashMessage());
        }

        private void ProcessPlayerMessage(Message msg)
        {
            if (msg is PlayerGrowMessage)
            {
                // The target comes from normalScale and the start from the current scale, so
                // repeated grows don't compound: growScale 2 on scale 1 ends at 2.
                StartCoroutine(Scale(normalScale * growScale, new PlayerGrowCompleteMessage()));
            }
            else if (msg is PlayerShrinkMessage)
            {
                StartCoroutine(Scale(normalScale, new PlayerShrinkCompleteMessage()));
            }
        }

        private void ProcessSystemMessage(Message msg)
        {
            if (msg is ControlTypeSettingMessage)
            {
                SelectControls((msg as ControlTypeSettingMessage).ControlType);
            }
            else if (msg is CreateExplosionMessage)
            {
                Explode(msg as CreateExplosionMessage);
            }
        }

        private IEnumerator Scale(Vector3 to, Message done)
        {
            Vector3 from = transform.localScale;
            // Example: growTime 1 with deltaTime 0.25 lerps at 0, 0.25, 0.5 and 0.75, then snaps
            // to the target. A growTime of 0 skips the loop, and while timeScale is 0 deltaTime is
            // 0, so the loop waits.
            for (float t = 0f; t < growTime; t += Time.deltaTime)
            {
                transform.localScale = Vector3.Lerp(from, to, t / growTime);
                yield return null;
            }
            transform.localScale = to;
            // Published once, after the exact target scale is set.
            MessageBus.Instance.PublishMessage(done);
        }
    }
}
