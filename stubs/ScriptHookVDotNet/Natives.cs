// Stand-in for the game's natives under ScriptHookVDotNet: the ones whose effect the mod reads back
// keep their values; every other native has no effect and gives the default answer.
using System;
using System.Collections.Generic;
using System.Drawing;
using GTA.Math;

namespace GTA.Native
{
    /// <summary>
    /// Text natives collect parts in Engine.TextParts and then draw, measure or show them; natives
    /// whose first argument is a Vehicle keep mods, colours and other settings on that vehicle, and
    /// the colour getters write through pointer arguments.
    /// </summary>
    internal static class Natives
    {
        const ulong NotificationTitle = 0x1CCD9A37359072CF;

        public static object Call(Hash hash, InputArgument[] a)
        {
            if ((ulong)hash == NotificationTitle)
            {
                Engine.NotificationTitle = S(a, 4);
                return null;
            }

            switch (hash)
            {
                // Text
                case Hash._SET_TEXT_ENTRY:
                case Hash._SET_TEXT_ENTRY_FOR_WIDTH:
                case Hash._SET_NOTIFICATION_TEXT_ENTRY:
                case Hash._SET_TEXT_COMPONENT_FORMAT:
                    Engine.TextParts.Clear();
                    return null;
                case Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME:
                    Engine.TextParts.Add(S(a, 0));
                    return null;
                case Hash._DRAW_TEXT:
                    Engine.DrawText(Engine.CollectText());
                    return null;
                case Hash._GET_TEXT_SCREEN_WIDTH:
                    // Width is a fixed 0.005 per character, so 15 characters measure 0.075, unlike
                    // the game, which measures the text in its font.
                    return Engine.CollectText().Length * 0.005f;
                case Hash._DISPLAY_HELP_TEXT_FROM_STRING_LABEL:
                    Engine.ShowHelp(Engine.CollectText());
                    return null;
                case Hash._DRAW_NOTIFICATION:
                    Engine.ShowNotification(Engine.CollectText());
                    return 1;
                case Hash._GET_LABEL_TEXT:
                    // Every label reads as NULL in this stub, unlike the game, which gives a known
                    // label's text.
                    return "NULL";
                case Hash.DRAW_SPRITE:
                    if (S(a, 1) == "gradient_nav") Engine.HighlightNext = true;
                    return null;

                // Controls
                case Hash.GET_CONTROL_VALUE:
                    // A control is only fully pressed (254) or resting (127) here, unlike the
                    // game's analog values in between.
                    return Engine.IsControlPressed(I(a, 1)) ? 254 : 127;
                case Hash.IS_CONTROL_PRESSED:
                case Hash.IS_CONTROL_JUST_PRESSED:
                case Hash.IS_DISABLED_CONTROL_JUST_PRESSED:
                    return Engine.IsControlPressed(I(a, 1));

                // Loading
                case Hash.REQUEST_STREAMED_TEXTURE_DICT:
                    Engine.RequestedTextures.Add(S(a, 0));
                    return null;
                case Hash.HAS_STREAMED_TEXTURE_DICT_LOADED:
                case Hash.HAS_ANIM_DICT_LOADED:
                case Hash.REQUEST_SCRIPT_AUDIO_BANK:
                    // Loading has always finished in this stub, while the game can take frames to
                    // load dictionaries and audio banks.
                    return true;
                case Hash.GET_NTH_CLOSEST_VEHICLE_NODE_WITH_HEADING:
                    // Invents the node 2 metres per step along X with heading 0, unlike the game,
                    // which looks up road nodes; step 3 from (10, 20, 30) gives (16, 20, 30).
                    a[4].Value = new Vector3(F(a, 0), F(a, 1), F(a, 2)) + new Vector3(2f * I(a, 3), 0f, 0f);
                    a[5].Value = 0f;
                    return true;

                // Names
                case Hash.GET_HASH_KEY:
                    return (int)Engine.Joaat(S(a, 0));
                case Hash.GET_PLAYER_NAME:
                    return Engine.Player.Name;
                case Hash.GET_DISPLAY_NAME_FROM_VEHICLE_MODEL:
                    string name = ((VehicleHash)I(a, 0)).ToString();
                    return char.IsDigit(name[name.Length - 1]) ? "CARNOTFOUND" : name.ToUpperInvariant();

                // Blips
                case Hash.GET_BLIP_FROM_ENTITY:
                    foreach (KeyValuePair<int, BlipData> b in Engine.Blips)
                    {
                        if (b.Value.Entity == a[0].Value) return b.Key;
                    }
                    return 0;
                case Hash.SET_BLIP_SPRITE:
                    BlipData blip;
                    if (Engine.Blips.TryGetValue(I(a, 0), out blip)) blip.Sprite = I(a, 1);
                    return null;
            }

