/*
 * Captures a vehicle's model, paints, neon, tyre smoke, wheels, plate, mods and extras into public
 * fields and arrays, and rebuilds a matching vehicle from them. CreateFromVehicle fills the fields
 * through natives, several of which write straight into pinned fields through pointers.
 * CreateCarFromSave spawns the model near the player and replays each value with the matching
 * setter. The class is serializable with public, defaulted fields, so an instance can be stored
 * between the two calls. Both methods loop over the arrays' own lengths, so the 32 mod slots, 10
 * extras and 8 neon entries set below decide what is captured and restored.
 */
using GTA;
using GTA.Math;
using System;
using System.Linq;
using GTA.Native;
using System.Xml.Serialization;

namespace valsatro
{
    [Serializable]
    public class SavedVehicle
    {
        /// <summary>
        /// Model hash passed to World.CreateVehicle when rebuilding.
        /// </summary>
        public int VehicleHash;
        public int PrimaryColor;
        public int SecondaryColor;
        public int CustomPrimaryColorR;
        public int CustomPrimaryColorG;
        public int CustomPrimaryColorB;
        public int CustomSecondaryColorR;
        public int CustomSecondaryColorG;
        public int CustomSecondaryColorB;
        /// <summary>
        /// The two custom flags decide whether the RGB fields above are applied on restore; when
        /// false, only the palette colour is set.
        /// </summary>
        public bool HasCustomSecondaryColor;
        public bool HasCustomPrimaryColor;


        public int ModColor1PaintType;
        public int ModColor1Color;
        public int ModColor1P3;

        public int ModColor2PaintType;
        public int ModColor2Color;

        public int ExtraColor1;
        public int ExtraColor2;

        public int NeonColorR;
        public int NeonColorG;
        public int NeonColorB;

        public int TireSmokeR;
        public int TireSmokeG;
        public int TireSmokeB;

        public int WheelType;

        public int ModKit;
        public int Livery;
        /// <summary>
        /// Variation flags for slots 23 and 24, passed back as the final SET_VEHICLE_MOD argument
        /// for those slots.
        /// </summary>
        public bool WheelVariation1;
        public bool WheelVariation2;
        public bool CanTyresBurst;

        public int PlateType;
        public int Tint;
        /// <summary>
        /// Filled from IS_VEHICLE_A_CONVERTIBLE and later passed to SET_CONVERTIBLE_ROOF.
        /// </summary>
        public bool ConvertableState;

        /// <summary>
        /// Arrays are indexed by slot or extra number; a Mods entry of -1 means the slot holds no
        /// mod.
        /// </summary>
        public bool[] ToggleMods = new bool[32];
        public int[] Mods = new int[32];
        public int[] ModsModifiers = new int[32];
        public int[] Extras = new int[10];
        public bool[] NeonEnabled = new bool[8];

        public string NumberPlate = "CHANGEME";

