/*
 * Builds an in-game customization menu for one vehicle, plus a colour picker submenu, both styled
 * with the same mod shop title sprite. ModShopMainMenu switches to a scripted camera when it is
 * constructed and restores the earlier rendering camera when it closes. Its InitControls fills the
 * root menu with category buttons that push submenus through AddMenu; those submenus get their
 * items in their OnCreateMenuItems handlers. Most handlers read the vehicle's current state to
 * mark the active option with mod icons, and apply changes straight to the vehicle through native
 * calls. Wheel type and wheel colour previews are rolled back on close unless the player commits a
 * choice. ModShopVehicleColorMenu drives the primary, secondary or neon colour from three 0 to 255
 * sliders.
 */
using GTA;
using System;
using System.Threading.Tasks;


using valsatro.GUI;



using System.Drawing;

using Task = System.Threading.Tasks.Task;
using GTA.Math;
using GTA.Native;





namespace valsatro 
{
    /// <summary>
    /// Root page of the shop for a single vehicle; every submenu it opens is pushed through its own
    /// AddMenu and acts on the same vehicle.
    /// </summary>
    class ModShopMainMenu : BaseMenu
    {
        /// <summary>
        /// The vehicle that every native call in this menu acts on; it is also passed to each
        /// ModShopSlotMenu and ModShopVehicleColorMenu created here.
        /// </summary>
        private Vehicle _vehicle;
        /// <summary>
        /// Camera that was rendering before the constructor enabled the animated camera; OnClose
        /// makes it active again.
        /// </summary>
        private Camera previousCamera;

        public ModShopMainMenu(Vehicle vehicle)
        {
            _vehicle = vehicle;

            this.TitleText = "  ";
            this.TitleFont = GTAFont.Title;

            this.TitleColor = Color.White;
            this.TitleBackground = new SpriteDefinition("SHOPUI_TITLE_CARMOD", "SHOPUI_TITLE_CARMOD");
            this.CustomThemeColor = Color.White;


            this.BlockPlayerInputEntirely = true;

            Function.Call(Hash.REQUEST_ADDITIONAL_TEXT, "MOD_MNU");

            // Mod kit 0 is set once, up front, so that the mod queries and changes made from this
            // menu and its submenus apply to the vehicle.
            Function.Call(Hash.SET_VEHICLE_MOD_KIT, _vehicle, 0);

            
            // Read before EnableCamera so it holds the camera in use before the shop took over,
            // not the animated one.
            this.previousCamera = World.RenderingCamera;


            AnimatedCameraScript.EnableCamera();
            // The offset and rotation are given in the vehicle's local space and converted to
            // world space from where the vehicle stands now; the camera does not follow the
            // vehicle if it later moves.
            AnimatedCameraScript.TransitionToPoint(LORLAVOMath.LocalOffsetToWorldSpace(new Transform(new Vector3(0.5f, -3.5f, 0.5f), new Vector3(-15, 0, 25)), _vehicle), 500);
            AnimatedCameraScript.CameraShake(GTA.CameraShake.Hand, 1.0f);

        }



        /// <summary>
        /// Static helper that places the animated camera at a fixed offset from the given vehicle
        /// (-2.2, 4.0, 1.8, yawed -140 and pitched -20), with a weaker shake of 0.3 against the
        /// constructor's 1.0.
        /// </summary>
        public static void SetDefaultVehicleCameraView(Vehicle v)
        {
            AnimatedCameraScript.EnableCamera();
            Transform t = LORLAVOMath.LocalOffsetToWorldSpace(new Transform(new Vector3(-2.2f, 4.0f, 1.8f), new Vector3(-20, 0, -140)), v);
            AnimatedCameraScript.TransitionToPoint(t, 500);
            AnimatedCameraScript.CameraShake(GTA.CameraShake.Hand, 0.3f);
        }


        /// <summary>
        /// Returns an empty submenu with the same title sprite, colours and input blocking as the
        /// root, so every category page matches it; callers fill it through its OnCreateMenuItems
        /// event.
        /// </summary>
        public BaseMenu CreateLSCMenu()
        {
            BaseMenu menu = new BaseMenu();

            menu.TitleText = "  ";
            menu.TitleFont = GTAFont.Title;
            menu.TitleColor = Color.White;
            menu.TitleBackground = new SpriteDefinition("SHOPUI_TITLE_CARMOD", "SHOPUI_TITLE_CARMOD");
            menu.CustomThemeColor = Color.White;

            menu.BlockPlayerInputEntirely = true;


            return menu;

        }


