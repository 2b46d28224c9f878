/*
 * A garage management menu with two buttons, Mod Vehicle and Remove Vehicle. Each opens a
 * CarSelectMenu for the garage. Modding opens the mod shop for a vehicle that exists and sits in
 * the garage, and when the mod shop closes the vehicle is saved back into its slot. Removing first
 * asks whether to leave with the vehicle, then asks for confirmation, and either erases the slot
 * or drives the player outside. Sub-menu handlers are attached before or around AddMenu, and the
 * camera returns to the manage view whenever a car select closes.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using valsatro.GUI;
using System;
using System.Threading.Tasks;

namespace valsatro.GarageMod
{
    class SinglePlayerGarageManageMenu : BaseMenu
    {
        Garage _garage;
        /// <summary>
        /// This default is replaced in the constructor by the garage layout's manage camera.
        /// </summary>
        Transform CameraPos = new Transform(new Vector3(228, -975f, -96.5f), new Vector3(-15, 0, 180));

        public SinglePlayerGarageManageMenu(Garage garage)
        {
            TitleText = "Garage";
            TitleFont = GTAFont.Title;
            _garage = garage;
            CameraPos = garage.Layout_Inside.ManageGarageCameraTransform;
            BlockPlayerInputEntirely = true;

            AnimatedCameraScript.EnableCamera();
            // The previous position is set to the target, so the transition starts from the view
            // it ends on.
            AnimatedCameraScript.SetPrevPosition(CameraPos);
            AnimatedCameraScript.TransitionToPoint(CameraPos, Width + 16);
        }

        public override void InitControls()
        {
            base.InitControls();

            var modVehicle = new Button("Mod Vehicle");
            var removeVehicle = new Button("Remove Vehicle");

            // The closures read carSelect.SelectedVehicleIndex when the events fire, not when they
            // are attached.
            modVehicle.OnPress += (object o, EventArgs ev1) =>
            {
                CarSelectMenu carSelect = new CarSelectMenu(_garage);

                carSelect.OnSelectVehicle += (object sender, EventArgs e) =>
                {
                    // Only a vehicle parked in this garage can be modded; any other selection does
                    // nothing.
                    if (_garage.SpawnedVehicles[carSelect.SelectedVehicleIndex].Handle.Exists() &&
                        _garage.SpawnedVehicles[carSelect.SelectedVehicleIndex].State == GarageSpawnedVehicleState.InGarage)
                    {
                        BaseMenu modMenu = new ModShopMainMenu(_garage.SpawnedVehicles[carSelect.SelectedVehicleIndex].Handle);
                        modMenu.OnMenuClose += (object modm, EventArgs modme) =>
                        {
                            // The vehicle is re-saved only if its handle still exists: reset the
                            // camera view, snapshot the vehicle into the matching save slot, then
                            // persist the garage.
                            if (_garage.SpawnedVehicles[carSelect.SelectedVehicleIndex].Handle.Exists())
                            {
                                ModShopMainMenu.SetDefaultVehicleCameraView(_garage.SpawnedVehicles[carSelect.SelectedVehicleIndex].Handle);
                                _garage.VehicleSaves[carSelect.SelectedVehicleIndex] = SavedVehicle.CreateFromVehicle(_garage.SpawnedVehicles[carSelect.SelectedVehicleIndex].Handle);
                                _garage.Save();
                            } 
                        };

                        AddMenu(modMenu);
                    }
                };

                // When the car list closes, the camera moves back to the manage view over 500.
                carSelect.OnMenuClose += (object s, EventArgs f) =>
                {
                    AnimatedCameraScript.TransitionToPoint(CameraPos, 500);
                };

                AddMenu(carSelect);
            };

            removeVehicle.OnPress += (object o, EventArgs ev1) =>
            {
                CarSelectMenu carSelect = new CarSelectMenu(_garage);

                carSelect.OnSelectVehicle += (object sender, EventArgs e) =>
                {
                    // The answer index follows the array order, so 0 is "No" and 1 is "Yes".
                    var confirmation = new ConfirmationMenu(new string[] { "No", "Yes" }, "Once you delete a vehicle\nit's gone forever.");

                    var placeOutside = new ConfirmationMenu(new string[] { "No", "Yes" }, "Do you want to spawn outside\nwith this vehicle?");
                    placeOutside.OnMenuClose += (object ss, EventArgs ee) =>
                    {
                        // The confirmation's close handler is attached only after the first
                        // answer, so one of the two branches decides what "Yes" does.
                        if (placeOutside.Answer == 0)
                        {
                            confirmation.OnMenuClose += (object m, EventArgs n) =>
                            {
                                if (confirmation.Answer == 1)
                                {
                                    _garage.EraseVehicleFromSlot(carSelect.SelectedVehicleIndex, true);
                                    Manager.RefreshAllMenus();
                                }
                            };
                        }

                        else if (placeOutside.Answer == 1)
                        {
                            confirmation.OnMenuClose += (object m, EventArgs n) =>
                            {
                                if (confirmation.Answer == 1)
                                {
                                    // The screen fades out over 500 ms and Script.Wait holds this
                                    // script for that long, so the warp and relocation happen
                                    // behind a black screen.
                                    Game.FadeScreenOut(500);
                                    Script.Wait(500);
                                    // The handle is read before EraseVehicleFromSlot, so
                                    // PlaceVehicleOutside gets the vehicle whatever the erase does
                                    // to the slot.
                                    Vehicle vveh = _garage.SpawnedVehicles[carSelect.SelectedVehicleIndex].Handle;
                                    Game.Player.Character.Task.WarpIntoVehicle(_garage.SpawnedVehicles[carSelect.SelectedVehicleIndex].Handle, VehicleSeat.Driver);
                                    _garage.PlaceVehicleOutside(vveh);
                                    _garage.EraseVehicleFromSlot(carSelect.SelectedVehicleIndex, false);
                                    Script.Wait(250);
                                    Game.FadeScreenIn(500);
                                    // All menus close because the player is now outside in the
                                    // vehicle.
                                    Manager.CloseAllMenus();
                                }
                            };
                        }

                        // The confirmation is added from inside placeOutside's close handler, so
                        // it opens only after the first question.
                        AddMenu(confirmation);
                    };

                    AddMenu(placeOutside);
                };

                AddMenu(carSelect);

                carSelect.OnMenuClose += (object s, EventArgs ev4) =>
                {
                    AnimatedCameraScript.TransitionToPoint(CameraPos, 500);
                };
            };

            // Items appear in the order they are added: Mod Vehicle first, then Remove Vehicle.
            AddMenuItem(modVehicle);
            AddMenuItem(removeVehicle);
        }

        public override void OnClose()
        {
            // A null rendering camera returns the view to the gameplay camera.
            World.RenderingCamera = null;
            base.OnClose();
        }

        public override void Update()
        {
            base.Update();
        }
    }
}
