/*
 * Lists the purchased garages of a building, each button's UserData holding its garage index. A
 * second menu, drawn to the right every frame, is rebuilt whenever the highlight moves and shows
 * the highlighted garage's vehicle slots. The building camera is enabled on open when changeCamera
 * is true, and disabled on close.
 */
using GTA.Native;
using valsatro.GUI;
using System;
using System.IO;

namespace valsatro.GarageMod
{
    class SinglePlayerGarageSelectGarageMenu : BaseMenu
    {
        GarageBuilding _building;
        BaseMenu vehicleList;

        public SinglePlayerGarageSelectGarageMenu(GarageBuilding building, bool changeCamera = true)
        {
            _building = building;

            // The title is FriendlyName with any extension and directory part removed.
            TitleText = Path.GetFileNameWithoutExtension(building.FriendlyName);
            TitleFont = GTAFont.Title;
            BlockPlayerInputEntirely = true;

            if (changeCamera)
            {
                AnimatedCameraScript.EnableCamera();
                AnimatedCameraScript.SetPrevPosition(building.Layout_Outside.SelectGarageCameraView);
                AnimatedCameraScript.TransitionToPoint(building.Layout_Outside.SelectGarageCameraView, 500);
            }

            vehicleList = new BaseMenu();

            vehicleList.OnCreateMenuItems += (object sender, EventArgs e) =>
            {
                var garage = _building.Garages[(int)GetSelectedMenuItem().UserData];
                if (GetSelectedMenuItem().UserData is int)
                {
                    // The garage's name header is added only when the highlighted item carries an
                    // int index.
                    vehicleList.AddMenuItem(new Devider(garage.FriendlyName));
                }

                for (int i = 0; i < garage.Layout_Inside.VehicleSlots.Count; i++)
                {
                    // A null save marks an empty slot. Otherwise the text is the vehicle's GXT
                    // name plus its plate without spaces, such as " [AB12CD]", and " (Active)"
                    // when that vehicle is spawned and active.
                    if (garage.VehicleSaves[i] != null)
                    {
                        string text = LORLAVONative.GetGXTString(((VehicleHash)garage.VehicleSaves[i].VehicleHash).ToString(), false);
                        text += " [" + garage.VehicleSaves[i].NumberPlate.Replace(" ", "") + "]";

                        if (garage.SpawnedVehicles[i] != null && garage.SpawnedVehicles[i].State == GarageSpawnedVehicleState.Active)
                        {
                            text += " (Active)";
                        }

                        vehicleList.AddMenuItem(new Label(text));
                    }
                    else
                    {
                        vehicleList.AddMenuItem(new Label("Empty Slot"));
                    }
                }
            };

            // Every highlight change rebuilds the side list for the newly highlighted garage.
            OnMenuHighlightItem += (object sender, EventArgs e) => 
            {
                vehicleList.RefreshControls();
            };
        }

        public int SelectedGarageIndex
        {
            get
            {
                // The Devider and any item without an int index give -1.
                if (GetSelectedMenuItem().UserData is int)
                {
                    return (int)GetSelectedMenuItem().UserData;
                }

                return -1;
            }
        }

        public override void InitControls()
        {
            base.InitControls();

            AddMenuItem(new Devider("Select Garage"));


            for (int i = 0; i < _building.Garages.Count; i++)
            {
                // Only purchased garages get a button, and each stores its original index i. For
                // example, if garages 0 and 2 are bought, the buttons carry 0 and 2.
                if (_building.Garages[i].IsPurchased)
                {
                    var garageItem = new Button(_building.Garages[i].FriendlyName);
                    garageItem.UserData = i;
                    AddMenuItem(garageItem);
                }
            }
        }

        public override void OnClose()
        {
            AnimatedCameraScript.DisableCamera();
            base.OnClose();
        }

        public override void Update()
        {
            base.Update();

            // The side list is placed 16 pixels right of this menu's width on each update before
            // it is drawn.
            vehicleList.WindowPosition.X = Width + 16;
            vehicleList.DrawMenu();
        }
    }
}
