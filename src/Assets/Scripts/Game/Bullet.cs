/*
 * A pooled bullet: once fired it flies in a straight line until it hits something, leaves the
 * active zone or outlives its lifetime, and then goes back to its pool by deactivating. It carries
 * its damage and who fired it, so targets take hits only from the other side. A player bullet that
 * hits leaves a spark from the spark pool.
 */
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class Bullet : MonoBehaviour
    {
        public enum BulletOwner
        {
            Player,
            Enemy,
            Turret
        }

        public BulletOwner bulletOwner;

        [SerializeField]
        private float damage = 1f;
        [SerializeField]
        private float lifeTime = 4f;

        private Vector3 velocity;
        private float firedAt;
        private int activeZone;

        private void Awake()
        {
            activeZone = LayerMask.NameToLayer("ActiveZone");
        }

        public void Fire(Vector3 direction, float speed, BulletOwner owner)
        {
            bulletOwner = owner;
            velocity = direction * speed;
            firedAt = Time.time;
            transform.rotation = Quaternion.FromToRotation(Vector3.up, direction);
        }

        public float GetDamage()
        {
            return damage;
        }

        public void OnHit()
        {
            if (bulletOwner == BulletOwner.Player && BulletPoolManager.instance != null)
            {
                GameObject spark = BulletPoolManager.instance.GetUsableSparkParticle();
                spark.transform.position = transform.position;
                spark.SetActive(true);
            }
            gameObject.SetActive(false);
        }

        private void Update()
        {
            transform.position += velocity * Time.deltaTime;
            if (Time.time - firedAt > lifeTime)
            {
                gameObject.SetActive(false);
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.gameObject.layer == activeZone)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
