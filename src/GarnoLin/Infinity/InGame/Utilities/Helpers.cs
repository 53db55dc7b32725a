/*
 * Coroutine helpers that wait for Unity or tk2d animations to end and fade a tk2d sprite's alpha.
 * Each is an IEnumerator for StartCoroutine that yields once per frame until its condition holds;
 * the waits then run an optional callback. The tk2d waits log under the name Helpers, which
 * Logger's default LogSources list filters out.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Assets.Utilities;

namespace GarnoLin.Infinity.InGame.Utilities
{
    public class Helpers
    {
        public static IEnumerator WaitOnAnimation(tk2dSpriteAnimator spriteAnim, string animName, Action callback = null)
        {
            var animDone = false;
            // Assigning rather than adding replaces any existing completion handler. The lambda
            // captures animDone, and if the event never fires, the loop below never ends.
            spriteAnim.AnimationCompleted = (tk2dSpriteAnimator tk2dSpriteAnimator, tk2dSpriteAnimationClip tk2dSpriteAnimationClip) => { animDone = true; };
            spriteAnim.Play(animName);
            Logger.Log("Helpers", "WaitOnAnimation", "Started waiting for animation: " + animName, Logger.Level.Verbose);
            while (!animDone)
            {
                yield return null;
            }

            if (callback != null)
            {
                callback();
            }
            Logger.Log("Helpers", "WaitOnAnimation", "Animation: " + animName + " finished", Logger.Level.Verbose);
        }

        public static IEnumerator WaitOnAnimation(tk2dSpriteAnimator spriteAnim, tk2dSpriteAnimationClip clip, Action callback = null)
        {
            var animDone = false;
            spriteAnim.AnimationCompleted = (tk2dSpriteAnimator tk2dSpriteAnimator, tk2dSpriteAnimationClip tk2dSpriteAnimationClip) => { animDone = true; };
            spriteAnim.Play(clip);
            Logger.Log("Helpers", "WaitOnAnimation", "Started waiting for animation: " + clip.name, Logger.Level.Verbose);
            while (!animDone)
            {
                // Unity treats a plain value such as 1 like null and waits one frame.
                yield return 1;
            }
            if (callback != null)
            {
                callback();
            }
            Logger.Log("Helpers", "WaitOnAnimation", "Animation: " + clip.name + " finished", Logger.Level.Verbose);
        }

        public static IEnumerator WaitOnAnimation(Animation anim, Func<bool> interrupt, Action callback = null)
        {
            // A null or stopped Animation skips the loop. interrupt is polled each frame and can
            // end the wait early, and the callback runs either way.
            while (anim != null && anim.isPlaying)
            {
                if (interrupt())
                {
                    break;
                }
                yield return null;
            }

            if (callback != null)
            {
                callback();
            }
            yield return null;
        }

        public static IEnumerator Fade(tk2dBaseSprite sprite, float startAlpha, float targetAlpha, float duration)
        {
            var delta = 0f;

            while (delta < 1)
            {
                // delta is the fraction of duration elapsed: 0.5 seconds at 60 fps adds about
                // 0.033 per frame, finishing in about 30 frames.
                delta += Time.deltaTime / duration;

                // Lerp clamps t to 1, so the final overshooting step lands exactly on targetAlpha.
                var a = Mathf.Lerp(startAlpha, targetAlpha, delta);
                // Color is a struct, so the edited copy must be written back to take effect.
                var c = sprite.color;
                c.a = a;
                sprite.color = c;

                yield return new WaitForEndOfFrame();
            }
        }
    }
}