            Vehicle v = a.Length > 0 ? a[0].Value as Vehicle : null;
            return v == null ? null : VehicleNative(hash, v, a);
        }

        static object VehicleNative(Hash hash, Vehicle v, InputArgument[] a)
        {
            switch (hash)
            {
                case Hash.GET_NUM_VEHICLE_MODS:
                    // Every vehicle reports three mods of each type here, unlike the game, where
                    // the count depends on the model.
                    return 3;
                case Hash.GET_VEHICLE_MOD:
                    int mod;
                    return v.Mods.TryGetValue(I(a, 1), out mod) ? mod : -1;
                case Hash.SET_VEHICLE_MOD:
                    v.Mods[I(a, 1)] = I(a, 2);
                    v.ModVariations[I(a, 1)] = B(a, 3);
                    return null;
                case Hash.REMOVE_VEHICLE_MOD:
                    v.Mods.Remove(I(a, 1));
                    return null;
                case Hash.GET_VEHICLE_MOD_VARIATION:
                    return Get(v.ModVariations, I(a, 1));
                case Hash.SET_VEHICLE_MOD_KIT:
                    v.ModKit = I(a, 1);
                    return null;
                case Hash.GET_VEHICLE_MOD_KIT:
                    return v.ModKit;
                case Hash.TOGGLE_VEHICLE_MOD:
                    v.ToggleMods[I(a, 1)] = B(a, 2);
                    return null;
                case Hash.IS_TOGGLE_MOD_ON:
                    return Get(v.ToggleMods, I(a, 1));
                case Hash.SET_VEHICLE_WHEEL_TYPE:
                    v.WheelType = (VehicleWheelType)I(a, 1);
                    return null;
                case Hash.GET_VEHICLE_WHEEL_TYPE:
                    return (int)v.WheelType;
                case Hash.SET_VEHICLE_CUSTOM_PRIMARY_COLOUR:
                    v.CustomPrimaryColor = Color.FromArgb(I(a, 1), I(a, 2), I(a, 3));
                    return null;
                case Hash.SET_VEHICLE_CUSTOM_SECONDARY_COLOUR:
                    v.CustomSecondaryColor = Color.FromArgb(I(a, 1), I(a, 2), I(a, 3));
                    return null;
                case Hash.GET_VEHICLE_CUSTOM_PRIMARY_COLOUR:
                    Write(a, v.CustomPrimaryColor.R, v.CustomPrimaryColor.G, v.CustomPrimaryColor.B);
                    return null;
                case Hash.GET_VEHICLE_CUSTOM_SECONDARY_COLOUR:
                    Write(a, v.CustomSecondaryColor.R, v.CustomSecondaryColor.G, v.CustomSecondaryColor.B);
                    return null;
                case Hash.SET_VEHICLE_MOD_COLOR_1:
                    return Read(a, v.ModColor1);
                case Hash.GET_VEHICLE_MOD_COLOR_1:
                    return Write(a, v.ModColor1);
                case Hash.SET_VEHICLE_MOD_COLOR_2:
                    return Read(a, v.ModColor2);
                case Hash.GET_VEHICLE_MOD_COLOR_2:
                    return Write(a, v.ModColor2);
                case Hash.SET_VEHICLE_EXTRA_COLOURS:
                    return Read(a, v.ExtraColors);
                case Hash.GET_VEHICLE_EXTRA_COLOURS:
                    return Write(a, v.ExtraColors);
                case Hash.SET_VEHICLE_NEON_COLOUR:
                case Hash._SET_VEHICLE_NEON_LIGHTS_COLOUR:
                    return Read(a, v.NeonColor);
                case Hash.GET_VEHICLE_NEON_COLOUR:
                    return Write(a, v.NeonColor);
                case Hash.SET_VEHICLE_TYRE_SMOKE_COLOR:
                    return Read(a, v.TyreSmoke);
                case Hash.GET_VEHICLE_TYRE_SMOKE_COLOR:
                    return Write(a, v.TyreSmoke);
                case Hash.SET_VEHICLE_NEON_ENABLED:
                case Hash._SET_VEHICLE_NEON_LIGHT_ENABLED:
                    v.Neon[I(a, 1)] = B(a, 2);
                    return null;
                case Hash.GET_VEHICLE_NEON_ENABLED:
                case Hash._IS_VEHICLE_NEON_LIGHT_ENABLED:
                    return Get(v.Neon, I(a, 1));
                case Hash.SET_VEHICLE_WINDOW_TINT:
                    v.WindowTint = I(a, 1);
                    return null;
                case Hash.GET_VEHICLE_WINDOW_TINT:
                    return v.WindowTint;
                case Hash.SET_VEHICLE_NUMBER_PLATE_TEXT:
                    v.NumberPlate = S(a, 1);
                    return null;
                case Hash.GET_VEHICLE_NUMBER_PLATE_TEXT:
                    return v.NumberPlate;
                case Hash.SET_VEHICLE_NUMBER_PLATE_TEXT_INDEX:
                    v.PlateIndex = I(a, 1);
                    return null;
                case Hash.GET_VEHICLE_NUMBER_PLATE_TEXT_INDEX:
                    return v.PlateIndex;
                case Hash.SET_VEHICLE_LIVERY:
                    v.Livery = I(a, 1);
                    return null;
                case Hash.GET_VEHICLE_LIVERY:
                    return v.Livery;
                case Hash.SET_VEHICLE_EXTRA:
                    // The flag switches the extra off.
                    v.Extras[I(a, 1)] = B(a, 2) ? 0 : 1;
                    return null;
                case Hash.IS_VEHICLE_EXTRA_TURNED_ON:
                    int extra;
                    return v.Extras.TryGetValue(I(a, 1), out extra) ? extra : 0;
                case Hash.SET_CONVERTIBLE_ROOF:
                    v.RoofDown = B(a, 1);
                    return null;
                case Hash.IS_VEHICLE_A_CONVERTIBLE:
                    return v.RoofDown;
                case Hash.SET_VEHICLE_TYRES_CAN_BURST:
                    v.TyresCanBurst = B(a, 1);
                    return null;
                case Hash.GET_VEHICLE_TYRES_CAN_BURST:
                    return v.TyresCanBurst;
            }
            return null;
        }

