/*
 * Gives the animation names a hero supplies for walking and for each death.
 */
namespace Assets.InGame.Player
{
    internal interface IPlayerAnimation
    {
        string DeathFall { get; }

        string DeathWater { get; }

        string DeathProjectile { get; }

        string Walk { get; }
    }
}
