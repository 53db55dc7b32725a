using System;

namespace Assets.InGame.Player
{
    public class DorvodorPlayerAnimation : IPlayerAnimation
    {
        public String DeathFall
        {
            get { return "Dorvodor_Fall"; } //'Dorvodor_Fall': falling animation upon colliding with a mine or hitting water
        }

        public String DeathProjectile
        {

            get { return "Dorvodor_Die"; } //'Dorvodor_Die': explode animation upon being hit by red enemy projectile
        }

        public String DeathWater
        {
            get { return "Dorvodor_Fall"; } //'Dorvodor_Fall': falling animation upon colliding with a mine or hitting water
        }

        public String Walk
        {
            get { return "Dorvodor_Run"; } //'Dorvodor_Run': ordinary running animation
        }
    }
}
