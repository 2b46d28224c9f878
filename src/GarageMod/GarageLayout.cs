/*
 * Interior layout for garages: the parking slots, plus where the player spawns, exits, manages the
 * garage, and the camera for managing it. Slots start empty, and GarageBuilding.Load supplies ten
 * defaults.
 */
using GTA.Math;
using System.Collections.Generic;

namespace valsatro.GarageMod
{
    public class GarageLayout
    {
        public List<GarageSlot> VehicleSlots = new List<GarageSlot>();

        public Transform PlayerSpawnGarage = new Transform(new Vector3(228.0f, -1003.7f, -99.0f));
        public Transform ExitGaragePoint = new Transform(new Vector3(228.0f, -1006.0f, -100.0f));
        public Transform ManageGaragePoint = new Transform(new Vector3(226.6449f, -975.0273f, -100.0f));
        public Transform ManageGarageCameraTransform = new Transform(new Vector3(228, -975, -96.5f), new Vector3(-15, 0, 180));
    }
}