        static string S(InputArgument[] a, int i) { return a[i].Value as string ?? ""; }
        // A float where the native takes an int arrives as the float's bits, as in the game.
        static int I(InputArgument[] a, int i) { return a[i].Value is bool ? ((bool)a[i].Value ? 1 : 0) : a[i].Value is float ? BitConverter.ToInt32(BitConverter.GetBytes((float)a[i].Value), 0) : Convert.ToInt32(a[i].Value); }
        static float F(InputArgument[] a, int i) { return Convert.ToSingle(a[i].Value); }
        static bool B(InputArgument[] a, int i) { return I(a, i) != 0; }

        static bool Get(Dictionary<int, bool> values, int key)
        {
            bool value;
            return values.TryGetValue(key, out value) && value;
        }

        /// <summary>
        /// Stores the values that follow the vehicle argument.
        /// </summary>
        static object Read(InputArgument[] a, int[] values)
        {
            for (int i = 0; i < values.Length; i++) values[i] = I(a, i + 1);
            return null;
        }

        /// <summary>
        /// Writes the values through the pointer arguments that follow the vehicle argument.
        /// </summary>
        static unsafe object Write(InputArgument[] a, params int[] values)
        {
            for (int i = 0; i < values.Length; i++) *(int*)((IntPtr)a[i + 1].Value).ToPointer() = values[i];
            return null;
        }
    }
}
