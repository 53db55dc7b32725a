/*
 * Maps the dove character's run and three death cases to fixed clip names, with falling and water
 * deaths sharing one clip.
 */
namespace Assets.InGame.Player
{
    public class PrincessDoveAnimation : IPlayerAnimation
    {
        public string Walk { get { return "Dove_Run"; } }
        
        public string DeathProjectile { get { return "Dove_Die"; } }

        public string DeathFall { get { return "Dove_Fall"; } }

        public string DeathWater { get { return "Dove_Fall"; } }
    }
}
