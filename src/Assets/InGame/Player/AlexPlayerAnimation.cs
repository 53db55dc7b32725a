using System;
using UnityEngine;

namespace Assets.InGame.Player
{
    public class AlexPlayerAnimation : IPlayerAnimation
    {
        public String DeathFall
        { 
            get { return "Alex_Fall"; } //'Alex_Fall': falling animation upon colliding with a mine or hitting water
        }

        public String DeathProjectile
        { 
            get{ return "Alex_Projectile"; } //'Alex_Projectile': explode animation upon being hit by red enemy projectile
        }

        public String DeathWater
        { 
            get { return "Alex_Fall"; } //'Alex_Fall': falling animation upon colliding with a mine or hitting water
        }

        public String Walk { 
            get { return "Alex_Walk"; } //'Alex_Walk': ordinary walking animation
        }
    }
}
