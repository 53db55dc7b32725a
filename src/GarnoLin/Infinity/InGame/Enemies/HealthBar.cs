/*
 * Shows an enemy's health as two horizontally scaled sprites. The foreground scale is current
 * health over the value captured at Start, so it jumps on damage. The middle-ground sprite eases
 * from its own scale toward the foreground, leaving a trailing band that shrinks after each hit.
 */
using UnityEngine;
using GarnoLin.Infinity.InGame.Enemy;

namespace GarnoLin.Infinity.InGame.Enemies
{
    public class HealthBar : MonoBehaviour
    {
        EnemyBase enemyBase;
        public tk2dSprite ForegroundSprite;
        public tk2dSprite MiddleGroundSprite;
        float middleGroundDelta;
        float oldCurrHealth;
        float startHealth;

        protected void Start()
        {
            enemyBase = transform.GetComponentInParent<EnemyBase>();
            // Full width means the health present at Start, not a separate maximum.
            startHealth = enemyBase.CurrHealth;
        }

        public void Update()
        {
            // Any health change restarts the catch-up timer; oldCurrHealth starts at 0, so the
            // first frame with nonzero health also resets it.
            if (oldCurrHealth != enemyBase.CurrHealth)
            {
                middleGroundDelta = 0;
                oldCurrHealth = enemyBase.CurrHealth;
            }

            float foregroundHealth = enemyBase.CurrHealth / startHealth;
            if (foregroundHealth < 0) {
                foregroundHealth = 0;
            }

            Vector3 scale = ForegroundSprite.transform.localScale;
            scale.x = foregroundHealth;
            ForegroundSprite.transform.localScale = scale;

            middleGroundDelta += Time.deltaTime;

            // Lerp clamps its factor to 1, so the middle bar meets the foreground at most one
            // second after the last change.
            float middleGroundHealth = Mathf.Lerp(MiddleGroundSprite.transform.localScale.x, ForegroundSprite.transform.localScale.x, middleGroundDelta);
            if (middleGroundHealth < 0)
            {
                middleGroundHealth = 0;
            }
            
            scale = MiddleGroundSprite.transform.localScale;
            scale.x = middleGroundHealth;
            MiddleGroundSprite.transform.localScale = scale;
        }
    }
}
