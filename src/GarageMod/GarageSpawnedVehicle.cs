/*
 * Pairs a spawned vehicle handle with its garage state.
 */
using GTA;

namespace valsatro.GarageMod
{
    public class GarageSpawnedVehicle
    {
        public GarageSpawnedVehicleState State;
        public Vehicle Handle;
    }
}