        /// <summary>
        /// base.OnClose runs first. A stored camera handle of -1 means no scripted camera was
        /// rendering before, so null hands rendering back to the game's own camera; otherwise the
        /// stored camera is restored.
        /// </summary>
        public override void OnClose()
        {
            base.OnClose();
            if (this.previousCamera.Handle == -1)
                World.RenderingCamera = null;
            else
                World.RenderingCamera = this.previousCamera;


            
        }


        /// <summary>
        /// Submenus and many of their buttons are created once here, but each page's items are
        /// added in its OnCreateMenuItems handler, which reads the vehicle when it runs. Root items
        /// appear in call order: the Categories divider, Armor through Grille, Lights, Plate,
        /// Respray, Roll Cage through Transmission, then Turbo and Wheels. Slot buttons appear only
        /// where the vehicle has parts.
        /// </summary>
        public override void InitControls()
        {
            base.InitControls();


            // Snapshot of the vehicle taken once per InitControls; the wheel colour code reuses
            // its ExtraColor1 and ExtraColor2, so those values reflect the vehicle as it was when
            // the controls were built.
            SavedVehicle vehicleData = SavedVehicle.CreateFromVehicle(_vehicle);


            //Categories
            this.AddMenuItem(new Devider("Categories"));


            var repaintMenu = this.CreateLSCMenu();

            Button repaint = new Button("Respray");
            // This only pushes the page; its buttons come from the OnCreateMenuItems handler
            // below.
            repaint.OnPress += (sender, e) =>
            {
                this.AddMenu(repaintMenu);

            };

            repaintMenu.OnCreateMenuItems += (sender, e) =>
            {
                repaintMenu.AddMenuItem(new Devider("Respray"));


                Button primaryColour = new Button("Primary Colour");
                primaryColour.OnPress += (s, ee) =>
                    {
                        // Mode 0 makes the colour menu edit the custom primary colour; mode 1
                        // below edits the secondary one.
                        this.AddMenu(new ModShopVehicleColorMenu(this._vehicle, 0));
                    };

                repaintMenu.AddMenuItem(primaryColour);




                Button secondaryColour = new Button("Secondary Colour");
                secondaryColour.OnPress += (s, ee) =>
                {
                    this.AddMenu(new ModShopVehicleColorMenu(this._vehicle, 1));
                };

                repaintMenu.AddMenuItem(secondaryColour);




            };



            //Plate

            var plateMenu = this.CreateLSCMenu();

            Button setPlate = new Button("Plate");
            setPlate.OnPress += (sender, e) =>
            {
                this.AddMenu(plateMenu);
              
            };

            plateMenu.OnCreateMenuItems += (s, e) =>
            {

                plateMenu.AddMenuItem(new Devider("Plate"));

                Button plateText = new Button("Plate Text");
                plateText.OnPress += (c, e1) =>
                {

                    
                    // The same camera placement as the constructor uses, applied again before the
                    // text prompt.
                    Transform passengerCamTransform = LORLAVOMath.LocalOffsetToWorldSpace(new Transform(new Vector3(0.5f, -3.5f, 0.5f), new Vector3(-15, 0, 25)), _vehicle);
                    AnimatedCameraScript.TransitionToPoint(passengerCamTransform, 500);
                    AnimatedCameraScript.CameraShake(GTA.CameraShake.Hand, 0.3f);

                    // Opens the game's text input, prefilled with the current plate and limited to
                    // 9 characters; only a non-empty result replaces the plate.
                    string result = Game.GetUserInput(this._vehicle.NumberPlate, 9);
                    if (result != "")
                        this._vehicle.NumberPlate = result;
                };


                plateMenu.AddMenuItem(plateText);
            };




            #region advanced options

            #region Lights

            BaseMenu headLightsMenu = this.CreateLSCMenu();
            BaseMenu neonKitsMenu = this.CreateLSCMenu();

            BaseMenu lightsMenu = this.CreateLSCMenu();

            Button lightsButton = new Button("Lights");

            Button headLightsButton = new Button("Headlights");
            Button neonKitsButton = new Button("Neon Kits");



            lightsButton.OnPress += (sender, e) =>
            {
                this.AddMenu(lightsMenu);
            };

            // The headlights and neon kits buttons are created outside this handler, so the same
            // button objects and their OnPress handlers are reused each time the Lights page is
            // built.
            lightsMenu.OnCreateMenuItems += (s, a) =>
            {
                lightsMenu.AddMenuItem(new Devider("Lights"));

                headLightsMenu.AddMenuItem(new Devider("Headlights"));
                neonKitsMenu.AddMenuItem(new Devider("Neon Kits"));


                lightsMenu.AddMenuItem(headLightsButton);

                lightsMenu.AddMenuItem(neonKitsButton);
            };

            #region headLightsButton

            headLightsButton.OnPress += (sender, e) =>
            {
                this.AddMenu(headLightsMenu);
            };

            headLightsMenu.OnCreateMenuItems += (s, a) =>
            {
                headLightsMenu.AddMenuItem(new Devider("Headlights"));


                Button stockLights = new Button("Stock Lights");
                stockLights.OnPress += (c, b) =>
                {
                    // Clears toggle slot 22, then refreshes the page so the mod icon is placed on
                    // the button that matches the new state.
                    Function.Call(Hash.TOGGLE_VEHICLE_MOD, _vehicle, 22, false);
                    headLightsMenu.RefreshControls();
                };
                Button xenonLights = new Button("Xenon Lights");
                xenonLights.OnPress += (c, b) =>
                {
                    Function.Call(Hash.TOGGLE_VEHICLE_MOD, _vehicle, 22, true);
                    headLightsMenu.RefreshControls();
                };


                // Exactly one of the two buttons gets mod icons, chosen by slot 22's state when
                // the items are created: on marks Xenon Lights, off marks Stock Lights.
                if (Function.Call<bool>(Hash.IS_TOGGLE_MOD_ON, _vehicle, 22))
                {
                    xenonLights.AddModIcons();
                }
                else
                {
                    stockLights.AddModIcons();
                }


                headLightsMenu.AddMenuItem(stockLights);
                headLightsMenu.AddMenuItem(xenonLights);
            };

            #endregion


            #region NeonKits

            BaseMenu neonLayoutMenu = this.CreateLSCMenu();
            Button neonLayoutButton = new Button("Neon Layout");
            Button neonColorButton = new Button("Neon Color");

            neonColorButton.OnPress += (c, f) =>
                {
                    // Mode 2 routes the sliders to the neon colour native instead of a vehicle
                    // colour property.
                    this.AddMenu(new ModShopVehicleColorMenu(this._vehicle, 2));
                };


            neonLayoutMenu.OnCreateMenuItems += (s, e) =>
                        {
                            neonLayoutMenu.AddMenuItem(new Devider("Neon Layout"));


                            // The four strip states are read once per build of this page; each
                            // button's handler below captures its own flag.
                            bool leftEnabled = Function.Call<bool>(Hash._IS_VEHICLE_NEON_LIGHT_ENABLED, _vehicle, (int)VehicleNeonLight.Left);
                            bool rightEnabled = Function.Call<bool>(Hash._IS_VEHICLE_NEON_LIGHT_ENABLED, _vehicle, (int)VehicleNeonLight.Right);
                            bool frontEnabled = Function.Call<bool>(Hash._IS_VEHICLE_NEON_LIGHT_ENABLED, _vehicle, (int)VehicleNeonLight.Front);
                            bool backEnabled = Function.Call<bool>(Hash._IS_VEHICLE_NEON_LIGHT_ENABLED, _vehicle, (int)VehicleNeonLight.Back);


                            Button left = new Button("Left");
                            if (leftEnabled)
                            {
                                left.AddModIcons();
                            }
                            left.OnPress += (t, i) =>
                            {

                                // Sends the opposite of the captured state. For example, with the
                                // left strip on, leftEnabled is true, so the press sends false and
                                // turns it off; RefreshControls then lets the page show the
                                // change.
                                Function.Call(Hash._SET_VEHICLE_NEON_LIGHT_ENABLED, _vehicle, (int)VehicleNeonLight.Left, !leftEnabled);
                                neonLayoutMenu.RefreshControls();
                            };
                            neonLayoutMenu.AddMenuItem(left);



                            Button right = new Button("Right");
                            if (rightEnabled)
                            {
                                right.AddModIcons();
                            }
                            right.OnPress += (t, i) =>
                            {
                                Function.Call(Hash._SET_VEHICLE_NEON_LIGHT_ENABLED, _vehicle, (int)VehicleNeonLight.Right, !rightEnabled);
                                neonLayoutMenu.RefreshControls();
                            };

                            neonLayoutMenu.AddMenuItem(right);

                            Button front = new Button("Front");
                            if (frontEnabled)
                            {
                                front.AddModIcons();
                            }
                            front.OnPress += (t, i) =>
                            {
                                Function.Call(Hash._SET_VEHICLE_NEON_LIGHT_ENABLED, _vehicle, (int)VehicleNeonLight.Front, !frontEnabled);
                                neonLayoutMenu.RefreshControls();
                            };

                            neonLayoutMenu.AddMenuItem(front);

                            Button back = new Button("Back");

                            if (backEnabled)
                            {
                                back.AddModIcons();
                            }
                            back.OnPress += (t, i) =>
                                {
                                    Function.Call(Hash._SET_VEHICLE_NEON_LIGHT_ENABLED, _vehicle, (int)VehicleNeonLight.Back, !backEnabled);
                                    neonLayoutMenu.RefreshControls();
                                };

                            neonLayoutMenu.AddMenuItem(back);
                        };



            neonLayoutButton.OnPress += (c, r) =>
                {
                    this.AddMenu(neonLayoutMenu);
                };


            neonKitsButton.OnPress += (sender, e) =>
            {
                this.AddMenu(neonKitsMenu);
            };

            neonKitsMenu.OnCreateMenuItems += (s, e) =>
            {
                neonKitsMenu.AddMenuItem(new Devider("Neon Kits"));
                neonKitsMenu.AddMenuItem(neonLayoutButton);

                neonKitsMenu.AddMenuItem(neonColorButton);

            };

            #endregion


            #endregion



            #region Performance

            BaseMenu turboMenu = this.CreateLSCMenu();
            Button turboButton = new Button("Turbo");
            

            turboButton.OnPress += (sender, e) =>
            {
                this.AddMenu(turboMenu);
            };


            // Mirrors the headlights page using toggle slot 18: None clears it, Turbo Tuning sets
            // it, and the icon marks whichever option matches the current state.
            turboMenu.OnCreateMenuItems += (s, e) =>
                        {
                            turboMenu.AddMenuItem(new Devider("Turbo"));
                            Button none = new Button("None");
                            none.OnPress += (sender1, e1) =>
                            {
                                Function.Call(Hash.TOGGLE_VEHICLE_MOD, _vehicle, 18, false);
                                turboMenu.RefreshControls();
                            };
                            Button turbo = new Button("Turbo Tuning");
                            turbo.OnPress += (sender1, e1) =>
                            {
                                Function.Call(Hash.TOGGLE_VEHICLE_MOD, _vehicle, 18, true);
                                turboMenu.RefreshControls();
                            };


                            if (Function.Call<bool>(Hash.IS_TOGGLE_MOD_ON, _vehicle, 18))
                            {
                                turbo.AddModIcons();
                            }
                            else
                            {
                                none.AddModIcons();
                            }





                            turboMenu.AddMenuItem(none);
                            turboMenu.AddMenuItem(turbo);
                        };


            #endregion


            #region Tires

            #region wheels

            BaseMenu wheelTypeMenu = this.CreateLSCMenu();
           Button wheelTypeButton = new Button("Wheel Type");

           // Wheel type in force when the controls are built. The handlers below share it as the
           // value to restore when a preview is abandoned, and they move it forward when a wheel
           // is selected.
           int originalWheelType = Function.Call<int>(Hash.GET_VEHICLE_WHEEL_TYPE, _vehicle);


            wheelTypeButton.OnPress += (c, t) =>
            {
                // Moves the camera to a side view at wheel height, 2.0 across and 1.0 forward of
                // the vehicle and turned 90 degrees.
                Transform passengerCamTransform = LORLAVOMath.LocalOffsetToWorldSpace(new Transform(new Vector3(2.0f, 1.0f, 0), new Vector3(0,0,90)), _vehicle);
                AnimatedCameraScript.TransitionToPoint(passengerCamTransform, 500);


                this.AddMenu(wheelTypeMenu);
            };
  

            wheelTypeMenu.OnCreateMenuItems += (s, e) =>
            {

                wheelTypeMenu.AddMenuItem(new Devider("Wheel Types"));


                // Each VehicleWheelType name is parsed back to its value, so the button label and
                // the applied type come from the same enum entry.
                foreach (string wheelVal in Enum.GetNames(typeof(VehicleWheelType)))
                {
                    VehicleWheelType wheelTypeEnum = (VehicleWheelType)Enum.Parse(typeof(VehicleWheelType), wheelVal);

                    // Bikes get only BikeWheels, and every other vehicle gets all types except
                    // BikeWheels; for a car, the loop skips that one entry and lists the rest.
                    if ((this._vehicle.Model.IsBike && wheelTypeEnum == VehicleWheelType.BikeWheels) || (!this._vehicle.Model.IsBike && wheelTypeEnum != VehicleWheelType.BikeWheels))
                    {
                        Button wheelTypeSubMenu = new Button(GameHelper.SpaceAfterCaps(wheelVal));
                        wheelTypeSubMenu.OnPress += (t, e1) =>
                        {


                            // Applies the type before opening the slot menu, so the front wheel
                            // parts it lists belong to this type; until a wheel is selected, this
                            // is only a preview.
                            Function.Call(Hash.SET_VEHICLE_WHEEL_TYPE, _vehicle, (int)wheelTypeEnum);


                            ModShopSlotMenu wheelTypeSelectMenu = new ModShopSlotMenu(_vehicle, (int)VehicleMod.FrontWheels, GameHelper.SpaceAfterCaps(wheelVal));
                            wheelTypeSelectMenu.originalWheelType = originalWheelType;

                            // Selecting a wheel commits this type by writing it to
                            // originalWheelType, both here and in the slot menu, so the close
                            // handler below keeps it instead of reverting.
                            wheelTypeSelectMenu.OnSelect += (b, c) =>
                            {

                                originalWheelType = (int)wheelTypeEnum;

                                wheelTypeSelectMenu.originalWheelType = originalWheelType;
                            };

                            wheelTypeSelectMenu.OnMenuClose += (w, r) =>
                            {
                                // Puts the committed type back. For example, with Sport committed,
                                // previewing Muscle and closing without a selection restores
                                // Sport; selecting a Muscle wheel first makes Muscle the committed
                                // type, so it stays.
                                Function.Call(Hash.SET_VEHICLE_WHEEL_TYPE, _vehicle, originalWheelType);


                            };


                            this.AddMenu(wheelTypeSelectMenu);

                        };

                        wheelTypeMenu.AddMenuItem(wheelTypeSubMenu);

                    }


                }






            };


            //--------------

            Button wheelsColorButton = new Button("Wheel Color");
            BaseMenu wheelsColorMenu = this.CreateLSCMenu();

            // Wheel colour is held in extra colour 2; this variable keeps the committed value that
            // closing the page restores.
            int originalWheelColor = vehicleData.ExtraColor2;



            wheelsColorMenu.OnCreateMenuItems += (s, e) =>
                        {
                            wheelsColorMenu.AddMenuItem(new Devider("Wheel Color"));

                            foreach (string colorVal in Enum.GetNames(typeof(VehicleColor)))
                            {
                                VehicleColor colorEnum = (VehicleColor)Enum.Parse(typeof(VehicleColor), colorVal);


                                Button colorButton = new Button(colorVal);



                                // The colour id is stored on the button so the highlight handler
                                // can preview it without parsing the label.
                                colorButton.UserData = (int)colorEnum;

                                wheelsColorMenu.AddMenuItem(colorButton);


                                colorButton.OnPress += (t, e1) =>
                                  {


                                      // A press commits the colour: it becomes the value restored
                                      // on close and is applied at once, alongside extra colour 1
                                      // from the snapshot.
                                      originalWheelColor = (int)colorEnum;
                                      Function.Call(Hash.SET_VEHICLE_EXTRA_COLOURS, _vehicle, vehicleData.ExtraColor1, originalWheelColor);



                                  };


                            }

                            // Highlighting an item previews its colour; items whose UserData is
                            // not an int are skipped.
                            wheelsColorMenu.OnMenuHighlightItem += (h, a) =>
{
    if (wheelsColorMenu.GetSelectedMenuItem().UserData is int)
    {
        Function.Call(Hash.SET_VEHICLE_EXTRA_COLOURS, _vehicle, vehicleData.ExtraColor1, (int)wheelsColorMenu.GetSelectedMenuItem().UserData);
    }

};

                            wheelsColorMenu.OnMenuClose += (t, r) =>
                              {
                                  // Reapplies the last pressed colour, or the snapshot's
                                  // ExtraColor2 if none was pressed, which undoes any preview left
                                  // over from highlighting.
                                  Function.Call(Hash.SET_VEHICLE_EXTRA_COLOURS, _vehicle, vehicleData.ExtraColor1, originalWheelColor);


                              };




                        };




    // Uses the same side camera as the wheel type button before the colour page opens.
    wheelsColorButton.OnPress += (t, e2) =>
      {
          Transform passengerCamTransform = LORLAVOMath.LocalOffsetToWorldSpace(new Transform(new Vector3(2.0f, 1.0f, 0), new Vector3(0, 0, 90)), _vehicle);
          AnimatedCameraScript.TransitionToPoint(passengerCamTransform, 500);


              this.AddMenu(wheelsColorMenu);
      };



            BaseMenu wheelMenu = this.CreateLSCMenu();
            Button wheelButton = new Button("Wheels");


            wheelButton.OnPress += (sender, e) =>
            {
                this.AddMenu(wheelMenu);
            };


            // wheelTypeButton and wheelsColorButton are created once, outside this handler, and
            // are reused whenever the Wheels page is built.
            wheelMenu.OnCreateMenuItems += (s, t) =>
                        {
                            wheelMenu.AddMenuItem(new Devider("Wheels"));

                            wheelMenu.AddMenuItem(wheelTypeButton);
                            wheelMenu.AddMenuItem(wheelsColorButton);
                        };


            #endregion

            #endregion

            #endregion


            //Armor
            AddModSlotMenu(this, VehicleMod.Armor, "Armor");
            //Brakes
            AddModSlotMenu(this, VehicleMod.Brakes, "Brakes");
            //Front Bumper
            AddModSlotMenu(this, VehicleMod.FrontBumper, "Front Bumper");
            //Rear Bumper
            AddModSlotMenu(this, VehicleMod.RearBumper, "Rear Bumper");
            //Engine
            AddModSlotMenu(this, VehicleMod.Engine, "Engine");
            //Exhaust
            AddModSlotMenu(this, VehicleMod.Exhaust, "Exhaust");
            //Fenders
            AddModSlotMenu(this, VehicleMod.Fender, "Fenders");
            //Hood
            AddModSlotMenu(this, VehicleMod.Hood, "Hood");
            //Horn
            AddModSlotMenu(this, VehicleMod.Horns, "Horn");
            //Grille
            AddModSlotMenu(this, VehicleMod.Grille, "Grille");

            // These three buttons land after Grille and before Roll Cage, because their place
            // among the slot buttons is set purely by call order.
            this.AddMenuItem(lightsButton);
            this.AddMenuItem(setPlate);
            this.AddMenuItem(repaint);

            //Roll Cage
            AddModSlotMenu(this, VehicleMod.Frame, "Roll Cage");
            //Roof
            AddModSlotMenu(this, VehicleMod.Roof, "Roof");
            //Skirts
            AddModSlotMenu(this, VehicleMod.SideSkirt, "Skirts");
            //Spoiler
            AddModSlotMenu(this, VehicleMod.Spoilers, "Spoiler");
            //Suspension
            AddModSlotMenu(this, VehicleMod.Suspension, "Suspension");
            //Transmission
            AddModSlotMenu(this, VehicleMod.Transmission, "Transmission");

            this.AddMenuItem(turboButton);
            this.AddMenuItem(wheelButton);


        }




