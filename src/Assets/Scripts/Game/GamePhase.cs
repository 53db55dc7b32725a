/*
 * Names the run's phases: normal running, boss fight and lightspeed.
 */
using UnityEngine;

namespace Assets.Scripts.Game
{
    public enum GamePhase
    {
        Normal,
        BossFight,
        Lightspeed
    }
}
