/*
 * Represents one purchasable garage: up to 64 stored vehicle saves, the interior and exterior
 * layouts, and the garage's id and price. A slot index i ties together VehicleSaves[i],
 * SpawnedVehicles[i] and Layout_Inside.VehicleSlots[i]. Load reads vehicle_NNN.xml files and
 * config.xml into a new Garage, and Save writes them back. Init must run after the player spawns
 * so the shared stat scaleforms exist before rendering. While the player is inside, Update runs
 * each frame: it draws markers and stat panels, respawns or re-snaps slot vehicles, opens the
 * manage menu, and handles leaving on foot or driving a stored car out.
 */
using System;
using System.Linq;
using System.Drawing;

using GTA;
using GTA.Native;
using valsatro.GUI;
using System.Windows.Forms;
using System.IO;


using GTA.Math;
using Font = GTA.Font;

namespace valsatro.GarageMod
{
    public class Garage 
    {
        /// <summary>
        /// Directory holding this garage's vehicle_NNN.xml files and config.xml. Its last path
        /// segment also supplies FriendlyName.
        /// </summary>
        public string SaveDirPath;
        /// <summary>
        /// Indexed by slot index. A null entry means the slot is empty, and Save deletes that
        /// slot's file.
        /// </summary>
        public SavedVehicle[] VehicleSaves = new SavedVehicle[64];
		public GarageLayout Layout_Inside                       = new GarageLayout();
        public GarageOutsideLayout Layout_Outside               = new GarageOutsideLayout();
        public GarageInfo      Info                             = new GarageInfo();
        /// <summary>
        /// Gates marker rendering, spawn checks and both exit paths. Each exit path clears it, and
        /// so does PlaceVehicleOutside.
        /// </summary>
        public bool mIsPlayerInside = false;

        /// <summary>
        /// Live world vehicle for each slot with its state. ClearGarageVehicles deletes InGarage
        /// entries, while Active entries (cars driven out) are left alone.
        /// </summary>
        public GarageSpawnedVehicle[] SpawnedVehicles = new GarageSpawnedVehicle[64];

