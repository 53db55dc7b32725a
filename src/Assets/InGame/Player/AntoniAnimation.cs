using System;

namespace Assets.InGame.Player
{
    public class AntoniAnimation : IPlayerAnimation
    {
        public String DeathFall
        {
            get { return "Antoni_Fall"; } //'Antoni_Fall': falling animation upon colliding with a mine or hitting water
        }

        public String DeathProjectile
        {

            get { return "Antoni_Die"; } //'Antoni_Die': explode animation upon being hit by red enemy projectile
        }

        public String DeathWater
        {
            get { return "Antoni_Fall"; } //'Antoni_Fall': falling animation upon colliding with a mine or hitting water
        }

        public String Walk
        {
            get { return "Antoni_Run"; } //'Antoni_Run': ordinary running animation
        }
    }
}
