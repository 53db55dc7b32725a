using System;
using UnityEngine;

namespace Assets.InGame.Player
{
    public class AdamPlayerAnimation : IPlayerAnimation
    {
        public String DeathFall
        {
            get { return "Adam_Fall"; } //'Adam_Fall': falling animation upon colliding with a mine or hitting water
        }

        public String DeathProjectile
        {

            get { return "Adam_Die"; } //'Adam_Die': explode animation upon being hit by red enemy projectile
        }

        public String DeathWater
        {
            get { return "Adam_Fall"; } //'Adam_Fall': falling animation upon colliding with a mine or hitting water
        }

        public String Walk
        {
            get { return "Adam_Run"; } //'Adam_Run': ordinary running animation
        }
    }
}
