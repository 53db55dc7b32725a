/*
 * Names the six bosses a run can meet.
 */
using UnityEngine;

namespace Assets.Scripts.Game
{
    public enum BossToken
    {
        JetpackGeneral,
        CountMosqula,
        Silverfish,
        Eskimouse,
        FalseQueen,
        KingGoo
    }
}