        /// <summary>
        /// Throws for a null vehicle before any native is called.
        /// </summary>
        public static SavedVehicle CreateFromVehicle(Vehicle v)
        {
            SavedVehicle vehicle = new SavedVehicle();
            if (v == null)
            {
                throw new Exception("Trying to create a vehicle save from null handle.");
            }
            else
            {
                // Unsafe context is needed for the fixed blocks, which take field addresses.
                unsafe
                {
                    vehicle.VehicleHash = v.Model.Hash;
                    vehicle.PrimaryColor = (int)v.PrimaryColor;
                    vehicle.SecondaryColor = (int)v.SecondaryColor;
                    vehicle.HasCustomPrimaryColor = v.IsPrimaryColorCustom;
                    vehicle.HasCustomSecondaryColor = v.IsSecondaryColorCustom;
                    vehicle.CanTyresBurst = Function.Call<bool>(GTA.Native.Hash.GET_VEHICLE_TYRES_CAN_BURST, v);

                    vehicle.ModKit = Function.Call<int>(GTA.Native.Hash.GET_VEHICLE_MOD_KIT, v);
                    vehicle.Tint = Function.Call<int>(GTA.Native.Hash.GET_VEHICLE_WINDOW_TINT, v);
                    vehicle.PlateType = Function.Call<int>(GTA.Native.Hash.GET_VEHICLE_NUMBER_PLATE_TEXT_INDEX, v);
                    vehicle.WheelVariation1 = Function.Call<bool>(GTA.Native.Hash.GET_VEHICLE_MOD_VARIATION, v, 23);
                    vehicle.WheelVariation2 = Function.Call<bool>(GTA.Native.Hash.GET_VEHICLE_MOD_VARIATION, v, 24);
                    vehicle.NumberPlate = Function.Call<string>(GTA.Native.Hash.GET_VEHICLE_NUMBER_PLATE_TEXT, v);
                    vehicle.WheelType = (int)v.WheelType;
                    vehicle.ConvertableState = Function.Call<bool>(GTA.Native.Hash.IS_VEHICLE_A_CONVERTIBLE, v);
                    vehicle.Livery = Function.Call<int>(GTA.Native.Hash.GET_VEHICLE_LIVERY, v);

                    // fixed pins the object so the garbage collector can't move these fields while
                    // the native writes through the pointers; pinning ends when each block exits.
                    fixed (int* ptrPrimaryR = &vehicle.CustomPrimaryColorR, ptrPrimaryG = &vehicle.CustomPrimaryColorG,
                        ptrPrimaryB = &vehicle.CustomPrimaryColorB)
                    {
                        Function.Call(GTA.Native.Hash.GET_VEHICLE_CUSTOM_PRIMARY_COLOUR, v, ptrPrimaryR,
                            ptrPrimaryG, ptrPrimaryB);
                    }

                    fixed (int* ptrSecondaryR = &vehicle.CustomSecondaryColorR, ptrSecondaryG = &vehicle.CustomSecondaryColorG, 
                        ptrSecondaryB = &vehicle.CustomSecondaryColorB)
                    {
                        Function.Call(GTA.Native.Hash.GET_VEHICLE_CUSTOM_SECONDARY_COLOUR, v, ptrSecondaryR,
                            ptrSecondaryG, ptrSecondaryB);
                    }

                    fixed (int* ptrModColor1Type = &vehicle.ModColor1PaintType, 
                        ptrModColor1Color = &vehicle.ModColor1Color,
                        ptrModColor1P3 = &vehicle.ModColor1P3)
                    {
                        Function.Call(GTA.Native.Hash.GET_VEHICLE_MOD_COLOR_1, v, ptrModColor1Type, 
                            ptrModColor1Color, ptrModColor1P3);
                    }

                    fixed (int* ptrModColor2Type = &vehicle.ModColor2PaintType,
                        ptrModColor2Color = &vehicle.ModColor2Color)
                    {
                        Function.Call(Hash.GET_VEHICLE_MOD_COLOR_2, v, ptrModColor2Type,
                            ptrModColor2Color);
                    }

                    fixed (int* ptrExtraColor1 = &vehicle.ExtraColor1, ptrExtraColor2 = &vehicle.ExtraColor2)
                    {
                        Function.Call(GTA.Native.Hash.GET_VEHICLE_EXTRA_COLOURS, v, ptrExtraColor1, 
                            ptrExtraColor2);
                    }

                    fixed (int* ptrNeonColorR = &vehicle.NeonColorR, ptrNeonColorG = &vehicle.NeonColorG, 
                        ptrNeonColorB = &vehicle.NeonColorB)
                    {
                        Function.Call(GTA.Native.Hash.GET_VEHICLE_NEON_COLOUR, v, ptrNeonColorR,
                            ptrNeonColorG, ptrNeonColorB);
                    }

                    fixed (int* ptrTireSmokeR = &vehicle.TireSmokeR, ptrTireSmokeG = &vehicle.TireSmokeG, 
                        ptrTireSmokeB = &vehicle.TireSmokeB)
                    {
                        Function.Call(GTA.Native.Hash.GET_VEHICLE_TYRE_SMOKE_COLOR, v, ptrTireSmokeR,
                            ptrTireSmokeG, ptrTireSmokeB);
                    }

                    // Neon indices 0–7 are queried one by one.
                    for (int n = 0; n < vehicle.NeonEnabled.Length; n++)
                    {
                        vehicle.NeonEnabled[n] = Function.Call<bool>(GTA.Native.Hash.GET_VEHICLE_NEON_ENABLED, v, n);
                    }

                    // Toggle and regular mod slots 0–31 are each read separately; toggle state and
                    // mod index are stored in parallel arrays.
                    for (int i = 0; i < vehicle.ToggleMods.Length; i++)
                    {
                        vehicle.ToggleMods[i] = Function.Call<bool>(GTA.Native.Hash.IS_TOGGLE_MOD_ON, v, i);
                    }

                    for (int i = 0; i < vehicle.Mods.Length; i++)
                    {
                        vehicle.Mods[i] = Function.Call<int>(GTA.Native.Hash.GET_VEHICLE_MOD, v, i);
                    }

                    for (int i = 0; i < vehicle.ModsModifiers.Length; i++)
                    {
                        vehicle.ModsModifiers[i] = Function.Call<int>(GTA.Native.Hash.GET_VEHICLE_MOD_MODIFIER_VALUE, v, i);
                    }

                    for (int i = 0; i < vehicle.Extras.Length; i++)
                    {
                        // Stored as an int from the extra query; SET_VEHICLE_EXTRA takes a
                        // disable flag, so restore passes the opposite.
                        vehicle.Extras[i] = Function.Call<int>(GTA.Native.Hash.IS_VEHICLE_EXTRA_TURNED_ON, v, i);
                    }

                    return vehicle;
                }
            }
        }

