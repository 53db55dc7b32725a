/*
 * Lists the ways a run can end in the player's death.
 */
using UnityEngine;

namespace GarnoLin.Infinity.InGame.Player
{
    public enum CauseOfDeath
    {
        Pitfall,
        Obstacle,
        FatalObstacle,
        Projectile,
        EnemyCollision,
        Water
    };
}
