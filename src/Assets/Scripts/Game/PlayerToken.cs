/*
 * Names the seven playable heroes in a fixed order.
 */
using UnityEngine;

namespace Assets.Scripts.Game
{
    public enum PlayerToken
    {
        Alex,
        Alyssa,
        Adam,
        Dorvodor,
        AnToni,
        Amy,
        Dove
    }
}