        public Vehicle CreateCarFromSave()
        {
            // Tries five units in front of the player first, then the player's own position; if
            // both spawns return null, it throws.
            var vehicle = World.CreateVehicle(VehicleHash, Game.Player.Character.Position + Game.Player.Character.ForwardVector * 5);
            if (vehicle == null)
            {
                vehicle = World.CreateVehicle(VehicleHash, Game.Player.Character.Position);
                if (vehicle == null)
                {
                    throw new Exception("Could not create vehicle from save. First try failed, so did second.");
                }
            }
            vehicle.PlaceOnGround();
            // Kit 0 is assigned before any colour or mod setter so the mod natives below take
            // effect.
            Function.Call(GTA.Native.Hash.SET_VEHICLE_MOD_KIT, vehicle, 0);
            Function.Call(GTA.Native.Hash.SET_VEHICLE_MOD_COLOR_1, vehicle, ModColor1PaintType, ModColor1Color, ModColor1P3);
            Function.Call(GTA.Native.Hash.SET_VEHICLE_MOD_COLOR_2, vehicle, ModColor2PaintType, ModColor2Color);
            Function.Call(GTA.Native.Hash.SET_VEHICLE_EXTRA_COLOURS, vehicle, ExtraColor1, ExtraColor2);
            Function.Call(GTA.Native.Hash.SET_VEHICLE_NEON_COLOUR, vehicle, NeonColorR, NeonColorG, NeonColorB);
            Function.Call(GTA.Native.Hash.SET_VEHICLE_TYRE_SMOKE_COLOR, vehicle, TireSmokeR, TireSmokeG, TireSmokeB);
            // Palette colours go on before the custom RGB calls, so a saved custom colour
            // overrides them.
            vehicle.PrimaryColor = (VehicleColor)PrimaryColor;
            vehicle.SecondaryColor = (VehicleColor)SecondaryColor;
            if (HasCustomPrimaryColor)
            {
                Function.Call(GTA.Native.Hash.SET_VEHICLE_CUSTOM_PRIMARY_COLOUR, vehicle, CustomPrimaryColorR, CustomPrimaryColorG, CustomPrimaryColorB);
            }
            if (HasCustomSecondaryColor)
            {
                Function.Call(GTA.Native.Hash.SET_VEHICLE_CUSTOM_SECONDARY_COLOUR, vehicle, CustomSecondaryColorR, CustomSecondaryColorG, CustomSecondaryColorB);
            }
            Function.Call(GTA.Native.Hash.SET_VEHICLE_TYRES_CAN_BURST, vehicle, CanTyresBurst);
            Function.Call(GTA.Native.Hash.SET_VEHICLE_WINDOW_TINT, vehicle, Tint);
            Function.Call(GTA.Native.Hash.SET_VEHICLE_NUMBER_PLATE_TEXT_INDEX, vehicle, PlateType);
            Function.Call(GTA.Native.Hash.SET_VEHICLE_NUMBER_PLATE_TEXT, vehicle, NumberPlate);
            Function.Call(GTA.Native.Hash.SET_CONVERTIBLE_ROOF, vehicle, ConvertableState);
            Function.Call(GTA.Native.Hash.SET_VEHICLE_LIVERY, vehicle, Livery);
            // Wheel type is set before the mod loop, which writes the wheel slots 23 and 24.
            vehicle.WheelType = (VehicleWheelType)WheelType;
            for (int n = 0; n < NeonEnabled.Length; n++)
            {
                Function.Call(GTA.Native.Hash.SET_VEHICLE_NEON_ENABLED, vehicle, n, NeonEnabled[n]);
            }
            // Slots 23 and 24 reuse their captured variation flags; every other slot passes true.
            for (int i = 0; i < Mods.Length; i++)
            {
                if (i == 23)
                {
                    Function.Call(GTA.Native.Hash.SET_VEHICLE_MOD, vehicle, i, Mods[i], WheelVariation1);
                }
                else if (i == 24)
                {
                    Function.Call(GTA.Native.Hash.SET_VEHICLE_MOD, vehicle, i, Mods[i], WheelVariation2);
                }
                else
                {
                    Function.Call(GTA.Native.Hash.SET_VEHICLE_MOD, vehicle, i, Mods[i], true);
                }
            }
            for (int i = 0; i < ToggleMods.Length; i++)
            {
                Function.Call(GTA.Native.Hash.TOGGLE_VEHICLE_MOD, vehicle, i, ToggleMods[i]);
            }
            for (int i = 0; i < Extras.Length; i++)
            {
                // A saved 1 gives false and a saved 0 gives true, so each extra comes back in its
                // captured state.
                Function.Call(GTA.Native.Hash.SET_VEHICLE_EXTRA, vehicle, i, Extras[i] == 0);
            }
            // Repair runs last, after every setter, so the returned vehicle comes back undamaged.
            vehicle.Repair();

            return vehicle;
        }
    }
}
