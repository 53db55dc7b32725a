// This class automatically resets a Tk2D animation whenever its gameObject is disabled to
// the first frame

using UnityEngine;

namespace Assets.Scripts.UI.Widgets
{
    [RequireComponent(typeof(tk2dSpriteAnimator))]
    public class ResetTk2DAnimatorOnDisable : MonoBehaviour
    {
        private tk2dSpriteAnimator anim;

        private void Awake()
        {
            this.anim = this.GetComponent<tk2dSpriteAnimator>();
        }

        private void OnDisable()
        {
            // Frame index 0; anim was cached in Awake, which runs before any OnDisable, and
            // RequireComponent guarantees the animator exists.
            this.anim.SetFrame(0);
        }
    }
}
