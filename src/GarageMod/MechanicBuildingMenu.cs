/*
 * Builds the mechanic menu. For each building with a purchased garage it offers a chain of menus,
 * from building to garage to vehicle, that either spawns a stored vehicle or moves an
 * already-spawned one close to the player, then puts it at a road node off screen. It also offers
 * returning all vehicles, a building editor reached through nested menus, and a toggle for network
 * notifications. Update closes the menu whenever the player is inside a garage.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Linq;

namespace valsatro.GarageMod
{
    class MechanicBuildingMenu : valsatro.GUI.BaseMenu
    {
        public MechanicBuildingMenu()
        {
            TitleText = "Mechanic";
            TitleFont = GUI.GTAFont.Title;
        }

        /////////////////////////////////////////////
        ////CODE BELOW IMPLEMENTS WHERE YOU CAN CALL VEHICLES////
        /// ////////////////////////////////////////

        private unsafe Vector2 WorldToScreen(Vector3 world)
        {
            Vector2 s = new Vector2();
            // The native writes normalised screen coordinates straight into s through pointers,
            // which is why the method is unsafe.
            Function.Call(Hash.GET_SCREEN_COORD_FROM_WORLD_COORD, world.X, world.Y, world.Z, &s.X, &s.Y);
            return s;
        }

        private bool IsPointOnScreen(Vector3 v)
        {
            Vector2 screenPos = WorldToScreen(v);
            // A point is on screen only when both coordinates lie strictly between 0 and 1, so
            // values exactly at 0 or 1 count as off screen.
            if (screenPos.X > 0.0f && screenPos.X < 1.0f && screenPos.Y > 0.0f && screenPos.Y < 1.0f)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts from a random point about 10 units from the vehicle and tries the 1st to 39th
        /// closest road nodes in turn. It uses the first node that is neither obscured by a mission
        /// entity nor visible on screen, setting the position, facing the node heading and placing
        /// the vehicle on the ground. If no node qualifies, the vehicle is left where it was.
        /// </summary>
        private void PlaceVehicleOffScreen(Vehicle v)
        {
            Vector3 place;
            OutputArgument outPos = new OutputArgument();
            OutputArgument outHeading = new OutputArgument();
            OutputArgument outNodeFlags = new OutputArgument();

            Vector3 predictedPos = v.Position;
            place = predictedPos.Around(10.0f);
            for (int i = 1; i < 40; i++)
            {
                Function.Call(GTA.Native.Hash.GET_NTH_CLOSEST_VEHICLE_NODE_WITH_HEADING, place.X, place.Y, place.Z, i, outPos, outHeading, outNodeFlags, 1, 3.0f, 0);
                Vector3 p = outPos.GetResult<Vector3>();
                if (Function.Call<bool>(GTA.Native.Hash.IS_POINT_OBSCURED_BY_A_MISSION_ENTITY, p.X, p.Y, p.Z, 5.0f, 5.0f, 5.0f, 0) == false && IsPointOnScreen(p) == false)
                {
                    v.Position = p;
                    v.Rotation = new Vector3(0, 0, outHeading.GetResult<float>());
                    v.PlaceOnGround();
                    break;
                }
            }
        }

        public override void Update()
        {
            base.Update();
            // Closes itself once the player is in a garage, so vehicles cannot be delivered from
            // inside.
            if (SinglePlayerGarageScript.IsPlayerInGarage() == true)
            {
                Close();
            }
        }

        public override void InitControls()
        {
            base.InitControls();
            this.AddMenuItem(new valsatro.GUI.Devider("Deliver from building"));

            foreach (GarageBuilding b in SinglePlayerGarageScript.Buildings)
            {
                // Only buildings with at least one purchased garage get a delivery button.
                if (b.AtLeastOneGaragePurchased == true)
                {
                    valsatro.GUI.Button t = new valsatro.GUI.Button(b.FriendlyName);
                    t.OnPress += new EventHandler(delegate(Object sender, EventArgs args)
                    {
                        SinglePlayerGarageSelectGarageMenu gMenu = new SinglePlayerGarageSelectGarageMenu(b, false);
                        this.AddMenu(gMenu);
                        gMenu.OnSelect += new EventHandler(delegate(Object menuSender, EventArgs menuArgs)
                        {
                            {
                                MechanicVehicleMenu carMenu = new MechanicVehicleMenu(b.Garages[gMenu.SelectedGarageIndex]);
                                carMenu.OnSelect += new EventHandler(delegate(Object e, EventArgs f)
                                {
                                    // A negative index means no stored vehicle was chosen.
                                    if (carMenu.VehicleSaveIndex >= 0)
                                    {
                                        // A new vehicle is spawned only when the slot has no
                                        // spawned entry or its vehicle was destroyed; otherwise
                                        // the existing active vehicle is relocated instead.
                                        if (b.Garages[gMenu.SelectedGarageIndex].SpawnedVehicles[carMenu.VehicleSaveIndex] == null || (b.Garages[gMenu.SelectedGarageIndex].SpawnedVehicles[carMenu.VehicleSaveIndex] != null && b.Garages[gMenu.SelectedGarageIndex].SpawnedVehicles[carMenu.VehicleSaveIndex].State == GarageSpawnedVehicleState.Destroyed))
                                        {
                                            Vehicle v = b.Garages[gMenu.SelectedGarageIndex].VehicleSaves[carMenu.VehicleSaveIndex].CreateCarFromSave();
                                            // Replaces the entry with a fresh Active record that
                                            // holds the handle, so choosing the same vehicle again
                                            // relocates it instead of spawning a duplicate.
                                            b.Garages[gMenu.SelectedGarageIndex].SpawnedVehicles[carMenu.VehicleSaveIndex] = new GarageSpawnedVehicle();
                                            b.Garages[gMenu.SelectedGarageIndex].SpawnedVehicles[carMenu.VehicleSaveIndex].State = GarageSpawnedVehicleState.Active;
                                            b.Garages[gMenu.SelectedGarageIndex].SpawnedVehicles[carMenu.VehicleSaveIndex].Handle = v;
                                            v.IsPersistent = true;
                                            // The search for a node runs around wherever
                                            // CreateCarFromSave placed the vehicle.
                                            PlaceVehicleOffScreen(v);

                                            //Create map blip for the car
                                            Blip pBlip = v.AddBlip();
                                            // Gives the delivered car a yellow personal-vehicle
                                            // blip named after its model.
                                            Function.Call(Hash.SET_BLIP_SPRITE, pBlip.Handle, (int)BlipSprite.PersonalVehicleCar);
                                            pBlip.Color = BlipColor.Yellow;
                                            Function.Call(Hash.SET_BLIP_NAME_FROM_TEXT_FILE, pBlip.Handle, LORLAVONative.GetVehicleModelName(v));
                                            
                                            this.Manager.CloseAllMenus();
                                        }
                                        else
                                        {
                                            // An active vehicle is moved only when it is farther
                                            // than ReDeliverMinDistance; a nearer one stays put
                                            // and the menus stay open.
                                            if (b.Garages[gMenu.SelectedGarageIndex].SpawnedVehicles[carMenu.VehicleSaveIndex].State == GarageSpawnedVehicleState.Active && b.Garages[gMenu.SelectedGarageIndex].SpawnedVehicles[carMenu.VehicleSaveIndex].Handle != null)
                                            {
                                                Vector3 predictedPos = b.Garages[gMenu.SelectedGarageIndex].SpawnedVehicles[carMenu.VehicleSaveIndex].Handle.Position;
                                                if (predictedPos.DistanceTo(Game.Player.Character.Position) > ConstVars.ReDeliverMinDistance)
                                                {
                                                    // The vehicle is first moved within about 10 units
                                                    // of the player, so the off-screen node search runs
                                                    // near them.
                                                    b.Garages[gMenu.SelectedGarageIndex].SpawnedVehicles[carMenu.VehicleSaveIndex].Handle.Position = Game.Player.Character.Position.Around(10.0f);
                                                    this.PlaceVehicleOffScreen(b.Garages[gMenu.SelectedGarageIndex].SpawnedVehicles[carMenu.VehicleSaveIndex].Handle);
                                                    this.Manager.CloseAllMenus();
                                                }
                                            }
                                        }
                                    }
                                });
                                this.AddMenu(carMenu);
                            }
                        });
                    });
                    this.AddMenuItem(t);
                }
            }

            this.AddMenuItem(new valsatro.GUI.Devider("Other"));
            valsatro.GUI.Button returnVehicles = new valsatro.GUI.Button("Return all Vehicles");
            returnVehicles.OnPress += new EventHandler(delegate(Object sender, EventArgs args)
            {
                SinglePlayerGarageScript.ReturnAllVehicles();
            });
            this.AddMenuItem(returnVehicles);

            // The editor button opens a nested menu whose only tool is the shared Edit Building
            // button.
            valsatro.GUI.Button spgEditor = new valsatro.GUI.Button("SPG Editor");
            valsatro.GUI.Button editExistingGarage = new valsatro.GUI.Button("Edit Building");

            editExistingGarage.OnPress += new EventHandler(delegate(Object sender, EventArgs args)
            {
                valsatro.GUI.BaseMenu selectGarageMenu = new valsatro.GUI.BaseMenu();
                // The list of buildings is rebuilt on each refresh, and every button opens the
                // editor for its building on this menu's stack.
                selectGarageMenu.OnCreateMenuItems += new EventHandler(delegate(Object c, EventArgs e)
                {
                    selectGarageMenu.AddMenuItem(new valsatro.GUI.Devider("Select Building"));
                    foreach (GarageBuilding b in SinglePlayerGarageScript.Buildings)
                    {
                        valsatro.GUI.Button bButton = new valsatro.GUI.Button(b.FriendlyName);
                        bButton.OnPress += new EventHandler(delegate(Object i, EventArgs m)
                        {
                            this.AddMenu(new GarageBuildingEditor(b));
                        });
                        selectGarageMenu.AddMenuItem(bButton);
                    }
                });
                this.AddMenu(selectGarageMenu);
            });

            spgEditor.OnPress += new EventHandler(delegate(Object sender, EventArgs args)
            {
                valsatro.GUI.BaseMenu editorMenu = new valsatro.GUI.BaseMenu();
                editorMenu.TitleText = "Building Editor";

                editorMenu.OnCreateMenuItems += new EventHandler(delegate(Object b, EventArgs c)
                {
                    editorMenu.AddMenuItem(new valsatro.GUI.Devider("Tools"));
                    editorMenu.AddMenuItem(editExistingGarage);
                });
                this.AddMenu(editorMenu);
            });
            this.AddMenuItem(spgEditor);

            valsatro.GUI.TickBox netNotifications = new valsatro.GUI.TickBox("Net Notifications");
            // The tick box starts from the saved setting.
            netNotifications.IsChecked = ScriptSettings.Instance.GetBoolean("use_net_notifications");
            // Saves the tick box's current state, clears pending notifications, requests the
            // game-start notifications when the option is on, and then refreshes the menu.
            netNotifications.OnPress += new EventHandler(delegate(Object sender, EventArgs args)
            {
                ScriptSettings.Instance.SetBoolean("use_net_notifications", netNotifications.IsChecked);
                NotificationManager.notifications.Clear();
                if (netNotifications.IsChecked == true)
                {
                    NetNotifications.RequestNetNotifications(NetRequestType.GameStart);
                }
                this.RefreshControls();
            });
            this.AddMenuItem(netNotifications);
        }
    }
}