        public bool HasVehiclesStored
        {
            get 
            {
                // Counts every non-null save, so the property is true as soon as one slot holds a
                // vehicle.
                int Count = 0;
                for (int x = 0; x < VehicleSaves.Length; x++)
                {
                    if(VehicleSaves[x] != null) 
                    {
                        Count++;
                    }
                }
                if (Count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsPurchased
        {
            get 
            {
                // Ownership is looked up by Info.UniqueID in the shared user data, so the id must
                // be set first; Load ensures it is.
                return SinglePlayerGarageScript.UserData.PurchasedProperties.Exists(x => x == Info.UniqueID);
            }
        }

        public void Purchase(bool free = false)
        {
            // Does nothing if the garage is already owned. Otherwise it records the id and price
            // as the last purchase, adds the id, deducts the price unless free is set, and
            // persists user data.
            if (!IsPurchased)
            {
                ConstVars.LastBuildingPurchaseID = Info.UniqueID;
                ConstVars.LastBuildingPurchasePrice = Info.Price;
                SinglePlayerGarageScript.UserData.PurchasedProperties.Add(Info.UniqueID);
                if(!free)
                Game.Player.Money -= Info.Price;
                SinglePlayerGarageScript.SaveUserData();
            }
        }

        /// <summary>
        /// Static, so all garages share these ten panels. RenderGarageMarkers therefore shows stats
        /// only for slots 0 to 9.
        /// </summary>
        private static Scaleform[] mStatScaleforms;

        /// <summary>
        /// To be ran AFTER we spawn in. Call outside.
        /// </summary>
        public void Init()
        {
            // Loaded only once per process. The D2 format gives names ending 01 through 10.
            if (mStatScaleforms == null)
            {
                mStatScaleforms = new Scaleform[10];
                for (int x = 0; x < mStatScaleforms.Length; x++)
                {
                    mStatScaleforms[x] = new Scaleform();
                    mStatScaleforms[x].LoadScaleform("MP_CAR_STATS_" + (x + 1).ToString("D2"));
                }
            }
            UpdateGarageRadio();
        }

        /// <summary>
        /// When the player is inside, an InGarage slot whose vehicle no longer exists is recreated,
        /// and the slot is then skipped. An InGarage vehicle that has drifted from its slot is
        /// snapped back. A null slot entry is not spawned here.
        /// </summary>
        public void VehicleSpawnCheck()
        {
            if (mIsPlayerInside)
            {
                for (int i = 0; i < Layout_Inside.VehicleSlots.Count; i++)
                {
                    GarageSlot gs = Layout_Inside.VehicleSlots[i];

                    if (SpawnedVehicles[i] != null)
                    {
                        if (SpawnedVehicles[i].State == GarageSpawnedVehicleState.InGarage)
                        {
                            if (SpawnedVehicles[i].Handle == null || !SpawnedVehicles[i].Handle.Exists() || SpawnedVehicles[i].Handle == null)
                            {
                                CreateVehicleFromSlotIndex(i);
                                continue;
                            }
                        }
                    }

                    if (SpawnedVehicles[i] != null)
                    {
                        if (SpawnedVehicles[i].Handle != null)
                        {
                            if (SpawnedVehicles[i].Handle.Exists())
                            {
                                if (SpawnedVehicles[i].State == GarageSpawnedVehicleState.InGarage)
                                {
                                    // For example, a car pushed 3 units away exceeds the 2-unit
                                    // tolerance and is moved back to its slot position and
                                    // rotation, then placed on the ground.
                                    if (SpawnedVehicles[i].Handle.Position.DistanceTo(gs.Location.Position) > 2f)
                                    {
                                        SpawnedVehicles[i].Handle.Position = gs.Location.Position;
                                        SpawnedVehicles[i].Handle.Rotation = gs.Location.Rotation;
                                        SpawnedVehicles[i].Handle.PlaceOnGround();
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        public string FriendlyName
        {
            // Takes the last segment of SaveDirPath without its extension and passes it through
            // GameHelper.CapitalizeText.
            get { return GameHelper.CapitalizeText(Path.GetFileNameWithoutExtension(SaveDirPath)); }
        }

        public void UpdateGarageRadio()
        {
            // Points the garage radio emitter at the station whose name is returned for index 1.
            Function.Call(Hash.SET_EMITTER_RADIO_STATION, "SE_MP_GARAGE_L_RADIO", Function.Call<string>(Hash.GET_RADIO_STATION_NAME, 1));
        }

        private void RenderGarageMarkers()
        {
            if (mIsPlayerInside)
            {
                // Exit and manage markers are drawn at the same points that Update tests with
                // IsPlayerInMarker.
                LORLAVONative.RenderMarker(MarkerType.Cylinder, Layout_Inside.ExitGaragePoint.Position, new Vector3(), LORLAVONative.GetHUDColor(HudColour.OBJECTIVE_ROUTE), new Vector3(1f, 1f, 1f), false, false, false, false, true);
                LORLAVONative.RenderMarker(MarkerType.Cylinder, Layout_Inside.ManageGaragePoint.Position, new Vector3(), LORLAVONative.GetHUDColor(HudColour.RED), new Vector3(1f, 1f, 1f), false, false, false, false, true);
                GTANative.DrawText("SPG ~y~BETA ~r~" + ConstVars.CurrentVersion.ToString() + "~s~ by ~b~valsatro",
                    new PointF(640f, 705f), 0.2f, Color.White, GTAFont.UIDefault,
                    GTAFontAlign.Right, GTAFontStyleOptions.Outline);
                // Iterates only over the ten scaleforms, so slots 10 and above never get a stat
                // panel.
                for (int i = 0; i < mStatScaleforms.Length; i++)
                {
                    // A panel needs both a stored save and a spawned entry for the slot.
                    if (VehicleSaves[i] != null && SpawnedVehicles[i] != null)
                    {
                        if (SpawnedVehicles[i] != null)
                        {
                            if (SpawnedVehicles[i].Handle.Exists())
                            {
                                var Handle = SpawnedVehicles[i].Handle;

                                string brandLogoDictionary = "MPCarHUD";
                                string vehicleBrand = LORLAVONative.GetVehicleBrand((uint)Handle.Model.Hash, false);
                                string vehicleBrandLabel = LORLAVONative.GetVehicleBrand((uint)Handle.Model.Hash, true);
                                VehicleStats Stats = LORLAVONative.GetVehicleStats(Handle);
                                // Each stat value is multiplied by 100 before being passed to the
                                // scaleform.
                                mStatScaleforms[i].CallFunction("SET_VEHICLE_INFOR_AND_STATS",
                                    LORLAVONative.GetVehicleInGameName(Handle),
                                    LORLAVONative.GetGXTString(vehicleBrandLabel, false),
                                    brandLogoDictionary,
                                    vehicleBrand,
                                    LORLAVONative.GetGXTString("FMMC_VEHST_0", false),
                                    LORLAVONative.GetGXTString("FMMC_VEHST_1", false),
                                    LORLAVONative.GetGXTString("FMMC_VEHST_2", false),
                                    LORLAVONative.GetGXTString("FMMC_VEHST_3", false),
                                    Stats.TopSpeed * 100f,
                                    Stats.Acceleration * 100f,
                                    Stats.Braking * 100f,
                                    Stats.Traction * 100f);

                                // The panel floats 3 units above the car, is turned toward the
                                // camera, and is drawn only while the car is on screen.
                                Vector3 renderPos = Handle.Position + new Vector3(0f, 0f, 3f);
                                if (Handle.IsOnScreen)
                                {
                                    mStatScaleforms[i].Render3D
                                        (
                                        renderPos,
                                        LORLAVOMath.LookAtCamera(renderPos),
                                        new Vector3(6f, 3.5f, 1f),
                                        1f
                                        );
                                }
                            }
                        }
                    }

                }
            }
        }

        public void Update(WindowManager mManager)
        {
            // Markers and the spawn check run before the interaction tests, so slot vehicles are
            // in place before the exit logic inspects them.
            RenderGarageMarkers();
            VehicleSpawnCheck();

            if (IsPlayerInMarker(Layout_Inside.ManageGaragePoint.Position, 1f) && !Game.Player.Character.IsInVehicle() && mIsPlayerInside)
            {
                // Adds the manage menu only when no menu is open, so standing in the marker cannot
                // stack menus.
                if (mManager.MenuList.Count == 0)
                {
                    mManager.AddMenu(new SinglePlayerGarageManageMenu(this));
                }
                Ped pPed = Game.Player.Character;
                // Moves the player 2 units along negative X, out of the 1-unit marker, so the
                // check does not fire again next frame.
                pPed.Position = pPed.Position + new Vector3(-2f, 0f, 0f);
            }

            if (IsPlayerInMarker(Layout_Inside.ExitGaragePoint.Position, 1f) && !Game.Player.Character.IsInVehicle() && mIsPlayerInside)
            {
                LORLAVONative.ShowHelp("Press ~INPUT_CONTEXT~ to leave your Garage", true, -1);
                if (LORLAVONative.IsControlActionJustPressed(GTA.Control.Talk))
                {
                    // Script.Wait blocks this script during the fade. The player is moved before
                    // ClearGarageVehicles deletes the interior cars.
                    Game.FadeScreenOut(250);
                    Script.Wait(250);
                    Game.Player.Character.Position = Layout_Outside.PlayerSpawnOutside.Position;
                    Game.Player.Character.Rotation = Layout_Outside.PlayerSpawnOutside.Rotation;
                    mIsPlayerInside = false;
                    LORLAVONative.LoadScene(Layout_Outside.PlayerSpawnOutside.Position);
                    ClearGarageVehicles();
                    Script.Wait(100);
                    Game.FadeScreenIn(250);
                }
            }
            else if (IsPlayerInGarage() && IsPlayerInGarageCar() && Game.Player.Character.CurrentVehicle.Speed > 1f && mIsPlayerInside)
            {
                Game.FadeScreenOut(250);
                Script.Wait(250);
                PlaceVehicleOutside(Game.Player.Character.CurrentVehicle);
                Game.Player.Character.CurrentVehicle.IsPersistent = true;
                Blip vehBlip = Game.Player.Character.CurrentVehicle.AddBlip();
                Function.Call(Hash.SET_BLIP_SPRITE, vehBlip.Handle, (int)BlipSprite.PersonalVehicleCar);
                vehBlip.Color = ConstVars.VehicleBlipColor;
                Function.Call(Hash._SET_BLIP_NAME_FROM_TEXT_FILE, vehBlip.Handle, LORLAVONative.GetVehicleModelName(Game.Player.Character.CurrentVehicle));
                // Marking the car Active before ClearGarageVehicles runs is what keeps it from
                // being deleted along with the other slot cars.
                SpawnedVehicles.First(x => x != null && x.Handle == Game.Player.Character.CurrentVehicle).State = GarageSpawnedVehicleState.Active;
                mIsPlayerInside = false;
                LORLAVONative.LoadScene(Game.Player.Character.CurrentVehicle.Position);
                ClearGarageVehicles();
                Script.Wait(100);
                Game.FadeScreenIn(250);
            }

        }

        /// <summary>
        /// Repairs the car at the outside spawn point and also clears the inside flag.
        /// </summary>
        public void PlaceVehicleOutside(Vehicle v)
        {
            v.Position = Layout_Outside.PlayerSpawnOutside.Position;
            v.Rotation = Layout_Outside.PlayerSpawnOutside.Rotation;
            v.Repair();
            v.PlaceOnGround();
            mIsPlayerInside = false;
        }

        public static bool IsPlayerInMarker(Vector3 markerPos, float size)
        {
            // The player position is lowered by 1 before measuring. For example, with a marker at
            // (0,0,0) and the player at (0,0,1.5), the distance is 0.5, which is less than 1, so
            // the test is true.
            return (markerPos.DistanceTo(Game.Player.Character.Position + new Vector3(0f, 0f, -1f)) < size);
        }

        private bool IsPlayerInGarage()
        {
            // Being "in the garage" means being within 30 units of the interior spawn point.
            return IsPlayerInMarker(Layout_Inside.PlayerSpawnGarage.Position, 30f);
        }

        private bool IsPlayerInGarageCar()
        {
            for (int i = 0; i < Layout_Inside.VehicleSlots.Count; i++)
            {
                if (SpawnedVehicles[i] != null)
                {
                    if (SpawnedVehicles[i].Handle != null)
                    {
                        if (SpawnedVehicles[i].Handle.Exists())
                        {
                            if (Game.Player.Character.IsInVehicle(SpawnedVehicles[i].Handle))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        public void ClearGarageVehicles()
        {
            // First clears a 30-unit area around the interior spawn point. Tracked vehicles are
            // then deleted only if they are still InGarage, and their entries are nulled so they
            // can be recreated later.
            Function.Call(Hash.CLEAR_AREA,
                                Layout_Inside.PlayerSpawnGarage.Position.X,
                                Layout_Inside.PlayerSpawnGarage.Position.Y,
                                Layout_Inside.PlayerSpawnGarage.Position.Z,
                                30f, true, false, false, false);
            for (int i = 0; i < Layout_Inside.VehicleSlots.Count; i++)
            {
                if (SpawnedVehicles[i] != null)
                {
                    if (SpawnedVehicles[i].Handle != null)
                    {
                        if (SpawnedVehicles[i].Handle.Exists())
                        {
                            if (SpawnedVehicles[i].State == GarageSpawnedVehicleState.InGarage)
                            {
                                SpawnedVehicles[i].Handle.Delete();
                                SpawnedVehicles[i] = null;
                            }
                        }
                    }
                }
            }
        }

        public void CreateVehicleFromSlotIndex(int i)
        {
            GarageSlot gs = Layout_Inside.VehicleSlots[i];
            // Acts only when the slot has no entry or its vehicle is gone. It clears a 0.5-unit
            // spot and spawns from the save if one exists.
            if (SpawnedVehicles[i] == null || !SpawnedVehicles[i].Handle.Exists())
            {
                Function.Call(Hash.CLEAR_AREA,
                                gs.Location.Position.X,
                                gs.Location.Position.Y,
                                gs.Location.Position.Z,
                                0.5f, true, false, false, false);

                if (VehicleSaves[i] != null)
                {
                    Vehicle v = VehicleSaves[i].CreateCarFromSave();
                    // The spawned car is not kept persistent. VehicleSpawnCheck recreates it if
                    // the game removes it.
                    v.MarkAsNoLongerNeeded();
                    v.Position = gs.Location.Position;
                    v.Rotation = gs.Location.Rotation;
                    v.PlaceOnGround();

                    SpawnedVehicles[i] = new GarageSpawnedVehicle();
                    SpawnedVehicles[i].State = GarageSpawnedVehicleState.InGarage;
                    SpawnedVehicles[i].Handle = v;
                }
            }
        }

        public void SpawnGarageVehicles()
        {
            // Clearing first removes stale InGarage cars before every slot is respawned from its
            // save.
            ClearGarageVehicles();
            for (int i = 0; i < Layout_Inside.VehicleSlots.Count; i++)
            {
                CreateVehicleFromSlotIndex(i);
            }
        }

        private void AddGarageSlot(GarageSlot slot)
        {
            // Sets SlotIndex to the slot's position in the list. GetOccupiedCount and AddVehicle
            // rely on that match to index the parallel arrays.
            slot.SlotIndex = Layout_Inside.VehicleSlots.Count;
            Layout_Inside.VehicleSlots.Add(slot);
        }

        public GarageSlot GetFreeSlot(Vehicle v)
        {
            // If v already sits in a slot, that slot is returned so re-storing the car keeps its
            // place. Otherwise the first slot with no save is returned. For example, with saves in
            // slots 0 and 1 only, slot 2 is returned.
            for (int i = 0; i < Layout_Inside.VehicleSlots.Count; i++)
            {
                if (SpawnedVehicles[i] != null)
                {
                    if (SpawnedVehicles[i].Handle.Handle == v.Handle)
                    {
                        return Layout_Inside.VehicleSlots[i];
                    }
                }
            }

            for (int i = 0; i < Layout_Inside.VehicleSlots.Count; i++)
            {
                if (VehicleSaves[i] == null)
                {
                    return Layout_Inside.VehicleSlots[i];
                }
            }
            return null;
        }

        public int GetOccupiedCount()
        {
            // Counts layout slots whose save entry, looked up by SlotIndex, is non-null.
            return (from x in Layout_Inside.VehicleSlots where VehicleSaves[x.SlotIndex] != null select x).Count();
        }

        public bool IsFreeSlotAvailable(Vehicle v)
        {
            if (GetFreeSlot(v) == null)
                return false;
            return true;
        }

        public bool AddVehicle(Vehicle v)
        {
            // Stores the car in the slot chosen by GetFreeSlot: tracks it as InGarage, snapshots a
            // new save, moves and repairs it, and turns the engine off. Nothing here writes to
            // disk; the save reaches its file only when Save runs.
            if (IsFreeSlotAvailable(v))
            {
                GarageSlot gs = GetFreeSlot(v);
                SpawnedVehicles[gs.SlotIndex] = new GarageSpawnedVehicle();
                SpawnedVehicles[gs.SlotIndex].State = GarageSpawnedVehicleState.InGarage;
                SpawnedVehicles[gs.SlotIndex].Handle = v;
                VehicleSaves[gs.SlotIndex] = SavedVehicle.CreateFromVehicle(v);
                v.Position = gs.Location.Position;
                v.Rotation = gs.Location.Rotation;
                v.IsPersistent = false;
                v.Repair();
                v.MarkAsNoLongerNeeded();
                v.PlaceOnGround();
                v.EngineRunning = false;
                return true;
            }
            return false;
        }

        public void EraseVehicleFromSlot(int index, bool destroyVehicle = true)
        {
            // Clears the save and, unless destroyVehicle is false, deletes the spawned car. It
            // then persists all buildings so the slot's file is removed.
            VehicleSaves[index] = null;
            if (destroyVehicle)
                SpawnedVehicles[index].Handle.Delete();
            SpawnedVehicles[index] = null;
            SinglePlayerGarageScript.SaveAllBuildings();
        }

        public static Garage Load(string garageDir, GarageLayout garageLayout, GarageOutsideLayout garageOutside)
        {
            Garage g = new Garage();

            // Reads vehicle_000.xml through vehicle_063.xml. Missing files leave their slot empty.
            for (int i = 0; i < g.VehicleSaves.Length; i++)
            {
                string fn = garageDir + "/vehicle_" + i.ToString("D3") + ".xml";
                if (File.Exists(fn))
                {
                    g.VehicleSaves[i] = GameHelper.LoadClassFromFile<SavedVehicle>(fn, null, false);
                }
            }
            g.SaveDirPath = garageDir;
            g.Layout_Inside = garageLayout;
            g.Layout_Outside = garageOutside;
            g.Info = GameHelper.LoadClassFromFile<GarageInfo>(garageDir + "/config.xml", new GarageInfo(), true);
            // A missing id gets 16 random characters, giving IsPurchased a stable key once it is
            // saved.
            if (g.Info.UniqueID == null || g.Info.UniqueID == "")
            {
                g.Info.UniqueID = GameHelper.GetRandomChars(16);
            }
            if (g.Info.Price == 0)
            {
                // Random.Next(1, 10) yields 1 to 9. For example, 10 slots with a roll of 4 gives
                // 10*30000 + 4*2500 = 310000.
                g.Info.Price = (g.Layout_Inside.VehicleSlots.Count * 30000) + (GameHelper.rand.Next(1, 10) * 2500);
            }
            // Persists everything right away, so a generated id or price is kept across sessions.
            SinglePlayerGarageScript.SaveAllBuildings();
            return g;
        }

        /// <summary>
        /// Root folder for garage data, relative to the game's working directory.
        /// </summary>
        public static string SaveDir = "scripts/SinglePlayerGarage/";

        public void Save()
        {
            if (!Directory.Exists(SaveDirPath))
                Directory.CreateDirectory(SaveDirPath);

            // Writes each stored save and deletes the file for each empty slot, so an erased
            // vehicle does not come back on the next Load.
            for (int i = 0; i < VehicleSaves.Length; i++)
            {
                string fn = SaveDirPath + "/vehicle_" + i.ToString("D3") + ".xml";
                if (VehicleSaves[i] != null)
                {
                    GameHelper.SaveClassToFile<SavedVehicle>(VehicleSaves[i], fn);
                }
                else
                {
                    if (File.Exists(fn))
                        File.Delete(fn);
                }
            }
            GameHelper.SaveClassToFile<GarageInfo>(Info, SaveDirPath + "/config.xml");
        }
    }
}
