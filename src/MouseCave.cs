/*
 * Hides this object when it leaves a collider on the ActiveZone layer, or when an object on the
 * Explosion or Player layer touches it by trigger or by collision.
 */
using GarnoLin.Infinity.InGame.Enemy;
using UnityEngine;

public class MouseCave : MonoBehaviour
{
    public virtual void OnTriggerExit2D(Collider2D other)
    {
        // Layer names are looked up by string on each event.
        if (other.gameObject.layer == LayerMask.NameToLayer("ActiveZone"))
        {
            gameObject.SetActive(false);
        }
    }
    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Explosion") || other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            gameObject.SetActive(false);
        }

    }
    protected virtual void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Explosion") || other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            gameObject.SetActive(false);
        }
    }
}
