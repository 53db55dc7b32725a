/*
 * Lists every enemy and boss kind, plus the two ways an enemy can die.
 */
using UnityEngine;

namespace GarnoLin.Infinity.InGame.Enemy
{
    /// <summary>
    /// Values run from zero in declaration order, so inserting a member renumbers every later one.
    /// </summary>
    [System.Serializable]
    public enum NpcType
    {
        MarchingAnt,
        WorkingAnt,
        SoldierAntBoss,
        Aphid,
        FireAnt,
        SoldierAnt,
        BlackFly,
        BlackBeetle,
        Mosquito,
        Flea,
        Moth,
        Bedbug,
        BasicBeetle,
        BossCountMosqula,
        WorkerBee,
        BossSilverfish,
        Pillbug,
        FireFly,
        RobberFly,
        Wasp,
        Cockroach,
        FalseQueen,
        KingGoo
    };
    public enum NpcCauseOfDeath
    {
        Projectile,
        Pitfall
    }
}
