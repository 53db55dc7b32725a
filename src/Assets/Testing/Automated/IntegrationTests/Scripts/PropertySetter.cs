/*
 * Runs FireEvent once, after a real-time delay counted from Start, so a subclass can push one test
 * value into its target.
 */
using UnityEngine;

namespace Assets.Testing.Automated.IntegrationTests.Scripts
{
    public abstract class PropertySetter : MonoBehaviour
    {
        private float threshold;
        [SerializeField]
        private float delay = .01F;
        private bool fired = false;

        protected virtual void Start()
        {
            // For example, with delay .01 and Start at 3.2 seconds, the first frame after 3.21
            // fires. A subclass overriding Start must call this base, or threshold stays 0 and it
            // fires on the first frame.
            threshold = Time.realtimeSinceStartup + delay;
        }

        private void Update()
        {
            if (Time.realtimeSinceStartup > threshold && !fired)
            {
                FireEvent();
            }
        }

        protected virtual void FireEvent()
        {
            // Overrides must call this base. Without it, fired stays false and Update calls
            // FireEvent again every frame.
            fired = true;
        }
    }
}
