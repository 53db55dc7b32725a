/*
 * Spawns a line of ants one at a time from a pooled template, grows each from zero to full scale,
 * then moves every finished ant once per frame. Spawning starts when the active zone enters the
 * trigger, or right away in Spawn when EarlyStart is set. Initiate resets the counters, and Spawn
 * allocates the entities and scripts arrays that Update, Dispose, Return and the coroutines share.
 * SpawnAntsInLine polls for the next ant, and each SpawnAnt stores its ant in entities at once and
 * in scripts once it is fully grown. Dispose empties slots and counts deaths, DoDeath kills the
 * ants still alive, and Return sends everything back to the pool.
 */
using System.Collections;
using System.Linq;
using GarnoLin.Infinity.InGame.Enemy;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using UnityEngine;
#pragma warning disable 109
using GarnoLin.Infinity.InGame.Utilities;
using Logger = Assets.Utilities.Logger;

namespace Assets.InGame.Enemies
{
    public class MarchingAntLineController : EnemyController 
    {
        
        /// <summary>
        /// Extra gap added after an ant's grow time before the next ant may start.
        /// </summary>
        public float TimeBetweenAnts = 1f;
        /// <summary>
        /// Sizes both arrays and multiplies the DorvodorUnits total.
        /// </summary>
        public int AntsInLine = 4;
        /// <summary>
        /// Seconds to grow from zero to unit scale; it is also added to the spacing between ants.
        /// </summary>
        public float SpawnScaleTime = 1f;
        /// <summary>
        /// When set, Spawn starts the line itself instead of waiting for the trigger.
        /// </summary>
        public bool EarlyStart;
        public Vector3 SpawnOffset;
        /// <summary>
        /// When set, Initiate publishes a CreatCaveMessage for this controller.
        /// </summary>
        public bool isCave;

        [SerializeField]
        AudioSource antAudioSource;

        GameObject[] entities;
        AntEntity[] scripts;
        /// <summary>
        /// Counts SpawnAnt calls that have started, not ants that are fully grown; Dispose compares
        /// deaths against it.
        /// </summary>
        int antsSpawned;
        float lastSpawnTime;
        int deathCount;
        /// <summary>
        /// Stops a second trigger from starting another spawn loop.
        /// </summary>
        bool activated;
        /// <summary>
        /// Set by DoDeath; it ends the spawn loop, kills an ant that is still growing, and gates
        /// the controller's dispose message in Dispose.
        /// </summary>
        bool doDeathTriggered;

        public override float DorvodorUnits
        {
            // Per-ant units times line length; for example, 4 ants worth 2.5 each give 10.
            get { return AntsInLine * Templates[0].GetComponent<EnemyBase>().CurrDorvodorUnits; }
        }

        protected void Update()
        {
            if (scripts != null)
            {

                // Only ants that finished growing are stored in scripts, so an ant still growing
                // is not moved here.
                for (var i = 0; i < scripts.Count(); i++)
                {
                    if (scripts[i] != null)
                    {
                        scripts[i].UpdatePosition();
                    }
                }
            }
        }

        protected void OnTriggerEnter2D(Collider2D other)
        {
            
            Logger.Log("MarchingAntLineController", "OnTriggerEnter2D", "[Trigger] obj: " + other.gameObject + " layer: " + other.gameObject.layer +  " active zone: " + activeZone, Logger.Level.Verbose);
            // Only the active zone layer counts, and activated makes the spawn loop start at most
            // once.
            if (other.gameObject.layer == activeZone & !activated)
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
                // The per-ant cleanup is skipped when every slot has already died; Return still
                // runs either way.
                if (deathCount < entities.Length)
                {
                    for (int i = 0; i < entities.Length; i++)
                    {
                        scripts[i] = null;
                        if (entities[i] != null)
                        {
                            // clean up
                            Dispose(entities[i]);    
                        }
                    }
                }
                
                Return();
            }
        }

        public void DisposeLine()
        {
            // Does the same cleanup as leaving the zone; the null check covers a controller whose
            // Spawn never allocated the arrays.
            if (entities!=null && deathCount < entities.Length)
            {
                for (int i = 0; i < entities.Length; i++)
                {
                    scripts[i] = null;
                    if (entities[i] != null)
                    {
                        // clean up
                        Dispose(entities[i]);
                    }
                }
            }

            Return();
        }

        public override void Initiate()
        {
            if (isCave)
            {
                MessageBus.Instance.PublishMessage(new CreatCaveMessage(this));
            }

            Logger.Log("MarchingAntLineController", "Initiate", "Start", Logger.Level.Verbose);
            
            base.Initiate();
            var pos = transform.position;
            pos.z = -.02f;
            transform.position = pos;

            // Resets every counter and flag so a pooled controller can run again.
            antsSpawned = 0;
            deathCount = 0;
            lastSpawnTime = Time.time;
            activated = false;
            doDeathTriggered = false;
            Logger.Log("MarchingAntLineController", "Initiate", "End", Logger.Level.Verbose);
        }

        internal override void Spawn(Vector3 pos)
        {
            // The arrays are only allocated while the object is active; otherwise they keep their
            // earlier state.
            if (gameObject.activeSelf)
            {
                Logger.Log("MarchingAntLineController", "Spawn", "Start", Logger.Level.Verbose);
                entities = new GameObject[AntsInLine];
                scripts = new AntEntity[AntsInLine];
                lastSpawnTime = Time.time;

                if (EarlyStart)
                {
                    activated = true;
                    StartCoroutine(SpawnAntsInLine());
                }
            }
            Logger.Log("MarchingAntLineController", "Spawn", "End", Logger.Level.Verbose);
        }

