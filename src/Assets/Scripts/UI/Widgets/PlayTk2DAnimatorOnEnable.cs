// This class automatically plays a Tk2D animation whenever its gameObject is reenabled

using UnityEngine;

namespace Assets.Scripts.UI.Widgets
{
    [RequireComponent(typeof(tk2dSpriteAnimator))]
    public class PlayTk2DAnimatorOnEnable : MonoBehaviour
    {
        private tk2dSpriteAnimator anim;

        private void Awake()
        {
            // RequireComponent guarantees the animator exists, and Awake runs before the first
            // OnEnable, so anim is set when OnEnable plays.
            this.anim = this.GetComponent<tk2dSpriteAnimator>();
        }

        private void OnEnable()
        {
            this.anim.Play();
        }
    }
}
