/*
 * Moves one spawned mosquito with the base flea movement while handling its lifetime, audio and
 * removal. Play resets the timer and plays an ignition sound once, and FixedUpdate hides the
 * mosquito after LifeTime and loops the flight sound whenever nothing is playing. Leaving the
 * active-zone or player trigger, or touching an explosion, hides the mosquito. Colliding with the
 * player asks the scene's mosquito producer to hide them all.
 */
using UnityEngine;

using GarnoLin.Infinity.InGame.Utilities;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Path;


public class MosqulaMosquitoMoveState : FleaMoveState
{

    //Lifetime as mosquito creature, it will disapper when exceed it.
    public float LifeTime = 3.0f;

    private MosqulaMosquitoProduceState MosqulaMosquitoProduceState;

    private float time = 0;

    public AudioClip Flight;
    public AudioClip Ignite;
    public AudioSource audioSources; //Used to PlayOneShot audio


    protected virtual void Start()
    {
        // Takes the first producer found in the scene.
        MosqulaMosquitoProduceState = FindObjectOfType<MosqulaMosquitoProduceState>();
    }
    public virtual void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("ActiveZone") || other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            gameObject.SetActive(false);
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Explosion"))
        {
            gameObject.SetActive(false);
        }
    }

    protected virtual void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            MosqulaMosquitoProduceState.HideAllMosquitoes();	// Cannot hide itself, Coroutine would return false.
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (gameObject.activeSelf)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step.
            time += Time.deltaTime;
            if (time > LifeTime)
            {
                Stop();
                gameObject.SetActive(false);
            }
            // Once the one-shot Ignite clip ends, the looping flight clip takes over.
            if (!audioSources.isPlaying)
            {
                audioSources.clip = Flight;
                audioSources.loop = true;
                audioSources.Play();
            }

        }
    }

    public override void Play()
    {
        time = 0;
        this.audioSources.loop = false;
        this.audioSources.clip = this.Ignite;
        this.audioSources.Play();
        base.Play();
    }

}