        public override void DoDeath()
        {
            Logger.Log("MarchingAntLineController", "DoDeath", "Start", Logger.Level.Verbose);
            // Set before the kills so the spawn loop stops and any ant that is still growing dies
            // when its growth loop ends.
            doDeathTriggered = true;

            // kill some one
            for (int i = 0; i < scripts.Count(); i++)
            {
                // Only stored ants that are still alive are killed; empty slots and dead ants are
                // skipped.
                if (scripts[i] != null && scripts[i].IsAlive)
                {
                    EntityDeath(scripts[i].gameObject, false);
                }
            }

            Return();
            Logger.Log("MarchingAntLineController", "DoDeath", "End", Logger.Level.Verbose);
        }

        public override void Return()
        {
            Logger.Log("MarchingAntLineController", "Return", "Start", Logger.Level.Verbose);
            if (entities != null)
            {
                // Pooled ants still held are returned; StopAllCoroutines then ends the spawn loop
                // and any growth that is under way.
                for (var i = 0; i < entities.Count(); i++)
                {
                    if (entities[i])
                    {
                        GameObjectManager.Instance.Return(entities[i]);
                    }
                }
            }
            StopAllCoroutines();
            if (antAudioSource != null)
            {
                antAudioSource.Stop();
            }
            PublishDisposeMessage(gameObject);
            Logger.Log("MarchingAntLineController", "Return", "End", Logger.Level.Verbose);
        }

        internal override void Dispose(GameObject gameObject)
        {
            Logger.Log("MarchingAntLineController", "Dispose", "Start", Logger.Level.Verbose);

            // set this gameObject to null in our entities array
            for (int i = 0; i < entities.Length; i++)
            {
                // Emptying the slot keeps Update and Return from touching this ant again; only the
                // first match is cleared.
                if (entities[i] == gameObject)
                {
                    entities[i] = null;
                    scripts[i] = null;
                    break;
                }
            }

            base.Dispose(gameObject);
            deathCount++;
            // Compares against ants started, so with 4 spawned the fourth disposal stops the
            // sound; the controller's own dispose message goes out only after DoDeath.
            if (deathCount >= antsSpawned)
            {
                if (antAudioSource != null)
                {
                    antAudioSource.Stop();
                }

                if (doDeathTriggered)
                {
                    PublishDisposeMessage(this.gameObject);
                }
            }
            
            Logger.Log("MarchingAntLineController", "Dispose", "End", Logger.Level.Verbose);
        }

        IEnumerator SpawnAntsInLine()
        {
            if (antAudioSource != null)
            {
                antAudioSource.Play();
            }
            
            Logger.Log("MarchingAntLineController", "SpawnAntsInLine", "Start", Logger.Level.Verbose);
            // Runs until every ant has been started or DoDeath fires, checking every 0.2 seconds.
            while (antsSpawned < AntsInLine && !doDeathTriggered)
            {
                yield return new WaitForSeconds(.2f);
                // The first ant needs no spacing. Later ants wait until lastSpawnTime plus
                // TimeBetweenAnts has passed: with both times at 1, an ant started at t=10 lets
                // the next start after t=12.
                if (antsSpawned == 0)
                {
                    StartCoroutine(SpawnAnt());
                }
                else if ((lastSpawnTime + TimeBetweenAnts) < (Time.time))
                {
                    StartCoroutine(SpawnAnt());
                }
            }
            Logger.Log("MarchingAntLineController", "SpawnAntsInLine", "End", Logger.Level.Verbose);
        }

        IEnumerator SpawnAnt()
        {
            Logger.Log("MarchingAntLineController", "SpawnAnt", "Start", Logger.Level.Verbose);
            // Incremented before growth so the polling loop sees this ant as taken at once.
            antsSpawned++;
            lastSpawnTime = Time.time + SpawnScaleTime;
            var template = Templates[0];
            var id = template.GetComponent<DynamicEntityBase>().Id;
            // Taken from the pool by the template's Id and parented here so its local position and
            // scale are relative to the line.
            var npc = GameObjectManager.Instance.Get(id, transform);
            entities[antsSpawned - 1] = npc;
            npc.transform.parent = transform;
            npc.transform.localPosition = new Vector3(0, 0, -.02f) + SpawnOffset;
            // Starts at zero scale so the loop below can grow it.
            npc.transform.localScale = Vector3.zero;
            var npcBase = npc.GetComponent<EnemyBase>();
            npcBase.Owner = this;
            npc.SetActive(true);
            npcBase.Initiate();

            // Grows evenly each frame until its squared size reaches FullScale; with FullScale of
            // one and SpawnScaleTime of 1, this takes about a second.
            while (npc != null && !(npc.transform.localScale.sqrMagnitude >= npcBase.FullScale.sqrMagnitude) && !doDeathTriggered)
            {
                npc.transform.localScale += Vector3.one*Time.deltaTime/SpawnScaleTime;
                yield return new WaitForEndOfFrame();
            }
            if (npc == null) yield break;

            // Snaps to the exact FullScale to remove the last frame's overshoot.
            npc.transform.localScale = npcBase.FullScale;

            if (doDeathTriggered)
            {
                EntityDeath(npc, false);
            }
            else
            {
                if (npc != null)
                {
                    // Uses antsSpawned at the end of growth; this relies on no later SpawnAnt
                    // having started, which the spacing of SpawnScaleTime plus TimeBetweenAnts
                    // works toward.
                    scripts[(antsSpawned - 1)] = npc.GetComponent<AntEntity>();
                }
            }
            npc.GetComponent<AntEntity>().IsSpawning = false;
            Logger.Log("MarchingAntLineController", "SpawnAnt", "End", Logger.Level.Verbose);
        }

        
    }
}
