/*
 * Shared state and lifecycle for a pooled enemy: its health, point worth and unit value, each
 * scaled by the current level cycle, plus the controller that owns it. Awake caches collision
 * layers and the original scale. Initiate resets scale, flasher, health and worth each time the
 * object is reused, and Return hands the object back through the owner's Dispose. Subclasses
 * supply collision handling, damage and the death coroutine.
 */
using Assets.InGame.Enemies;
using Assets.Utilities;
using GarnoLin.Infinity.InGame.Utilities;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

namespace GarnoLin.Infinity.InGame.Enemy
{
    #region Requires
    
    //Requires this component
    [RequireComponent (typeof (FlashOnHit))]
    [RequireComponent (typeof (AudioSource))]

    #endregion
    public abstract class EnemyBase : DynamicEntityBase
    {
        #region Fields

        [HideInInspector]
        public int CurrWorth;
        /// <summary>
        /// Grows linearly with the level cycle: with DorvodorUnits 2, incrementor 0.5 and cycle 3,
        /// the value is 2 + 3 × 0.5 = 3.5.
        /// </summary>
        public float CurrDorvodorUnits
        {
            get
            {
                return DorvodorUnits + GameManager.Instance.CurrentLevelCycle * DorvodorUnitsIncrementor;
            }
        }
        public float CurrHealth { get; set; }
        public EnemyController Owner { get; set; }
        public int Layer { get; private set; }
        public NpcCauseOfDeath CauseOfDeath { get; set; }
        public Vector3 FullScale { get; private set; }
        //Sound Effects inside the Enemy
        public NPCSoundHelper EnemySoundHelper;


        public float Health = 5f;

        public float DorvodorUnits = 0f;
        public float DorvodorUnitsIncrementor = 0f;

        public bool IsAlive;

        public NpcType Type;

        public int DifficultyLevelHealthIncrease = 1;
        public int Worth;
        public int WorthValueIncrementor;



        public FlashOnHit Flasher;
 

        [SerializeField]
        public tk2dSpriteAnimation AnimationLibrary;

        #region CollisionLayers

        /// <summary>
        /// Layer indices cached in Awake so subclasses can compare collider layers without name
        /// lookups later; NameToLayer gives -1 for a name not defined in the project.
        /// </summary>
        protected int projectileLayer;
        protected int explosionLayer;
        protected int bulletExplosion;


        #endregion
        #endregion

        #region Unity Functions
        public void Awake()
        {
            base.Awake();

            //caching projectile and explosion layers
            projectileLayer = LayerMask.NameToLayer("Projectile");
            explosionLayer = LayerMask.NameToLayer("Explosion");
            bulletExplosion = LayerMask.NameToLayer("BulletExplosion");
            Layer = LayerMask.NameToLayer("Enemy");
            // Captured once, in Awake, as the reference scale that Initiate restores on every
            // reuse.
            FullScale = transform.localScale;
        }

        /// <summary>
        /// Start sets the unscaled Health, while Initiate sets the cycle-scaled value, so whichever
        /// runs last decides a fresh enemy's health.
        /// </summary>
        public override void Start()
        {
            base.Start();
            //store this enemy's health
            CurrHealth = Health;
        }
        #endregion

      

        //Things to do when collide object
        protected abstract void OnCollisionEnter2D(Collision2D other);
        protected abstract void OnTriggerEnter2D(Collider2D other);
        
        protected abstract void TakeDamage(float damage);

        public abstract IEnumerator DoDeath();

        public override void Return()
        {
            Logger.Log("EnemyBase", "Return", gameObject.name + " " 
                + GetType().ToString(), Logger.Level.Verbose);

            // Owner must be assigned before Return is called; with no owner this line throws a
            // NullReferenceException.
            Owner.Dispose(gameObject);
        }

        public override void Initiate()
        {
            //in case transform is messed up
            transform.localScale = FullScale;
            //if owner didn't assign a flasher, we can get it now when this enemy is reinitiated
            if (Flasher == null)
            {
                // Finds the FlashOnHit that the RequireComponent attribute guarantees on this
                // object.
                Flasher = GetComponent<FlashOnHit>();
            }
            Flasher.Initiate();
            //Reset health
            CurrHealth = Health + GameManager.Instance.CurrentLevelCycle * DifficultyLevelHealthIncrease;


            // Health and worth scale the same way. Health 5, increase 1 and cycle 2 give 5 + 2 × 1
            // = 7 health. Worth 10 with incrementor 5 gives 10 + 2 × 5 = 20.
            CurrWorth = Worth + GameManager.Instance.CurrentLevelCycle * WorthValueIncrementor;
        }
    }
}
