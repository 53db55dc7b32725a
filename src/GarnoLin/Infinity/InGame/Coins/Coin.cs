/*
 * A pooled pickup coin. Initiate re-enables its collider and mesh and plays the "Coin" animation.
 * DoAcquired runs as a coroutine: it spawns the pickup effect, hides the coin, plays the pickup
 * sound, records the pickup in analytics and hands the coin back to CoinController once the sound
 * has finished. Return sends the coin back at once.
 */
using System.Collections;
using GarnoLin.Infinity.InGame.Utilities;
using Assets.Scripts.Online;
using UnityEngine;

namespace GarnoLin.Infinity.InGame.Coins
{
    [RequireComponent(typeof(AudioSource))]
    public class Coin : DynamicEntityBase
    {
        [SerializeField] 
        private AudioClip acquired;

        private CoinController controller;
        private tk2dSpriteAnimator anim;
		private MeshRenderer mesh;
        private AudioSource audioSource;

        public override void Start()
        {
            base.Start();

            controller = CoinController.Instance;
            anim = GetComponentInChildren<tk2dSpriteAnimator>();
			mesh = GetComponentInChildren<MeshRenderer>();
            audioSource = GetComponent<AudioSource>();
		}
		
        public IEnumerator DoAcquired()
        {
            controller.CreatCoinEffect();

            // The collider is turned off first so that the coin cannot be collected a second time
            // while its sound plays.
            GetComponent<Collider2D>().enabled = false;
			
            audioSource.PlayOneShot(acquired);

			mesh.enabled = false;

			yield return new WaitForEndOfFrame();
            AnalyticsHelper.TrackCoinPickup();
            // The coin stays hidden but present for the length of the clip before being handed
            // back, so the sound on its own AudioSource plays through.
            yield return new WaitForSeconds(acquired.length);
            controller.Return(gameObject, true);

			yield return null;
        }

        public override void Return()
        {
            GetComponent<Collider2D>().enabled = false;
            controller.Return(gameObject, true);
        }

        public override void Initiate()
        {
            GetComponent<Collider2D>().enabled = true;

            // Initiate can run before Start on a pooled coin, so it fetches the animator and mesh
            // itself if they are missing.
            if (anim == null)
            {
                anim = GetComponentInChildren<tk2dSpriteAnimator>();
            }

			if (mesh == null)
			{
				mesh = GetComponentInChildren<MeshRenderer>();
			}

			mesh.enabled = true;

            anim.Play("Coin");
        }
    }
}
