/*
 * Carries the damage and source of one explosion for the hit handlers that read Damage, and plays
 * its sprite clip when Initialize is called.
 */
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class Explosion : MonoBehaviour
    {
        [SerializeField]
        public tk2dSpriteAnimation AnimationLibrary;
        public int ExplosionClip = 0;

        private tk2dSpriteAnimator animator;

        public float Damage { get; private set; }

        public Source ExplosionSource { get; private set; }

        private void Awake()
        {
            animator = GetComponent<tk2dSpriteAnimator>();
        }

        public void Initialize(float damage, float scale, Source source)
        {
            // The scale is uniform on all three axes.
            transform.localScale = Vector3.one * scale;
            Damage = damage;
            ExplosionSource = source;
            // The tk2dSpriteAnimator is optional; without one, Initialize only sets scale, damage
            // and source.
            if (animator != null)
            {
	            animator.Play(AnimationLibrary.GetClipById(ExplosionClip));
            }
        }

        public enum Source
        {
            Bomb,
            Bullet
        }
    }
}
