/*
 * Lists the zone names a run can use, starting with Pilot.
 */
using UnityEngine;

namespace GarnoLin.Infinity.InGame
{
    public enum ZoneName
    {
        Pilot,
        Bedroom,
        Bathroom,
        Kitchen,
        Garden,
        Garage,
        WideLivingRoom
    }
}
