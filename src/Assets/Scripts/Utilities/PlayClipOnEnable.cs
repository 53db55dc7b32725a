/*
 * Plays a named Animation clip each time the object is enabled and stops and rewinds it on
 * disable, so every enable starts the clip from its beginning.
 */
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    [RequireComponent(typeof(Animation))]
    public class PlayClipOnEnable : MonoBehaviour
    {
        [SerializeField] private string clipName;
        private Animation anim;

        private void Awake()
        {
            this.anim = this.GetComponent<Animation>();
        }

        private void OnEnable()
        {
            this.anim.Play(this.clipName);
        }

        private void OnDisable()
        {
            this.anim.Stop();
            this.anim.Rewind();
        }
    }
}
