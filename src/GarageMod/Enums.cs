/*
 * Garage mod enumerations: a spawned vehicle's state and a network request's kind, both with
 * explicit values.
 */
using GTA;
using GTA.Native;
using GTA.Math;
using System.Windows.Forms;
using System.Media;

namespace valsatro.GarageMod
{
    public enum GarageSpawnedVehicleState
    {
        InGarage = 0,
        Active = 1,
        Destroyed = 2
    }

    public enum NetRequestType
    { GameStart = 0, PurchaseProperty = 1, VehicleDestroyed = 2, Ping = 3, RequestSession = 69 };
}