        /// <summary>
        /// Adds a button to this menu that opens a ModShopSlotMenu for the slot, but only if the
        /// vehicle offers at least one part there. For example, a car with zero spoiler parts gets
        /// no Spoiler button.
        /// </summary>
        public void AddModSlotMenu(BaseMenu parentWindow, VehicleMod mod, string buttonText)
        {
            int modCount = Function.Call<int>(Hash.GET_NUM_VEHICLE_MODS, _vehicle, (int)mod);
            if (modCount > 0)
            {
                Button b = new Button(buttonText);
                b.OnPress += (sender, e) =>
                {
                    AddMenu(new ModShopSlotMenu(_vehicle, (int)mod, buttonText));

                };
                AddMenuItem(b);
            }
        }



        
    }




    // Vehicle Color
    class ModShopVehicleColorMenu : BaseMenu
    {
        private Vehicle _vehicle;
        /// <summary>
        /// Chooses which colour the sliders read and write. Values outside 0 to 2 leave the page
        /// without a heading and make slider changes apply nothing.
        /// </summary>
        private int _mode; // 0 = Primary Color, 1 = Secondary Color, 2 = Neon Color

        // Color selection items
        private Slider red;
        /// <summary>
        /// The three channel sliders are kept as fields because colorChanged reads all of them on
        /// every change, whichever one moved.
        /// </summary>
        private Slider green;
        private Slider blue;


