/*
 * Builds a vehicle picker for one garage. Each non-null save gets a button named from its model
 * and number plate, and pressing one stores that save's index in VehicleSaveIndex for the code
 * that opened the menu.
 */
using System;
using GTA;
using GTA.Native;
using GTA.Math;
using valsatro.GUI;

namespace valsatro.GarageMod
{
    /// <summary>
    /// Lists stored vehicles; VehicleSaveIndex stays -1 until a vehicle is picked. A vehicle already
    /// out is picked too, so the caller can bring it closer.
    /// </summary>
    class MechanicVehicleMenu : BaseMenu
    {
        Garage _garage;

        public int VehicleSaveIndex = -1;
        public string errorMessage = "";

        public MechanicVehicleMenu(Garage g)
            : base()
        {
            _garage = g;
            this.TitleText = "Select Vehicle";
            this.TitleFont = GTAFont.Title;

            // Any highlight change clears the error text and rebuilds the list, so the message
            // shown after a press goes away once the user moves on.
            OnMenuHighlightItem += (a, b) =>
            {
                errorMessage = "";
                RefreshControls();
            };
        }
        public override void InitControls()
        {
            base.InitControls();

            for (int i = 0; i < _garage.VehicleSaves.Length; i++)
            {
                // Null saves get no button, so button order doesn't match save indices. Each
                // handler captures its own index c instead.
                if (_garage.VehicleSaves[i] != null)
                {
                    Button vehicleButton = new Button(LORLAVONative.GetGXTString(((VehicleHash)_garage.VehicleSaves[i].VehicleHash).ToString(), true));
                    // Spaces are stripped from the plate, so "AB 12 CD" is shown as "[AB12CD]".
                    vehicleButton.Text += " [" + _garage.VehicleSaves[i].NumberPlate.Replace(" ", "") + "]";

                    // SpawnedVehicles is indexed with the same i, so it must be at least as long
                    // as VehicleSaves.
                    if (_garage.SpawnedVehicles[i] != null && _garage.SpawnedVehicles[i].State ==  GarageSpawnedVehicleState.Active)
                    {
                        vehicleButton.Enabled = false;
                        vehicleButton.Text += " (Active)";
                        int c = i;
                        vehicleButton.OnPress += (a, b) =>
                        {
                            VehicleSaveIndex = c;
                            // The rebuilt list shows this text through AddMenuInfo at its end.
                            errorMessage = "Vehicle is too close.";
                            RefreshControls();
                        };
                    }
                    else
                    {
                        int c = i;
                        vehicleButton.OnPress += (a, b) =>
                        {
                            VehicleSaveIndex = c;
                        };
                    }

                    this.AddMenuItem(vehicleButton);
                }
            }

            if (errorMessage != "")
            {
                this.AddMenuInfo(errorMessage);
            }
        }
    }
}
