/*
 * Pools bullets and particle effects so they are reused instead of created during play. Start
 * picks one hero's BulletInfo by the selected character key, then fills that hero's pools, the
 * enemy shot pool and the spark and blood pools. Every object starts inactive, under the
 * InitialPooledObjects object when one exists. GetUsableObject returns the first inactive object
 * in a pool, or instantiates and appends one when none is idle. The caller activates it, and it
 * becomes idle again once deactivated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.Utilities;
using UnityEngine;

public class BulletPoolManager : MonoBehaviour {
	
	/// <summary>
	/// Assigned only in Start, so GetUsableBullet and the particle getters, which read instance,
	/// must not run before Start has.
	/// </summary>
	public static BulletPoolManager instance;
	
	[Serializable]
	public class BulletInfo {
		/// <summary>
		/// GetUsableBullet tests the integer value of a BulletOption against these masks; a type
		/// that sets bits in several masks is served by the first check that matches.
		/// </summary>
		private const int NormalBulletMask = 4853905;
		private const int PowerBulletMask = 9446472;
		private const int SmallBulletMask = 2427170;
		private const int SpecialNormalBulletMask = 16384;
		private const int SpecialSmallBulletMask = 32768;
		
		public GameObject NormalBulletPrefab;
		public int NormalBulletsToSpawn;
		/// <summary>
		/// The pool lists are static and shared by every BulletInfo; only the current hero's
		/// Initialize fills them, and each InitializePool call replaces the list.
		/// </summary>
		public static List<GameObject> NormalBulletObjectPool;
		
		public GameObject PowerBulletPrefab;
		public int PowerBulletsToSpawn;
		public static List<GameObject> PowerBulletObjectPool;
		
		public GameObject SmallBulletPrefab;
		public int SmallBulletsToSpawn;
		public static List<GameObject> SmallBulletObjectPool;
		
		public GameObject SpecialSmallBulletPrefab;
		public int SpecialSmallBulletsToSpawn;
		public static List<GameObject> SpecialSmallBulletObjectPool;
		
		public GameObject SpecialNormalBulletPrefab;
		public int SpecialNormalBulletsToSpawn;
		public static List<GameObject> SpecialNormalBulletObjectPool;
		
		public void Initialize() {
			
			// Player Standard Bullets *
			BulletPoolManager.InitializePool(ref NormalBulletObjectPool, NormalBulletPrefab, NormalBulletsToSpawn);
			// The normal and small pools are always built; the other three only when their prefab
			// is assigned, otherwise their lists stay as they were.
			BulletPoolManager.InitializePool(ref SmallBulletObjectPool, SmallBulletPrefab, SmallBulletsToSpawn);
			
			// Player Power Bullets
			if (PowerBulletPrefab != null) {
				BulletPoolManager.InitializePool(ref PowerBulletObjectPool, PowerBulletPrefab, PowerBulletsToSpawn);
			}
			
			// Special Weapon Bullets
			if (SpecialNormalBulletPrefab != null)  {
				BulletPoolManager.InitializePool(ref SpecialNormalBulletObjectPool, SpecialNormalBulletPrefab, SpecialNormalBulletsToSpawn);
			}
			
			// Special Weapon Small Bullets
			if (SpecialSmallBulletPrefab != null)  {
				BulletPoolManager.InitializePool(ref SpecialSmallBulletObjectPool, SpecialSmallBulletPrefab, SpecialSmallBulletsToSpawn);
			}
		}
		
		public GameObject GetUsableBullet(WeaponSystem.BulletOption bulletType) {
			
			// The checks run in the order normal, power, small, special normal, special small.
			if(((int)bulletType & NormalBulletMask) > 0) {
				return GetUsableObject(NormalBulletObjectPool, NormalBulletPrefab);
			}
			else if(((int)bulletType & PowerBulletMask) > 0) {
				return GetUsableObject(PowerBulletObjectPool, PowerBulletPrefab);
			}
			else if(((int)bulletType & SmallBulletMask) > 0) {
				return GetUsableObject(SmallBulletObjectPool, SmallBulletPrefab);
			}
			else if(((int)bulletType & SpecialNormalBulletMask) > 0) {
				return GetUsableObject(SpecialNormalBulletObjectPool, SpecialNormalBulletPrefab);
			}
			else if(((int)bulletType & SpecialSmallBulletMask) > 0) {
				return GetUsableObject(SpecialSmallBulletObjectPool, SpecialSmallBulletPrefab);
			}
			
			// No mask matched; the outer GetUsableBullet then falls back to the enemy pool.
			return null;
		}
	}
	
	public BulletInfo Alex;
	public BulletInfo Alyssa;
	public BulletInfo Dorvodor;
	public BulletInfo QueenAmy;
	public BulletInfo Antoni;
	public BulletInfo PrincessDove;
	public BulletInfo Adam;
	/// <summary>
	/// Set in Start from the selected character key; only the seven listed keys assign it.
	/// </summary>
	private BulletInfo current;
	
	// Enemy Standard Horizontal Bullets
	public GameObject EnemyStandardBulletPrefab;
	public int EnemyStandardBulletsToSpawn;
	public static List<GameObject> EnemyStandardBulletObjectPool;
	
	public GameObject sparkPrefab;
	public GameObject bloodPrefab;
	public int numSparksToSpawn;
	public int numBloodParticleToSpawn;
	public static List<GameObject> sparkObjectPool;
	public static List<GameObject> bloodObjectPool;
	
	private static GameObject pooledObjectFolder;
	
	// Use this for initialization
	void Start () 
	{
		instance = this;
		
		// Lets ProcessSystemMessage hide enemy shots when system events arrive.
		MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemMessage);
		
		// Grab Transform parent for the pre-loaded Pool GameObjects
		pooledObjectFolder = GameObject.Find("InitialPooledObjects");
		
		switch(CharacterState.Instance.SelectedCharacterKey) {
			case "Adam": current = Adam; break;
			case "Alex": current = Alex; break;
			case "Alyssa": current = Alyssa; break;
			case "Dorvodor": current = Dorvodor; break;
			case "Antoni": current = Antoni; break;
			case "PrincessDove": current = PrincessDove; break;
			case "QueenAmy": current = QueenAmy; break;
		}
		// Only the chosen hero's pools are built; the other BulletInfo fields are left unused.
		current.Initialize();
		
		InitializePool(ref EnemyStandardBulletObjectPool, EnemyStandardBulletPrefab, EnemyStandardBulletsToSpawn);
		
		sparkObjectPool = new List<GameObject>();
		
		// The counter runs from 1 to the count inclusive, so 3 makes three sparks; zero or less
		// makes none, and GetUsableObject then instantiates on demand.
		for (int ctr = 1; ctr <= numSparksToSpawn; ctr++)
		{
			GameObject spark = Instantiate(sparkPrefab);
			
			SetParentTransform(spark);
			
			spark.SetActive(false);
			sparkObjectPool.Add(spark);
		}
		
		bloodObjectPool = new List<GameObject>();
		
		for (int ctr = 1; ctr <= numBloodParticleToSpawn; ctr++)
		{
			GameObject blood = Instantiate(bloodPrefab);
			
			SetParentTransform(blood);
			
			blood.SetActive(false);
			bloodObjectPool.Add(blood);
		}
	}
	
	void ProcessSystemMessage(Message message) {
        // State changes, resets, zone transitions and continues after death all clear the enemy
        // shots.
        if (message is StateChangeMessage || message is GameResetMessage || message is EnterZoneTransitionMessage || message is ContinueAfterDeathMessage) {
            DisableAllBullets();
        }
    }
	
	/// <summary>
	/// Only enemy shots are hidden; player bullets and effects are left as they are.
	/// </summary>
	void DisableAllBullets() {
		DisableAllInPool(EnemyStandardBulletObjectPool);
	}
	
	void DisableAllInPool(List<GameObject> pool) {
		pool.ForEach(pooledObject => {
			pooledObject.SetActive(false);
		});
	}
	
	// Given a prefabricated gameObject and a number of times to be replicated,
	// create the pool and all objects needed
    protected static void InitializePool(ref List<GameObject> pool, GameObject prefab, int numToSpawn){
        // Replaces any existing list, so objects from an earlier fill are no longer tracked.
        pool = new List<GameObject>();
        
        for (int ctr = 1; ctr <= numToSpawn; ctr++)
		{
			// 0,0,-0.1 will help place bullets in front of enemies and cause Hit testing
			// more accurate when dealing with just position instead of size
			GameObject bullet = Instantiate(prefab, new Vector3(0, 0, -0.1f), Quaternion.identity);
		
			SetParentTransform(bullet);
			
			bullet.SetActive(false);
			pool.Add(bullet);
		}
    }
	
	protected static void SetParentTransform(GameObject gameObjectRef)
	{
		// Parent our new object to the pooled objects folder
		if(pooledObjectFolder != null) 
		{
			// Without the folder, pooled objects stay at the scene root.
			gameObjectRef.transform.parent = pooledObjectFolder.transform;
		}
	}
	
	/// <summary>
	/// Tries the current hero's pools first; any type that matches no mask gets an enemy standard
	/// bullet.
	/// </summary>
	public GameObject GetUsableBullet(WeaponSystem.BulletOption bulletType) {
		
		// search current charactedr bullets
		GameObject bullet = current.GetUsableBullet(bulletType);
		
		if (bullet == null)
			// search standard bullets for enemies
			bullet = GetUsableObject(EnemyStandardBulletObjectPool, instance.EnemyStandardBulletPrefab);
		
		return bullet;
	}
	
	protected static GameObject GetUsableObject(List<GameObject> objectPool, GameObject prefab) 
	{
		// An object counts as free when its own active flag is off, whatever its parent's state.
		GameObject bullet = objectPool.Where(item => !item.activeSelf).FirstOrDefault();
		
		// If enough bullets weren't pre-generated, we will need to add a new one and notify.
		if(bullet == null) 
		{
			Assets.Utilities.Logger.Log ("ObjectPoolManager", "GetUsableObject", "WARNING: Ran out of reusable std horizontal bullet objects! Now instantiating a new one", Assets.Utilities.Logger.Level.Warning);
			// The pool grows for good; unlike InitializePool, the new object keeps the prefab's
			// position rather than z -0.1.
			bullet = GameObject.Instantiate(prefab);
			SetParentTransform(bullet);
			
			bullet.SetActive(false);
			objectPool.Add(bullet);
			
			// The suffix marks objects that were made on demand.
			bullet.name += "_INSTANTIATED";
		}
		
		return bullet;
	}
	
	public GameObject GetUsableSparkParticle() {
		
		return GetUsableObject(sparkObjectPool, instance.sparkPrefab);
		
	}
	
	public GameObject GetUsableBloodSplatterParticleEffect() {
		
		return GetUsableObject(bloodObjectPool, instance.bloodPrefab);
		
	}
}
