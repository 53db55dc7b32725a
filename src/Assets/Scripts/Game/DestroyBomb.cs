/*
 * Waits until the attached Animation stops playing, publishes a WaitForBombMessage with true, and
 * then destroys its own GameObject.
 */
using System.Collections;
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace Assets.Scripts.Game
{
    [RequireComponent(typeof(Animation))]
    public class DestroyBomb : MonoBehaviour
    {
        private Animation anim;

        private void Awake()
        {
            anim = GetComponent<Animation>();
        }

        private void Start()
        {
            StartCoroutine(DestroyAfterAnimation());
        }

        public IEnumerator DestroyAfterAnimation()
        {
            // If the Animation is missing, the loop exits at once and the message and destroy
            // happen right away.
            while (anim != null && anim.isPlaying)
            {
                yield return new WaitForEndOfFrame();

            }
            MessageBus.Instance.PublishMessage(new WaitForBombMessage(true));
            Destroy(gameObject);
        }
    }
}
