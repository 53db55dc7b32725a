/*
 * Concrete subclass of the abstract SoundEffectsBase that adds no members of its own.
 */
using Assets.Scripts.SoundEffects;

public class TutorialOverlaySoundEffects : SoundEffectsBase {

}
