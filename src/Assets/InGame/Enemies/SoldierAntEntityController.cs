/*
 * Spawns a column of up to AntsInLine soldier ants from the shared object pool, one at a time.
 * Each ant grows from zero scale to its full scale, and once grown it is moved every frame through
 * its own UpdatePosition. Spawn sizes the parallel arrays entities and scripts, which the trigger,
 * death and dispose handlers all index, so it has to run before them. Spawning starts at once when
 * EarlyStart is set, or otherwise when the trigger first enters the active-zone layer. Dispose
 * clears an ant's slot and counts it, and after DoDeath it publishes the controller's own dispose
 * message once every spawned ant is gone; leaving the active zone pools whatever is left.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Enemy;
using UnityEngine;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame.Utilities;
using Logger = Assets.Utilities.Logger;

namespace Assets.InGame.Enemies
{
    public class SoldierAntEntityController : EnemyController
    {

        GameObject[] entities;
		SoldierAntEntity[] scripts;
        public Vector3 SpawnOffset;

        public float TimeBetweenAnts = 1.0f;
        public int AntsInLine = 4;

        public float SpawnScaleTime = 1;

        int antsSpawned;
        float lastSpawnTime;
        int deathCount;

        public bool EarlyStart;

        bool activated;
        bool doDeathTriggered;

		public override float DorvodorUnits
		{
			// The line's worth is the first template's per-ant value times the line length; for
			// example, 4 ants of 2.5 units each give 10.
			get { return AntsInLine * Templates[0].GetComponent<EnemyBase>().CurrDorvodorUnits; }
		}
			
        protected void Update()
        {
			// scripts stays null until Spawn, and a slot is filled only after its ant has finished
			// growing, so ants that are still scaling in are not moved here.
			if (scripts != null) {
				for (int i = 0; i < scripts.Count (); i++) {
					if (scripts [i] != null) {
						scripts [i].UpdatePosition ();
					}
				}
			}
        }

        protected void OnTriggerEnter2D(Collider2D other)
        {
			Logger.Log ("MarchingAntLineController", "OnTriggerEnter2D", "[Trigger] obj: " + other.gameObject + " layer: " + other.gameObject.layer + " active zone: " + activeZone, Logger.Level.Verbose);
            // activated ensures only one spawning coroutine runs; with EarlyStart it is already
            // set by Spawn, so entering the zone starts nothing more.
            if (other.gameObject.layer == activeZone && !activated)
            {
                activated = true;
                StartCoroutine(SpawnAntsInLine());
            }
        }

        protected override void OnTriggerExit2D(Collider2D other)
        {
            base.OnTriggerExit2D(other);

            if (other.gameObject.layer == activeZone)
            {
				// Each live ant goes through Dispose, which nulls its own slot and raises
				// deathCount, so the pooling loop in Return then finds those slots empty.
				if (deathCount < entities.Length) {
					for (int i = 0; i < entities.Length; i++) {
						scripts [i] = null;
						if (entities [i] != null) {
							Dispose (entities [i]);
						}
					}
				}
				Return ();
            }
        }

        public override void Initiate()
        {
			Logger.Log("MarchingAntLineController", "Initiate", "Start", Logger.Level.Verbose);

            base.Initiate();
            Vector3 pos = transform.position;
            pos.z = -0.02f;
            transform.position = pos;
            antsSpawned = 0;

            deathCount = 0;
            // Initiate resets every counter and flag so that a controller reused from the pool
            // starts a new line from zero.
            lastSpawnTime = Time.time;
            activated = false;
            doDeathTriggered = false;

			Logger.Log("MarchingAntLineController", "Initiate", "End", Logger.Level.Verbose);
        }

        internal override void Spawn(Vector3 pos)
        {
			Logger.Log("MarchingAntLineController", "Spawn", "Start", Logger.Level.Verbose);

			// The arrays are sized from AntsInLine here, and SpawnAntsInLine bounds its loop by
			// the same value, so the two agree only while AntsInLine stays unchanged after Spawn.
			entities = new GameObject[AntsInLine];
			scripts = new SoldierAntEntity[AntsInLine];
            lastSpawnTime = Time.time;

            if (EarlyStart)
            {
                activated = true;
                StartCoroutine(SpawnAntsInLine());
            }

			Logger.Log("MarchingAntLineController", "Spawn", "End", Logger.Level.Verbose);
        }

        public override void DoDeath()
        {
			Logger.Log("MarchingAntLineController", "DoDeath", "Start", Logger.Level.Verbose);

            doDeathTriggered = true;

			// Only ants that have finished growing are in scripts; an ant still scaling in sees
			// doDeathTriggered in SpawnAnt and kills itself there.
			for (int i = 0; i < scripts.Count(); i++) {
				if (scripts [i] != null && scripts [i].IsAlive) {
					EntityDeath (scripts [i].gameObject, false);
				}
			}

			Logger.Log("MarchingAntLineController", "DoDeath", "End", Logger.Level.Verbose);
        }

        public override void Return()
        {
			Logger.Log("MarchingAntLineController", "Return", "Start", Logger.Level.Verbose);

			if (entities != null) {
				for (int i = 0; i < entities.Count(); i++) {
					// Unity's object truth test is also false for destroyed objects, so only
					// existing ants are handed back to the pool.
					if (entities [i]) {
						GameObjectManager.Instance.Return (entities [i]);
					}
				}
			}

            // This stops both the spawning loop and any ant still scaling in, so no new ant
            // appears after the controller has been returned.
            StopAllCoroutines();
            PublishDisposeMessage(gameObject);

			Logger.Log("MarchingAntLineController", "Return", "End", Logger.Level.Verbose);
        }

        internal override void Dispose(GameObject gameObject)
        {
			Logger.Log("MarchingAntLineController", "Dispose", "Start", Logger.Level.Verbose);

			for (int i = 0; i < entities.Length; i++) {
				if (entities[i] == gameObject) {
					entities [i] = null;
					scripts [i] = null;
					break;
				}
			}

            base.Dispose(gameObject);

            deathCount++;

            // The dispose message waits until every ant that was actually spawned has been
            // counted. For example, if DoDeath comes after 3 of 4 ants, no fourth ant spawns, and
            // the third disposal makes deathCount 3, which is at least antsSpawned 3.
            if (doDeathTriggered && deathCount >= antsSpawned)
            {
                PublishDisposeMessage(base.gameObject);
            }

			Logger.Log("MarchingAntLineController", "Dispose", "End", Logger.Level.Verbose);
        }

        private IEnumerator SpawnAntsInLine()
        {
			Logger.Log("MarchingAntLineController", "SpawnAntsInLine", "Start", Logger.Level.Verbose);

            // The loop polls every 0.2 s. The first ant spawns at once, and later ones spawn when
            // TimeBetweenAnts has passed since lastSpawnTime, which SpawnAnt sets to its start
            // plus SpawnScaleTime. With both at 1, the next ant comes about 2 s after the previous
            // one started, rounded up to the next poll.
            while (antsSpawned < AntsInLine && !doDeathTriggered)
            {
                if (antsSpawned == 0)
                {
                    StartCoroutine(SpawnAnt());
                }
                else if (lastSpawnTime + TimeBetweenAnts < Time.time)
                {
                    StartCoroutine(SpawnAnt());
                }

                yield return new WaitForSeconds(0.2f);
            }

			Logger.Log("MarchingAntLineController", "SpawnAntsInLine", "End", Logger.Level.Verbose);
        }

        private IEnumerator SpawnAnt()
        {
			Logger.Log("MarchingAntLineController", "SpawnAnt", "Start", Logger.Level.Verbose);

            // This runs synchronously inside StartCoroutine, before the first yield, so the loop
            // in SpawnAntsInLine sees the new count on its next check.
            antsSpawned++;
            lastSpawnTime = Time.time + SpawnScaleTime;

			GameObject template = Templates[0];
			string id = template.GetComponent<DynamicEntityBase>().Id;
			GameObject npc = GameObjectManager.Instance.Get(id, transform);
			entities[antsSpawned - 1] = npc;
            npc.transform.parent = transform;
            npc.transform.localPosition = new Vector3(0, 0, -0.02f) + SpawnOffset;
            // The ant starts invisible at zero scale. Each frame adds deltaTime/SpawnScaleTime to
            // every axis until its squared size reaches FullScale's, so a FullScale of (1,1,1)
            // with SpawnScaleTime 1 takes about one second.
            npc.transform.localScale = Vector3.zero;
            EnemyBase npcBase = npc.GetComponent<EnemyBase>();
            npcBase.Owner = this;
            npcBase.Initiate();

            while (npc != null && npc.transform.localScale.sqrMagnitude < npcBase.FullScale.sqrMagnitude && !doDeathTriggered)
            {
                npc.transform.localScale += Vector3.one * Time.deltaTime / SpawnScaleTime;
                yield return new WaitForEndOfFrame();
            }
            // Unity reports a destroyed ant as null; in that case nothing is left to finish.
            if (npc == null) yield break;

            // The last growth step can overshoot, so the scale is snapped to the exact full size.
            npc.transform.localScale = npcBase.FullScale;

            // DoDeath skips ants that are not yet in scripts, so an ant that finished growing
            // after the line died is killed here instead of being tracked.
            if (doDeathTriggered)
            {
                EntityDeath(npc, false);
            }
            else if(npc != null)
            {
				scripts[antsSpawned - 1] = npc.GetComponent<SoldierAntEntity>();
            }

            // IsSpawning is cleared only after growth; SoldierAntEntity ignores pitfall collisions
            // while it is still set.
            npc.GetComponent<AntEntity>().IsSpawning = false;

			Logger.Log("MarchingAntLineController", "SpawnAnt", "End", Logger.Level.Verbose);
        }
    }
}
