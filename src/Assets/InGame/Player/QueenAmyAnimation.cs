/*
 * Gives this character's run and death clip names, reusing the fall clip for water deaths.
 */
namespace Assets.InGame.Player
{
    public class QueenAmyAnimation : IPlayerAnimation
    {
        public string Walk { get { return "Amy_Run"; } }

        public string DeathProjectile { get { return "Amy_Die"; } }

        public string DeathFall { get { return "Amy_Fall"; } }

        public string DeathWater { get { return "Amy_Fall"; } }
    }
}
