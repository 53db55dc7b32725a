/*
 * Pooled entity spawned where a tick dies; its Initiate and Return do nothing.
 */
using GarnoLin.Infinity.InGame.Utilities;

public class TickBomb : DynamicEntityBase
{
    public override void Initiate()
    {
    }

    public override void Return()
    {
    }
}
