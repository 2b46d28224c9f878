/*
 * Represents one building that holds several purchasable garages, and handles what the player does
 * with it in the world each frame. Load reads the building directory's two layout XML files, with
 * generated defaults that include ten vehicle slots, and turns each subdirectory into a Garage.
 * Init then initialises every garage, enables the interiors and creates the sale sign and blip.
 * Update, called each frame with the window manager, hides or restores the blip around missions
 * and recreates the sign when the player comes into range. It also updates each garage and opens
 * the purchase or garage-selection menus at the sign and entrance markers. SaveBuilding writes
 * everything back and rebuilds the sign and blip.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace valsatro.GarageMod
{
    class GarageBuilding
    {
        public GarageBuilding() { }

        /// <summary>
        /// Garages in the order their subdirectories were listed at load; menu UserData values and
        /// SelectedGarageIndex are indexes into this list.
        /// </summary>
        public List<Garage> Garages = new List<Garage>();
        public GarageLayout Layout_Inside = new GarageLayout();
        public GarageOutsideLayout Layout_Outside = new GarageOutsideLayout();
        /// <summary>
        /// Distance from the entrance point inside which the player counts as near the building;
        /// entering it recreates the sale sign prop.
        /// </summary>
        public float BuildingRangeRadius = 50.0f;

        /// <summary>
        /// Null while a mission is active, because Update removes it then and recreates it once the
        /// mission ends.
        /// </summary>
        public Blip GarageBlip;
        /// <summary>
        /// Building directory: the layout XML files are read from and written inside it, and its
        /// last path segment becomes FriendlyName.
        /// </summary>
        public String SavePath;
        public Prop mForSaleSignProp;
        bool isPlayerInBuildingRange = false;
        /// <summary>
        /// Holds the range result from the previous Update so the frame where the player first
        /// enters range can be detected.
        /// </summary>
        public bool isPlayerInBuildingRangePrevious = false;

        public String FriendlyName
        {
            get {
                // Takes the last segment of the directory path, for example "downtown" from
                // ".../downtown", and passes it to GameHelper.CapitalizeText for display.
                return GameHelper.CapitalizeText(Path.GetFileNameWithoutExtension(SavePath));
            }
        }

        public void Init()
        {
            // Garages are initialised before the props and blip are built, because the blip sprite
            // depends on their purchase state.
            foreach (var t in Garages) { t.Init(); }
            LoadInteriors();
            ReInitBuilding();
        }

        public bool AtLeastOneGaragePurchased
        {
            get {
                // True when any garage is purchased; false for an empty list.
                return Garages.Exists(x => x.IsPurchased == true);
            }
        }

        public void CreateGarageBlips()
        {
            // Removing the old blip first keeps a single blip, since ReInitBuilding,
            // DoGaragePurchase and Update all call this.
            if (GarageBlip != null) { GarageBlip.Remove(); }
            // The sprite differs depending on whether anything here is owned, and only the owned
            // case gets the configured blip colour.
            if (AtLeastOneGaragePurchased == true)
            {
                GarageBlip = World.CreateBlip(Layout_Outside.EnterGaragePoint.Position);
                Function.Call(Hash.SET_BLIP_SPRITE, GarageBlip.Handle, 357);
                GarageBlip.Color = ConstVars.GarageBlipColor;
                GarageBlip.IsShortRange = true;
            }
            else
            {
                GarageBlip = World.CreateBlip(Layout_Outside.EnterGaragePoint.Position);
                Function.Call(Hash.SET_BLIP_SPRITE, GarageBlip.Handle, 369);
                GarageBlip.IsShortRange = true;
            }
        }

        public void ReInitBuilding()
        {
            CreateGarageProps();
            CreateGarageBlips();
        }

        public void CreateGarageProps()
        {            
            // Deleting the previous sign first keeps a single prop, since this runs again every
            // time the player enters range.
            if (mForSaleSignProp != null) { mForSaleSignProp.Delete(); }
            // A zero position is the default Transform and means no sign is configured, so no prop
            // is created.
            if (Layout_Outside.ForSaleSignTransform.Position != Vector3.Zero)
            {
                mForSaleSignProp = World.CreateProp(new Model("prop_forsale_dyn_01"), Layout_Outside.ForSaleSignTransform.Position, Layout_Outside.ForSaleSignTransform.Rotation, false, true);
                // Marked persistent so the game does not despawn the sign on its own.
                mForSaleSignProp.IsPersistent = true;
            }
        }

        public void SaveBuilding()
        {
            foreach (var m in Garages) { m.Save(); }
            // Layouts are written after the garages have saved, and ReInitBuilding then redraws
            // the sign and blip so edited positions show immediately.
            GameHelper.SaveClassToFile<GarageLayout>(Layout_Inside, SavePath + "\\layout.xml");
            GameHelper.SaveClassToFile<GarageOutsideLayout>(Layout_Outside, SavePath + "\\layout_outside.xml");
            ReInitBuilding();
        }

        public void LoadInteriors()
        {
            // Finds each interior by name at the given coordinate and enables it; this runs again
            // before every teleport inside.
            LORLAVONative.EnableInterior(LORLAVONative.SearchForInterior(new Vector3(173.1176f, -1003.2789f, -100f), "v_garages"));
            LORLAVONative.EnableInterior(LORLAVONative.SearchForInterior(new Vector3(199.9715f, -999.6678f, -100f), "v_garagem"));
        }
        
        /// <summary>
        /// Runs synchronously on the script thread: it marks the garage purchased, redraws the
        /// blip, plays the purchase sound, and plays a blocking camera cutscene with help texts
        /// before returning control to the player.
        /// </summary>
        public void DoGaragePurchase(Garage g)
        {
            g.Purchase(false);
            CreateGarageBlips();

            // Yields frame by frame until the audio bank request reports it has loaded, so the
            // purchase sound can play.
            while (Function.Call<Int32>(Hash.REQUEST_SCRIPT_AUDIO_BANK, "HUD_PROPERTY", 0) == 0) { Script.Yield(); }
            Function.Call(Hash.DISPLAY_RADAR, false);
            Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "PROPERTY_PURCHASE_SMALL", "HUD_PROPERTY_SOUNDSET", 1);

            Game.Player.CanControlCharacter = false;
            // Milliseconds spent at each cutscene point, found by spreading the total length
            // evenly over the points; for example, 17 s over 4 points gives 17000 / 4 = 4250 ms
            // each.
            int cameraTransitionTime = (int)(1000*Layout_Outside.PurhaseGarageCutscene1Length) / Layout_Outside.PurchaseGarageCutscenePoints1.Count;
            AnimatedCameraScript.TransitionToPointList(Layout_Outside.PurchaseGarageCutscenePoints1.ToArray(), cameraTransitionTime, 0);
            AnimatedCameraScript.EnableCamera();
            AnimatedCameraScript.CameraShake(CameraShake.Hand, 1.0f);
            // Integer division can shorten the total slightly; for example, 3 points give 5666 ms
            // each and a total of 16998 ms.
            int cutscenetime = Layout_Outside.PurchaseGarageCutscenePoints1.Count * cameraTransitionTime;
            String[] info = { "You can now store vehicles found all over San Andreas.", "Find your Garages at any time by looking for ~HUD_COLOUR_YELLOW~~BLIP_GARAGE~ ~s~marked on your hud.", "To have Vehicles delivered to you, press " + ScriptSettings.Instance.GetValue("open_mechanic_menu_key") + " to open the Mechanic Menu."};            
            // Each help message gets an equal share of the cutscene, and Script.Wait blocks so
            // they appear one after another; three messages over 17000 ms show for 5666 ms each.
            for(int i=0; i<info.Length; i++) { 
                LORLAVONative.ShowHelp(info[i], true, cutscenetime/info.Length);
                Script.Wait(cutscenetime / info.Length);
            }
            // Control, camera and radar are restored only after the last help message has
            // finished.
            Game.Player.CanControlCharacter = true;
            AnimatedCameraScript.DisableCamera();
            Function.Call(Hash.DISPLAY_RADAR, true);

            // Either requests the purchase notifications from the network service or shows two
            // local notifications at 400 ms and 900 ms.
            if (NetNotifications.IsEnabled)
            {
                NetNotifications.RequestNetNotifications(NetRequestType.PurchaseProperty);
            }
            else
            {
                NotificationManager.ShowDelayedNotification(400, "Thank-you for investing your time and money into Dynasty 8. We hope you'll enjoy using your new storage space.", "Dynasty 8", true, "thumbnail_dynasty8realestate_com", "thumbnail_dynasty8realestate_com");
                NotificationManager.ShowDelayedNotification(900, "When desperate times calls for desperate measures,~n~Mors Mutual Insurance has got your back. Enjoy free Car Insurance courtesy of Mors Mutual and Dynasty 8.", "Mors Mutual Insurance", true, "char_mp_mors_mutual", "char_mp_mors_mutual");
            }
        }

        /// <summary>
        /// The order of steps matters: the range flag is computed near the start, compared with the
        /// previous value, and stored as the previous value on the last line.
        /// </summary>
        public void Update(valsatro.GUI.WindowManager mManager)
        {
            // The blip is hidden for the whole mission and recreated on the first frame after it
            // ends.
            if (Game.MissionFlag == true)
            {
                if (GarageBlip != null)
                {
                    GarageBlip.Remove();
                    GarageBlip = null;
                }
            }
            else
            {
                if (GarageBlip == null)
                {
                    CreateGarageBlips();
                }
            }

            isPlayerInBuildingRange = (Layout_Outside.EnterGaragePoint.Position.DistanceTo(Game.Player.Character.Position) < BuildingRangeRadius);
            // Only the rising edge counts, so the sign is not recreated on every frame the player
            // stays in range.
            if (isPlayerInBuildingRangePrevious == false && isPlayerInBuildingRange == true)
            {
                CreateGarageProps();
            }

            foreach (var g in Garages) { g.Update(mManager); }
            // The player counts as at the entrance within a 4.0 radius marker.
            bool isPlayerAtEntrance = Garage.IsPlayerInMarker(Layout_Outside.EnterGaragePoint.Position, 4.0f);

            bool isPlayerInForSaleSign = Garage.IsPlayerInMarker(Layout_Outside.ForSaleSignTransform.Position, 4.0f);
            if (isPlayerInForSaleSign == true)
            {
                if (Game.Player.IsDead == false && Game.Player.Character.IsInVehicle() == false)
                {
                    if (Game.MissionFlag == false)
                    {
                        //If we don't have another menu open... 
                        if (mManager.MenuList.Count == 0)
                        {
                            // Shown only when the player is alive, on foot, not on a mission and
                            // no other menu is open.
                            LORLAVONative.ShowHelp("Press ~INPUT_CONTEXT~ to purchase a Garage.");
                            if (LORLAVONative.IsControlActionJustPressed(GTA.Control.Talk))
                            {
                                // Builds the purchase menu on the spot; its items are regenerated
                                // on every refresh through OnCreateMenuItems.
                                valsatro.GUI.BaseMenu m = new valsatro.GUI.BaseMenu();

                                string errorMessage = "";
                                // purchaseCheck holds the list index of the garage waiting for
                                // confirmation, with -1 meaning none, and errorMessage is the info
                                // line under the list.
                                int purchaseCheck = -1;

                                m.CustomThemeColor = Color.White;
                                m.BlockPlayerInputEntirely = true;
                                // Moving the highlight clears any pending confirmation, so a
                                // purchase takes two presses on the same item.
                                m.OnMenuHighlightItem += new EventHandler(delegate(Object sender, EventArgs args) {
                                    purchaseCheck = -1;
                                    errorMessage = "";
                                    m.RefreshControls();
                                });

                                m.OnCreateMenuItems += new EventHandler(delegate(Object sender, EventArgs args)
                                {
                                    m.AddMenuItem(new valsatro.GUI.Devider("Buy Garage"));

                                    for (int i = 0; i < Garages.Count; i++)
                                    {
                                        Garage g = Garages[i];
                                        valsatro.GUI.Button garageButton = new valsatro.GUI.Button(g.FriendlyName);
                                        // The list index is stored as UserData so the press
                                        // handler can compare it with purchaseCheck.
                                        garageButton.UserData = i;
                                        // Unowned garages show their price, and owned ones show a
                                        // tick icon.
                                        if (g.IsPurchased == false)
                                        {
                                            garageButton.SuffixText = GameHelper.IntToMoneyString(g.Info.Price);
                                        } else {
                                            garageButton.SuffixIcon = new valsatro.GUI.SpriteDefinition("commonmenu", "shop_tick_icon");
                                        }
                                        garageButton.SuffixIconSelectedColor = Color.Black;

                                        // The first press with enough money arms purchaseCheck and
                                        // asks for confirmation, and a second press on the same
                                        // item buys the garage and closes the menu; for example,
                                        // pressing item 2 sets purchaseCheck to 2 and pressing it
                                        // again matches 2 and buys. Presses on owned garages do
                                        // nothing.
                                        garageButton.OnPress += new EventHandler(delegate(Object e, EventArgs f)
                                        {
                                            if (g.IsPurchased == false)
                                            {
                                                // A price exactly equal to the player's money is
                                                // accepted.
                                                if (Game.Player.Money >= g.Info.Price)
                                                {
                                                    if (purchaseCheck == (int)m.GetSelectedMenuItem().UserData)
                                                    {
                                                        DoGaragePurchase(g);
                                                        m.Close();
                                                    }
                                                    else
                                                    {
                                                        purchaseCheck = (int)m.GetSelectedMenuItem().UserData;
                                                        errorMessage = "Confirm your purchase...";
                                                        m.RefreshControls();
                                                    }
                                                }
                                                else
                                                {
                                                    errorMessage = "Not enough Cash.";
                                                    m.RefreshControls();
                                                }
                                            }
                                        });
                                        m.AddMenuItem(garageButton);
                                    }

                                    // With no pending message, the info line shows the slot count
                                    // of the highlighted garage; for example, ten slots give
                                    // "10-Vehicle Garage".
                                    if (m.GetSelectedMenuItem().UserData is int && errorMessage == "")
                                    {
                                        errorMessage = String.Format("{0}-Vehicle Garage", Garages[(int)m.GetSelectedMenuItem().UserData].Layout_Inside.VehicleSlots.Count);
                                    }else if(errorMessage == ""){
                                        errorMessage = String.Format("{0}-Vehicle Garage", Garages[0].Layout_Inside.VehicleSlots.Count);
                                    }
                                    m.AddMenuInfo(errorMessage);
                                });

                                // Closing the menu hands the view back from the scripted camera.
                                m.OnMenuClose += new EventHandler(delegate(Object sender, EventArgs args)
                                {
                                    AnimatedCameraScript.DisableCamera();
                                });

                                // Switches to the scripted camera at the garage-selection view;
                                // the transition time is 0, and a copy of the view is stored as
                                // prevPos.
                                AnimatedCameraScript.EnableCamera();
                                AnimatedCameraScript.prevPos = Layout_Outside.SelectGarageCameraView.Clone();
                                AnimatedCameraScript.TransitionToPoint(Layout_Outside.SelectGarageCameraView, 0);
                                mManager.AddMenu(m);
                            }
                        }
                    }
                    else
                    {
                        LORLAVONative.ShowHelp("Purchasing Garages is currently unavailable while on a mission.");
                    }
                }
            }

            // Entry is blocked only while wanted with steady stars; no wanted level, or flashing
            // stars, leaves wantedFlashing true.
            bool wantedFlashing = true;
            if (Game.Player.WantedLevel > 0)
            {
                if (LORLAVONative.IsWantedLevelStarsFlashing() == false)
                {
                    wantedFlashing = false;
                    if (isPlayerAtEntrance == true){
                        LORLAVONative.ShowHelp("Lose the cops.");
                    }
                }
            }

            //If we don't have another menu open...
            if (isPlayerAtEntrance == true && mManager.MenuList.Count == 0){
                if (wantedFlashing == true && AtLeastOneGaragePurchased == true) {
                    LORLAVONative.ShowHelp("Press ~INPUT_CONTEXT~ to enter Garage");
                }
            }

            // The entrance menus open only when no other menu is on screen.
            if (mManager.MenuList.Count == 0)
            {
                // On-foot entry needs the entrance marker, the context key, no active pursuit and
                // at least one purchased garage.
                if (isPlayerAtEntrance == true && Game.Player.Character.IsInVehicle() == false && LORLAVONative.IsControlActionJustPressed(GTA.Control.Talk) == true && wantedFlashing == true && AtLeastOneGaragePurchased == true)
                {
                    SinglePlayerGarageSelectGarageMenu m = new SinglePlayerGarageSelectGarageMenu(this, true);
                    m.OnMenuClose += new EventHandler(delegate(Object sender, EventArgs args) {
                        AnimatedCameraScript.DisableCamera();
                    });

                    // Interiors are enabled and the screen faded out before the teleport so the
                    // jump is hidden; the scene is loaded and the vehicles spawned before the fade
                    // back in.
                    m.OnSelect += new EventHandler(delegate(Object sender, EventArgs args)
                    {
                        LoadInteriors();

                        Garage g = Garages[m.SelectedGarageIndex];
                        Game.FadeScreenOut(250);
                        Script.Wait(250);
                        m.Close();
                        Game.Player.Character.Position = Layout_Inside.PlayerSpawnGarage.Position;
                        g.mIsPlayerInside = true;

                        AnimatedCameraScript.DisableCamera();
                        LORLAVONative.LoadScene(Layout_Inside.PlayerSpawnGarage.Position);
                        g.SpawnGarageVehicles();
                        Game.FadeScreenIn(250);
                    });
                        
                    mManager.AddMenu(m);
                }
                else
                {
                    // In-vehicle entry stores the current vehicle in the chosen garage.
                    if (isPlayerAtEntrance == true && Game.Player.Character.IsInVehicle() == true && LORLAVONative.IsControlActionJustPressed(GTA.Control.Talk) == true)
                    {
                        if (wantedFlashing == true && AtLeastOneGaragePurchased == true)
                        {
                            SinglePlayerGarageSelectGarageMenu m = new SinglePlayerGarageSelectGarageMenu(this, true);
                            m.OnSelect += new EventHandler(delegate(Object sender, EventArgs args)
                            {
                                LoadInteriors();

                                Garage g = Garages[m.SelectedGarageIndex];
                                Vehicle v = Game.Player.Character.CurrentVehicle;
                                // When the garage is full, the menu stays open and shows a message
                                // instead of entering.
                                if (g.IsFreeSlotAvailable(Game.Player.Character.CurrentVehicle) == false)
                                {
                                    m.RefreshControls();
                                    m.AddMenuInfo("Sorry, that Garage is full");
                                    return;
                                }

                                m.Close();
                                Game.FadeScreenOut(250);
                                Script.Wait(300);
                                LORLAVONative.LoadScene(Layout_Inside.PlayerSpawnGarage.Position);
                                g.SpawnGarageVehicles();

                                // The vehicle is removed from every building before it is added
                                // here, so it is stored once, and then all buildings are saved.
                                SinglePlayerGarageScript.RemoveFromAllBuildings(v);
                                g.AddVehicle(v);
                                
                                SinglePlayerGarageScript.SaveAllBuildings();

                                //Delete map blip for the car
                                Blip b = new Blip(Function.Call<Int32>(Hash.GET_BLIP_FROM_ENTITY, Game.Player.Character.CurrentVehicle));
                                // A zero handle means the vehicle had no blip to remove.
                                if (b.Handle != 0) { b.Remove(); }

                                g.mIsPlayerInside = true;

                                AnimatedCameraScript.DisableCamera();
                                Game.FadeScreenIn(250);
                                // The player steps out of the stored vehicle once they are inside.
                                Game.Player.Character.Task.LeaveVehicle();
                            });
                            mManager.AddMenu(m);
                        }
                    }
                }
            }

            // Draws a pulsing light at the entrance: sin maps to 0..1 and is scaled to an
            // intensity of 0..0.1, with a period of about 2π × 500 ≈ 3142 ms of game time.
            LORLAVONative.DrawLight(
                Layout_Outside.EnterGaragePoint.Position,
                LORLAVONative.GetHUDColor(HudColour.OBJECTIVE_ROUTE),
                6.0f,
                ((float)Math.Sin(Game.GameTime / 500.0) + 1.0f) / 2.0f * 0.1f
            );
            isPlayerInBuildingRangePrevious = isPlayerInBuildingRange;
        }

        /// <summary>
        /// Builds the default layouts first and passes each one with its XML path to
        /// GameHelper.LoadClassFromFile, then loads one Garage per subdirectory using the loaded
        /// layouts.
        /// </summary>
        public static GarageBuilding Load(String buildingDir)
        {
            GarageBuilding newBuilding = new GarageBuilding();
            newBuilding.SavePath = buildingDir;

            GarageLayout defaultInside = new GarageLayout();
            // Default slots form two rows of five spaced 5 units apart along Y: X 223.4 facing -60
            // with SlotIndex 0–4, then X 232.7 facing 60 with SlotIndex 5–9; for example, i = 2
            // gives Y = -991.
            for (int i = 0; i < 5; i++)
            {
                defaultInside.VehicleSlots.Add(new GarageSlot(){
                    Location = new Transform(new Vector3(223.4f, -1001 + (i * 5.0f), -100.0f), new Vector3(0, 0, -60)),
                    SlotIndex = i
                });
            }
            for (int i = 0; i < 5; i++)
            {
                defaultInside.VehicleSlots.Add(new GarageSlot(){
                    Location = new Transform(new Vector3(232.7f, -1001 + (i * 5.0f), -100.0f), new Vector3(0, 0, 60)),
                    SlotIndex = 5+i
                });
            }

            GarageOutsideLayout defaultOutside = new GarageOutsideLayout();
            newBuilding.Layout_Inside = GameHelper.LoadClassFromFile<GarageLayout>(buildingDir + "/layout.xml", defaultInside);
            newBuilding.Layout_Outside = GameHelper.LoadClassFromFile<GarageOutsideLayout>(buildingDir + "/layout_outside.xml", defaultOutside);

            // Each subdirectory becomes one Garage, in the order Directory.GetDirectories returns
            // them.
            String[] directories = Directory.GetDirectories(buildingDir);
            foreach (var t in directories)
            {
                newBuilding.Garages.Add(Garage.Load(t, newBuilding.Layout_Inside, newBuilding.Layout_Outside));
            }
            return newBuilding;
        }
    }
}
