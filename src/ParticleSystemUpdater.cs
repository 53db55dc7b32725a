/*
 * Advances this object's particle system by hand each frame using unscaled time, so it keeps
 * playing while scaled time is stopped, and stops and clears it once its time reaches its
 * duration.
 */
using UnityEngine;
using Assets.Utilities;
using Logger = Assets.Utilities.Logger;

public class ParticleSystemUpdater : MonoBehaviour
{
    private ParticleSystem system;

    private void Start()
    {
        system = GetComponent<ParticleSystem>();
    }

    private void Update()
    {
        if (!system.isStopped)
        {
            Logger.Log("ParticleSystemUpdater", "Update", "animation delta: " + Time.unscaledDeltaTime, Logger.Level.Verbose);
            // animations are paused so deltaTime is zero, use unscaledDeltaTime to force it update
            system.Simulate(Time.unscaledDeltaTime, true, false);
            Logger.Log("ParticleSystemUpdater", "Update", "system.time: " + system.time + " system.duration " + system.duration, Logger.Level.Verbose);

            // Stop(true) and Clear(true) also act on child systems, so remaining particles vanish
            // at once instead of fading out.
            if (system.time >= system.duration)
            {
                system.Stop(true);
                system.Clear(true);
            }
        }
    }
}
