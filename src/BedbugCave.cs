/*
 * A pooled cave entity spawned by digging bedbugs. Its Initiate and Return overrides do nothing.
 */
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Utilities;
using Assets.InGame.Enemies;
using Assets.Utilities;
using UnityEngine;

public class BedbugCave : DynamicEntityBase
{

    public override void Initiate()
    {

    }

    public override void Return()
    {

    }

}
