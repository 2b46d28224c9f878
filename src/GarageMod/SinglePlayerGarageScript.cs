/*
 * Runs the garage mod as a script. The constructor loads the user save data, creates the window
 * manager and reads the mechanic-menu key from the settings. Each tick then drives menus, a
 * one-time load of all buildings, the mechanic key, building updates and checks on vehicles taken
 * out of garages. Loading waits for the first tick on which no editor is open. Static members
 * share the building list and user data, and helpers here find, clear or save spawned vehicles and
 * buildings. An exception in a tick is caught, reported to the player and logged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using GTA;
using GTA.Native;
using GTA.Math;
using valsatro.GUI;
namespace valsatro.GarageMod
{
    class SinglePlayerGarageScript : Script
    {
        public static List<GarageBuilding> Buildings = new List<GarageBuilding>();

        public static WindowManager mManager;

        public static UserSaveData UserData;

        public static Keys MechanicKey = Keys.F5;
        public static string SPModSaveDir = "scripts/SinglePlayerGarage/";

        public SinglePlayerGarageScript()
        {
            UserData = GameHelper.LoadClassFromFile("SPG_UserData.sav", new UserSaveData(), true);
            mManager = new WindowManager();
            Tick += OnTick;
            KeyDown += OnKeyDown;
            Buildings = new List<GarageBuilding>();

            //Add settings
            if (!ScriptSettings.Instance.Exists("open_mechanic_menu_key"))
            {
                ScriptSettings.Instance.SetValue("open_mechanic_menu_key", MechanicKey.ToString());
            }

            Keys settingKey;
            if (Enum.TryParse<Keys>(ScriptSettings.Instance.GetValue("open_mechanic_menu_key"), true, out settingKey))
                MechanicKey = settingKey;

            ScriptSettings.Instance.SaveSettings();
        }

        void OnKeyDown(object sender, KeyEventArgs e)
        {
            mManager.KeyDown(sender, e);
        }
        public static void SaveUserData()
        {
            GameHelper.SaveClassToFile<UserSaveData>(UserData, "SPG_UserData.sav");
        }

        public static void RemoveFromAllBuildings(Vehicle v)
        {
            foreach (GarageBuilding g in Buildings)
            {
                foreach (Garage p in g.Garages)
                {
                    // The loop is bounded by VehicleSlots.Count but indexes SpawnedVehicles, so
                    // that array must be at least as long. Every slot holding this vehicle is
                    // erased, not only the first.
                    for (int i = 0; i < p.Layout_Inside.VehicleSlots.Count; i++)
                    {
                        if (p.SpawnedVehicles[i] != null && p.SpawnedVehicles[i].Handle == v)
                        {
                            p.EraseVehicleFromSlot(i, false);
                        }
                    }
                }
            }
        }
        public static bool IsVehicleOutOnStreets(Vehicle v)
        {
            foreach (GarageBuilding g in Buildings)
            {
                foreach (Garage p in g.Garages)
                {
                    for (int i = 0; i < p.Layout_Inside.VehicleSlots.Count; i++)
                    {
                        // Returns true on the first garage entry that holds this vehicle. False
                        // means no garage in any building tracks it.
                        if (p.SpawnedVehicles[i] != null && p.SpawnedVehicles[i].Handle == v)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        public static bool ReturnAllVehicles()
        {
            foreach (GarageBuilding g in Buildings)
            {
                foreach (Garage p in g.Garages)
                {
                    for (int i = 0; i < p.Layout_Inside.VehicleSlots.Count; i++)
                    {
                        // Every live spawned vehicle is deleted and its entry cleared, so the car is
                        // back in its garage; the method always returns false.
                        if (p.SpawnedVehicles[i] != null && p.SpawnedVehicles[i].Handle != null)
                        {
                            p.SpawnedVehicles[i].Handle.Delete();
                            p.SpawnedVehicles[i] = null;
                        }
                    }
                }
            }
            return false;
        }
        public static void SaveAllBuildings()
        {
            foreach (GarageBuilding b in Buildings)
            {
                // Each building is saved first, then the shared user data is written once at the
                // end.
                b.SaveBuilding();    
            }
            SaveUserData();
        }
        public static bool IsPlayerInGarage()
        {
            return Buildings.Exists(x => x.Garages.Exists(y => y.mIsPlayerInside));
        }
        void Init()
        {
            // Each subdirectory of the save folder is loaded as one building. An exception here,
            // such as from a missing folder, reaches OnTick's catch. Because hasInit is set only
            // after the whole init block, init is tried again on the next tick.
            foreach (string directory in Directory.GetDirectories(SPModSaveDir))
            {
                Buildings.Add(GarageBuilding.Load(directory));
            }

            DoLoadMessages();
        }
        void DoLoadMessages()
        {
            // The welcome notice is queued only when net notifications are off, and appears 300
            // ticks later.
            if (!ScriptSettings.Instance.GetBoolean("use_net_notifications"))
            {
                NotificationManager.ShowDelayedNotification(300, "San Andreas is now home to a plethora of newly opened garages for you to store your Vehicles. Why don't you take a look?", "Dynasty 8", true, "thumbnail_dynasty8realestate_com", "thumbnail_dynasty8realestate_com", 2);
            }
        }
        /// <summary>
        /// Stays false until a full init pass in OnTick has finished.
        /// </summary>
        private bool hasInit;
        void OnTick(object sender, EventArgs e)
        {
            try
            {
                // Menus are ticked only while the player is alive. This happens before the editor
                // check, so editor menus keep running while everything below is paused.
                if (!Game.Player.IsDead)
                    mManager.OnTick(sender, e);

                if (ConstVars.EditorEnabled)
                    return;

                #region Init
                if (!hasInit)
                {
                    Init(); 
                    int vehiclesInGarages = 0;
                    foreach (GarageBuilding b in Buildings)
                    {
                        b.Init();

                        foreach(Garage g in b.Garages)
                        {
                            // A garage that holds vehicles but isn't purchased is bought through
                            // Purchase(true) and counted for the notice below. ReInitBuilding runs
                            // once that building's garages have been checked.
                            if (g.HasVehiclesStored && !g.IsPurchased)
                            {
                                g.Purchase(true);
                                vehiclesInGarages++;
                            }
                        }
                        b.ReInitBuilding();
                    }

                    if (vehiclesInGarages > 0)
                    {
                        NotificationManager.ShowDelayedNotification(500, "Because you already have some Vehicles in certain Garages, they have been given to you free of charge. Enjoy~n~-valsatro", "valsatro", true, "char_default", "char_default", 2);
                    }

                    // Set only after every building is initialised, and the user data is saved
                    // right after.
                    hasInit = true;

                    SaveUserData();
                }
                #endregion


                // A menu opens only when none is showing, so holding the key doesn't stack a new
                // mechanic menu on each tick. The player must also not be inside a garage.
                if (mManager.MenuList.Count == 0 && !IsPlayerInGarage() && Game.IsKeyPressed(MechanicKey))
                {
                    mManager.AddMenu(new MechanicBuildingMenu());
                }

                foreach (GarageBuilding b in Buildings)
                {
                    b.Update(mManager);
                }

                foreach (GarageBuilding b in Buildings)
                {
                    foreach (Garage p in b.Garages)
                    {
                        for (int i = 0; i < p.SpawnedVehicles.Length; i++)
                        {
                            // A spawned vehicle that still exists but is dead gets released. The
                            // player receives either a net notification or one of the three
                            // insurance messages, chosen with Next(0, 3). The vehicle is then
                            // marked no longer needed, its blip is removed and the slot entry is
                            // cleared.
                            if (p.SpawnedVehicles[i] != null && p.SpawnedVehicles[i].Handle != null && p.SpawnedVehicles[i].Handle.Exists() && p.SpawnedVehicles[i].Handle.IsDead)
                            {
                                #region Vehicle Blown/Towed

                                if (NetNotifications.IsEnabled)
                                {
                                    ConstVars.LastDestroyedVehicleHash = p.SpawnedVehicles[i].Handle.Model.Hash;
                                    NetNotifications.RequestNetNotifications(NetRequestType.VehicleDestroyed);
                                }
                                else
                                {
                                    string[] delayMessages = {
                                "It's times like these that you're glad you have Mors Mutual Insurance.",
                                "Looks like someone had an accident.",
                                "We expect the unexpected, and that's right about now."};
                                    NotificationManager.ShowDelayedNotification(100, delayMessages[GameHelper.rand.Next(0, delayMessages.Length)] + "~n~Your Vehicle will be repaired and returned to your garage.", "Mors Mutual Insurance", true, "char_mp_mors_mutual", "char_mp_mors_mutual", 2);
                                }
                              

                                p.SpawnedVehicles[i].Handle.IsPersistent = false;
                                p.SpawnedVehicles[i].Handle.MarkAsNoLongerNeeded();
                                Blip vehicleBlip = new Blip(Function.Call<int>(Hash.GET_BLIP_FROM_ENTITY, p.SpawnedVehicles[i].Handle));
                                // A zero blip handle means the entity has no blip, so there is
                                // nothing to remove.
                                if (vehicleBlip.Handle != 0)
                                {
                                    vehicleBlip.Remove();
                                }
                                // Clearing the entry makes the null checks below skip this vehicle
                                // for the rest of the tick.
                                p.SpawnedVehicles[i] = null;
                                #endregion
                            }
                            // The blip is hidden while the player sits in an active vehicle and
                            // set back to full alpha once they leave it.
                            if (p.SpawnedVehicles[i] != null && p.SpawnedVehicles[i].Handle != null && p.SpawnedVehicles[i].Handle.Exists() && Game.Player.Character.IsInVehicle(p.SpawnedVehicles[i].Handle))
                            {
                                if (p.SpawnedVehicles[i].State == GarageSpawnedVehicleState.Active)
                                {
                                    new Blip(Function.Call<int>(Hash.GET_BLIP_FROM_ENTITY, p.SpawnedVehicles[i].Handle)).Alpha = 0;
                                }
                            }
                            else if (p.SpawnedVehicles[i] != null && p.SpawnedVehicles[i].Handle != null && p.SpawnedVehicles[i].Handle.Exists() && !Game.Player.Character.IsInVehicle(p.SpawnedVehicles[i].Handle) && p.SpawnedVehicles[i].State == GarageSpawnedVehicleState.Active)
                            {
                                new Blip(Function.Call<int>(Hash.GET_BLIP_FROM_ENTITY, p.SpawnedVehicles[i].Handle)).Alpha = 255;
                              
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The screen is faded in first so it isn't left faded out if the error came
                // mid-fade. Then the player is told and the exception is logged.
                Game.FadeScreenIn(5);
                UI.Notify("An error with Single Player Garage has occured. Please send SPG.log to valsatro and what you did.");
                GameHelper.LogError(ex, "");
            }
        }
    }
}
