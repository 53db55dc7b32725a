/*
 * Remembers whether the player last ran sideways into a pitfall or water, and on an accepted
 * continue shifts the player pushbackAmount units away from that contact. Contact with anything
 * else clears the stored push, and so does a trigger from an enemy, or from a bullet owned by an
 * enemy or turret.
 */
using GarnoLin.Infinity.InGame.Player;
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace Assets.Scripts.Game.Player
{
    [RequireComponent(typeof(Collider2D))]
    public class PushBackFromPitfallOnRevive : MonoBehaviour
    {
        [SerializeField]
        private float pushbackAmount = 1f;

        private int pitfallLayer;
        private int waterLayer;
        private int projectileLayer;
        private int enemyLayer;
        private Collider2D coll;
        private bool needsPushback;
        private Vector2 direction;

        private void Awake()
        {
            pitfallLayer = LayerMask.NameToLayer("Pitfall");
            waterLayer = LayerMask.NameToLayer("Water");
            projectileLayer = LayerMask.NameToLayer("Projectile");
            enemyLayer = LayerMask.NameToLayer("Enemy");
            coll = GetComponent<Collider2D>();
        }

        private void Start()
        {
            Assets.Utilities.MessageBus.MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void OnDestroy()
        {
            Assets.Utilities.MessageBus.MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void ProcessSystemEvents(Message msg)
        {
            if (msg is ContinueMessage && needsPushback && (msg as ContinueMessage).WillContinue)
            {
                var offset = direction * pushbackAmount;
                transform.position += new Vector3(offset.x, offset.y);
            }
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            // The contacts are walked in order and each one overwrites the result, so the last
            // contact decides.
            if (collision.gameObject.layer == pitfallLayer || collision.gameObject.layer == waterLayer)
            {
                foreach (var contactPoint in collision.contacts)
                {
                    var contact = contactPoint.point;
                    Vector2 position = transform.position;
                    // The offset is measured from the collider's centre (position plus collider
                    // offset).
                    var diff = contact - (position + coll.offset);

                    // Only mostly horizontal contacts count. For example, a diff of (1.2, 0.1) has
                    // |y| < |x|, so the push is -diff normalized, about (-1, -0.08).
                    if (Mathf.Abs(diff.y) < Mathf.Abs(diff.x))
                    {
                        needsPushback = true;
                        direction = -1 * diff.normalized;
                    }
                    else
                    {
                        needsPushback = false;
                        direction = Vector2.zero;
                    }
                }
            }
            else 
            {
                needsPushback = false;
                direction = Vector2.zero;
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.layer == projectileLayer)
            {
                var bullet = other.GetComponent<Bullet>();
                // Being hit by an enemy or turret bullet cancels the pitfall push. Player bullets
                // leave it unchanged.
                if (bullet.bulletOwner == Bullet.BulletOwner.Enemy || bullet.bulletOwner == Bullet.BulletOwner.Turret)
                {
                    needsPushback = false;
                    direction = Vector2.zero;
                }
            }
            else if (other.gameObject.layer == enemyLayer)
            {
                needsPushback = false;
                direction = Vector2.zero;
            }
        }
    }
}