        /// <summary>
        /// Applies the shared shop theme and moves the camera to a raised view: 2.0 across, 3.0
        /// forward and 1.5 up from the vehicle, yawed -140 and pitched -20.
        /// </summary>
        public ModShopVehicleColorMenu(Vehicle vehicle, int mode)
        {
            this._vehicle = vehicle;
            this._mode = mode;


            this.TitleText = "  ";
            this.TitleFont = GTAFont.Title;
            this.TitleColor = Color.White;
            this.TitleBackground = new SpriteDefinition("SHOPUI_TITLE_CARMOD", "SHOPUI_TITLE_CARMOD");
            this.CustomThemeColor = Color.White;

            this.BlockPlayerInputEntirely = true;


            Transform passengerCamTransform = LORLAVOMath.LocalOffsetToWorldSpace(new Transform(new Vector3(-2.0f, 3.0f, 1.5f), new Vector3(-20, 0, -140)), _vehicle);
            AnimatedCameraScript.TransitionToPoint(passengerCamTransform, 500);

        }


        override public void InitControls()
        {
            base.InitControls();


            // The snapshot is used only to seed the sliders, so they start at the vehicle's
            // current custom colour for the chosen mode.
            SavedVehicle vehicleData = SavedVehicle.CreateFromVehicle(_vehicle);




            // Each channel runs up to 255 in steps of 10.
            red = new valsatro.GUI.Slider("Red");
            red.MaxValue = 255;
            red.IncrementValue = 10;

            green = new valsatro.GUI.Slider("Green");
            green.MaxValue = 255;

            green.IncrementValue = 10;
            blue = new valsatro.GUI.Slider("Blue");
            blue.MaxValue = 255;
            blue.IncrementValue = 10;


            // The mode picks both the heading and the starting values; for any other mode, the
            // sliders keep their default values.
            if (_mode == 0)
            {
                this.AddMenuItem(new valsatro.GUI.Devider("Primary Color"));
                red.Value = vehicleData.CustomPrimaryColorR;
                green.Value = vehicleData.CustomPrimaryColorG;
                blue.Value = vehicleData.CustomPrimaryColorB;
            }
            else if (_mode == 1)
            {
                this.AddMenuItem(new valsatro.GUI.Devider("Secondary Color"));
                red.Value = vehicleData.CustomSecondaryColorR;
                green.Value = vehicleData.CustomSecondaryColorG;
                blue.Value = vehicleData.CustomSecondaryColorB;
            }
            else if (_mode == 2)
            {
                this.AddMenuItem(new valsatro.GUI.Devider("Neon Color"));
                red.Value = vehicleData.NeonColorR;
                green.Value = vehicleData.NeonColorG;
                blue.Value = vehicleData.NeonColorB;
            }





            // Handlers are attached after the starting values are set, so seeding the sliders
            // cannot reach colorChanged and repaint the vehicle.
            red.ValueChanged += new EventHandler(colorChanged);
            green.ValueChanged += new EventHandler(colorChanged);
            blue.ValueChanged += new EventHandler(colorChanged);

            AddMenuItem(red);
            AddMenuItem(green);
            AddMenuItem(blue);


        }



        /// <summary>
        /// Rebuilds the colour from all three sliders on any change. For example, red 250, green 0
        /// and blue 130 give an opaque colour with those channels, which is written to the primary,
        /// secondary or neon setting according to the mode.
        /// </summary>
        private void colorChanged(object sender, EventArgs e)
        {

            Color c = Color.FromArgb(255, (int)red.Value, (int)green.Value, (int)blue.Value);

            if (_mode == 0)
            {
                _vehicle.CustomPrimaryColor = c;
            }
            else if (_mode == 1)
            {
                _vehicle.CustomSecondaryColor = c;
            }
            else if (_mode == 2)
            {
                // The neon colour native takes the channels as ints, the same 0 to 255 values,
                // not a Color.
                Function.Call(Hash._SET_VEHICLE_NEON_LIGHTS_COLOUR, _vehicle, (int)red.Value, (int)green.Value, (int)blue.Value);
            }

        }


    }
}
