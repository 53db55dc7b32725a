using System;
using UnityEngine;

namespace Assets.InGame.Player
{
    public class AlyssaPlayerAnimation : IPlayerAnimation
    {
        public String DeathFall
        {
            get { return "Alyssa_Fall"; } //'Alyssa_Fall': falling animation upon colliding with a mine or hitting water
        }

        public String DeathProjectile
        {

            get { return "Alyssa_Death"; } //'Alyssa_Death': explode animation upon being hit by red enemy projectile
        }

        public String DeathWater
        {
            get { return "Alyssa_Fall"; } //'Alyssa_Fall': falling animation upon colliding with a mine or hitting water
        }

        public String Walk
        {
            get { return "Alyssa_Run"; } //'Alyssa_Run': ordinary running animation
        }
    }
}
