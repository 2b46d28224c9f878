/*
 * Static helpers that wrap the game's native functions behind typed C# calls for vehicle data,
 * player and input state, world drawing, screen effects, on-screen text, teleporting, interiors
 * and map blips. Several helpers block the calling script with Script.Wait, so they must run
 * inside a script's execution context. On-screen text follows a fixed order: set a text entry with
 * LongStringGXT, push the text in chunks through PushBigString, then issue the display call.
 * Screen positions are exchanged in a 1280 by 720 reference space: WorldToScreen scales the
 * native's 0 to 1 output up to it, and ScreenSpaceToPoint scales back down.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using valsatro.GUI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace valsatro
{
    /// <summary>
    /// Holds no state of its own; every member is static and either forwards to a native call or
    /// combines a few of them.
    /// </summary>
    static class LORLAVONative
    {
        /// <summary>
        /// Fills a VehicleStats from four separate native queries on the same vehicle; the top
        /// speed query goes through a raw hash value rather than a named Hash member.
        /// </summary>
        public static VehicleStats GetVehicleStats(Vehicle v)
        {
            // A multiplier of 1, so traction is returned exactly as the native reports it.
            float StandardAcceleration = 1;

            return new VehicleStats
            {
                TopSpeed = Function.Call<float>((Hash)0x53AF99BAA671CA47, v),
                Braking = Function.Call<float>(Hash.GET_VEHICLE_MAX_BRAKING, v),
                Acceleration = Function.Call<float>(Hash.GET_VEHICLE_ACCELERATION, v),
                Traction = Function.Call<float>(Hash.GET_VEHICLE_MAX_TRACTION, v) * StandardAcceleration,
            };
        }

        /// <summary>
        /// Compares the player's current model hash against the three protagonist models in turn,
        /// and any other model gives Other. ShowNotification uses this result's integer value as an
        /// index into a four-entry array, so the enum's numeric values must stay within 0 to 3.
        /// </summary>
        public static CurrentPlayerType GetCurrentPlayerType()
        {
            if (Game.Player.Character.Model.Hash == new Model(PedHash.Michael).Hash) return CurrentPlayerType.Michael;
            else if (Game.Player.Character.Model.Hash == new Model(PedHash.Franklin).Hash) return CurrentPlayerType.Franklin;
            else if (Game.Player.Character.Model.Hash == new Model(PedHash.Trevor).Hash) return CurrentPlayerType.Trevor;
            else return CurrentPlayerType.Other;
        }

        /// <summary>
        /// Only the colour's R, G and B bytes are passed, so any alpha in the Color is ignored.
        /// </summary>
        public static void DrawLight(Vector3 position, Color color, float range, float intensity)
        {
            Function.Call(Hash.DRAW_LIGHT_WITH_RANGE, position.X, position.Y, position.Z, color.R, color.G, color.B, range, intensity);
        }

        /// <summary>
        /// Captures the player character's position and rotation at the moment of the call; the
        /// Transform does not follow later movement.
        /// </summary>
        public static Transform GetPlayerTransform()
        {
            return new Transform(Game.Player.Character.Position, Game.Player.Character.Rotation);
        }
        /// <summary>
        /// Same snapshot as GetPlayerTransform, but for the gameplay camera.
        /// </summary>
        public static Transform GetGameplayCameraTransform()
        {
            return new Transform(GameplayCamera.Position, GameplayCamera.Rotation);
        }

        /// <summary>
        /// The native writes normalized screen coordinates into the two locals through pointers,
        /// and its bool result is discarded.
        /// </summary>
        public static PointF WorldToScreen(Vector3 world)
        {
            float x, y;
            // An unsafe block is required because the addresses of the stack locals x and y are
            // passed to the native.
            unsafe
            {
                Function.Call<bool>(Hash._WORLD3D_TO_SCREEN2D, world.X, world.Y, world.Z, &x, &y);
            }

            // Scales to the 1280 by 720 reference space: a native result of (0.5, 0.25) becomes
            // (640, 180).
            return new PointF(x * 1280, y * 720);
        }

        /// <summary>
        /// Blocks the calling script until the teleport has finished, yielding one frame at a time
        /// and then waiting a further 250 ms.
        /// </summary>
        public static void TeleportWaitForLoad(Vector3 to)
        {
            // Clears any focus override before the teleport starts.
            Function.Call(Hash.CLEAR_FOCUS);
            Function.Call(Hash.START_PLAYER_TELEPORT, Game.Player.Handle, to.X, to.Y, to.Z, 0, 1f, 0);

            //while actually moving
            while (Function.Call<bool>(Hash.IS_PLAYER_TELEPORT_ACTIVE))
            {
                // Yields a single frame per loop, so the game keeps running while the teleport is
                // in progress.
                Script.Wait(0);
            }

            //finished moving
            Script.Wait(250);
        }
        /// <summary>
        /// Passes the same name as all three string arguments of the native; the returned int is
        /// the id form that EnableInterior and DisableInterior accept.
        /// </summary>
        public static int SearchForInterior(Vector3 pos, string name)
        {
            return Function.Call<int>((Hash)0x05B7A89BD78797FC, pos.X, pos.Y, pos.Z, name, name, name);
        }
        /// <summary>
        /// Clears both the disabled flag and the cap on the interior.
        /// </summary>
        public static void EnableInterior(int id)
        {
            Function.Call(Hash.DISABLE_INTERIOR, id, false);
            Function.Call(Hash.CAP_INTERIOR, id, false);
        }
        /// <summary>
        /// Sets only the disabled flag; the cap state is left as it is.
        /// </summary>
        public static void DisableInterior(int id)
        {
            Function.Call(Hash.DISABLE_INTERIOR, id, true);
        }

        /// <summary>
        /// Calls the native and then waits a fixed 500 ms rather than polling for completion,
        /// blocking the calling script.
        /// </summary>
        public static void LoadScene(Vector3 pos)
        {
            Function.Call((Hash)0x4448EB75B4904BDB, pos.X, pos.Y, pos.Z);
            Script.Wait(500);
        }

        /// <summary>
        /// Requests the animation dictionary and, if it has not loaded yet, waits 250 ms once
        /// before issuing the task. The duration is passed as -1, and flags is cast to int.
        /// </summary>
        public static void PlayAnim(Ped ped, string dict, string entry, PlayAnimationFlags flags, float blendSpeed = 1f)
        {
            Function.Call(Hash.REQUEST_ANIM_DICT, dict);
            if (!Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, dict))
                Script.Wait(250);
            Function.Call(Hash.TASK_PLAY_ANIM, ped, dict, entry, blendSpeed, 1f, -1, (int)flags, 0.1f, 0, 0, 0);
        }

        /// <summary>
        /// The native writes two hashes, one for the street and one for the crossing road; only the
        /// street hash is turned into text.
        /// </summary>
        public static string GetStreetNameAtPoint(Vector3 point)
        {
            int name = 0;
            int crossing = 0;
            unsafe
            {
                Function.Call(Hash.GET_STREET_NAME_AT_COORD, point.X, point.Y, point.Z, &name, &crossing);
            }
            return Function.Call<string>(Hash.GET_STREET_NAME_FROM_HASH_KEY, name);
        }

        /// <summary>
        /// Returns the native's bool for the current player, reached through a raw hash value.
        /// </summary>
        public static bool IsWantedLevelStarsFlashing()
        {
            return Function.Call<bool>((Hash)0x0A6EB355EE14A2DB, Game.Player);
        }

        /// <summary>
        /// The screen effect is started by its enum name, so the enum names must match the game's
        /// effect names.
        /// </summary>
        public static void PlayScreenEffect(ScreenEffect effect, bool loop, int playLength = 0, bool playHitSound = false)
        {
            // The optional hit sound is started before the effect.
            if (playHitSound)
                Game.PlaySound("Hit_1", "LONG_PLAYER_SWITCH_SOUNDS");

            // playLength and loop are passed to the native unchanged.
            Function.Call(Hash._START_SCREEN_EFFECT, effect.ToString(), playLength, loop);
        }

        /// <summary>
        /// Looks up a text label. An unknown label comes back as the literal string "NULL", and
        /// then the label itself is returned: uppercased by default, or unchanged when
        /// fallbackFixup is true. For example, a missing "adder" gives "ADDER", or "adder" when
        /// fallbackFixup is true.
        /// </summary>
        public static string GetGXTString(string label, bool fallbackFixup = false)
        {
            var ret = Function.Call<string>(Hash._GET_LABEL_TEXT, label);
            if (ret == "NULL")
                return fallbackFixup ? label : label.ToUpper();
            else
                return ret;
        }

        /// <summary>
        /// Reads the control in group 0 and centres the raw value on 127, then divides by 127: a
        /// raw 254 gives 1, 127 gives 0 and 0 gives -1.
        /// </summary>
        public static float GetControlFloat(int control)
        {
            return ((Function.Call<int>(Hash.GET_CONTROL_VALUE, 0, control) - 127.0f) / 127);
        }

        /// <summary>
        /// Keeps the input X and Y and replaces only Z with the ground height the native reports;
        /// the native's bool result is not checked.
        /// </summary>
        public static Vector3 GetGroundFromCoord(Vector3 coord)
        {
            // Z starts at 30, and that value is returned if the native leaves it unchanged.
            float Z = 30;
            unsafe
            {
                Function.Call(Hash.GET_GROUND_Z_FOR_3D_COORD, coord.X, coord.Y, coord.Z, &Z);
            }
            return new Vector3(coord.X, coord.Y, Z);
        }

        /// <summary>
        /// Stops the effect by its enum name, so the same naming rule as PlayScreenEffect applies.
        /// </summary>
        public static void StopScreenEffect(ScreenEffect effect)
        {
            Function.Call(Hash._STOP_SCREEN_EFFECT, effect.ToString());
        }

        /// <summary>
        /// Requests the sprite's texture dictionary on every call and draws only once it reports as
        /// loaded, so calls made before loading completes draw nothing. The sprite is drawn as
        /// marker type 9, with the dictionary and texture name taken from the SpriteDefinition and
        /// 90 degrees added to the X rotation.
        /// </summary>
        public static void RenderSpriteInWorld(SpriteDefinition sprite, Vector3 position, Color color, Vector3 rotation, bool facePlayer, float scale)
        {
            RequestTextureDictionary(sprite.Package);
            if (Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, sprite.Package))
            {
                Function.Call(Hash.DRAW_MARKER, 9, position.X, position.Y, position.Z, 0f, 0f, 0, rotation.X + 90, rotation.Y, rotation.Z, scale, scale, scale, color.R, color.G, color.B, color.A, false, facePlayer, 0, false, sprite.Package, sprite.ID, false);
            }
        }

        /// <summary>
        /// Inverse of WorldToScreen's scaling: (640, 180) becomes (0.5, 0.25).
        /// </summary>
        public static Vector2 ScreenSpaceToPoint(Vector2 screenPos)
        {
            return new Vector2(screenPos.X / 1280f, screenPos.Y / 720f);
        }
        /// <summary>
        /// Optionally snaps the position to the ground through GetGroundFromCoord, then projects
        /// the decal along (0, 0, -1) and returns the native's decal handle.
        /// </summary>
        public static int CreateDecal(int decalID, Vector3 position, Vector2 scale, Color color, float seconds, bool alignToFloor, bool persistant)
        {
            if (alignToFloor)
                position = GetGroundFromCoord(position);

            // Colour bytes are converted to the 0 to 1 range the native takes: 255 becomes 1 and
            // 128 becomes about 0.502.
            return Function.Call<int>(Hash.ADD_DECAL, decalID, position.X, position.Y, position.Z, 0f, 0f, -1f, 0, 1f, 0f, scale.X, scale.Y, (color.R / 255f), (color.G / 255f), (color.B / 255f), (color.A / 255f), seconds, persistant, 0, 0);
        }
        /// <summary>
        /// Also used by RenderSpriteInWorld and ShowNotification, neither of which waits after
        /// requesting.
        /// </summary>
        public static void RequestTextureDictionary(string dict)
        {
            Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, dict, true);
        }

        /// <summary>
        /// Every control helper here works on control group 0.
        /// </summary>
        public static void DisableControlAction(int index)
        {
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, index);
        }

        /// <summary>
        /// True on every frame the control is held, not just the first.
        /// </summary>
        public static bool IsControlActionPressed(int index)
        {
            return Function.Call<bool>(Hash.IS_CONTROL_PRESSED, 0, index);
        }
        public static bool IsControlActionJustPressed(int index)
        {
            return Function.Call<bool>(Hash.IS_CONTROL_JUST_PRESSED, 0, index);
        }
        /// <summary>
        /// Overload that casts the GTA.Control enum to its integer index.
        /// </summary>
        public static bool IsControlActionJustPressed(GTA.Control control)
        {
            return IsControlActionJustPressed((int)control);
        }
        /// <summary>
        /// Controls blocked with DisableControlAction are read through this variant.
        /// </summary>
        public static bool IsDisabledControlActionJustPressed(int index)
        {
            return Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, 0, index);
        }

        /// <summary>
        /// Reads the model's minimum and maximum corners, adds the absolute values on each axis and
        /// halves the sum. For example, min (-1, -2, -0.5) and max (1, 2, 1.5) give (2, 4, 2) / 2 =
        /// (1, 2, 1).
        /// </summary>
        public static Vector3 GetModelSize(int hash)
        {
            float minX, minY, minZ, maxX, maxY, maxZ;
            unsafe
            {
                Function.Call(Hash.GET_MODEL_DIMENSIONS, hash, &minX, &minY, &minZ, &maxX, &maxY, &maxZ);
            }
            return new Vector3(Math.Abs(minX) + Math.Abs(maxX), Math.Abs(minY) + Math.Abs(maxY), Math.Abs(minZ) + Math.Abs(maxZ)) / 2f;
        }

        /// <summary>
        /// The native fills four int components through pointers; Color.FromArgb takes alpha first,
        /// so the arguments are reordered.
        /// </summary>
        public static Color GetHUDColor(HudColour color)
        {
            int r, g, b, a;
            unsafe
            {
                Function.Call(Hash.GET_HUD_COLOUR, (int)color, &r, &g, &b, &a);

                return Color.FromArgb(a, r, g, b);
            }
        }

        /// <summary>
        /// Gives the ped an assault SMG, sets accuracy to 100, and adds it to the player's group so
        /// that it never leaves. The group id is read before the ped is added.
        /// </summary>
        public static void MakePedBodyGaurd(Ped p)
        {
            int playerGroup = Function.Call<int>(Hash.GET_PLAYER_GROUP, Game.Player);
            LORLAVONative.GivePedWeapon(p, "WEAPON_ASSAULTSMG");
            p.Accuracy = 100;
            Function.Call(Hash.SET_PED_AS_GROUP_MEMBER, p, playerGroup);
            Function.Call(Hash.SET_PED_NEVER_LEAVES_GROUP, p, true);
        }

        /// <summary>
        /// Walks the blips produced by the iterator helpers and returns the first one whose info
        /// type equals 4; it returns null when the walk ends with no match.
        /// </summary>
        public static Blip GetMarkerBlip()
        {
            int i = _GET_BLIP_INFO_ID_ITERATOR();
            int blip = GET_FIRST_BLIP_INFO_ID(i);
            while (DOES_BLIP_EXIST(blip))
            {
                // Wraps the raw handle in a Blip only on a match.
                if (GET_BLIP_INFO_ID_TYPE(blip) == 4) return new Blip(blip);

                // Advances the same iterator value that GET_FIRST_BLIP_INFO_ID started from.
                blip = GET_NEXT_BLIP_INFO_ID(i);
            }
            return null;
        }

        public static void SetRouteToBlip(Blip b)
        {
            Function.Call(Hash.SET_BLIP_ROUTE, b, true);
        }
        /// <summary>
        /// A null blip is ignored, so the result of GetMarkerBlip can be passed in directly even
        /// when nothing was found.
        /// </summary>
        public static void ClearRoute(Blip b)
        {
            if (b != null)
                Function.Call(Hash.SET_BLIP_ROUTE, b, false);
        }

        /// <summary>
        /// Switches player control to the given ped; both trailing flags are passed as false.
        /// </summary>
        public static void SetPlayerPed(Ped ped)
        {
            Function.Call(Hash.CHANGE_PLAYER_PED, Game.Player, ped, false, false);
        }
        public static void SetPlayerInvincible(Player p, bool toggle)
        {
            Function.Call(Hash.SET_PLAYER_INVINCIBLE, p, toggle);
        }
        public static bool GetPlayerInvincible(Player p)
        {
            return Function.Call<bool>(Hash.GET_PLAYER_INVINCIBLE, p);
        }

        /// <summary>
        /// Looks up the weapon hash by name and gives the weapon with 1000 rounds.
        /// </summary>
        public static void GivePedWeapon(Ped p, string weaponName)
        {
            Function.Call(Hash.GIVE_DELAYED_WEAPON_TO_PED, p, GetHashKey(weaponName), 1000, 0);
        }

        /// <summary>
        /// Enables ragdolling before requesting it, so a ped that had ragdolling switched off still
        /// goes limp.
        /// </summary>
        public static void ForceRagdoll(Ped p)
        {
            Function.Call(Hash.SET_PED_CAN_RAGDOLL, p, true);
            Function.Call(Hash.SET_PED_TO_RAGDOLL, p, 0, 0, 0, true, true, true);
        }



        /// <summary>
        /// Hashes the string through the game's own hash function, returned as a signed int.
        /// </summary>
        public static int GetHashKey(string s)
        {
            return Function.Call<int>(Hash.GET_HASH_KEY, s);
        }

        /// <summary>
        /// Sets the player's CanControlCharacter flag to the given value.
        /// </summary>
        public static void ToggleUserInput(bool toggle)
        {

            Game.Player.CanControlCharacter = toggle;
        }

        /// <summary>
        /// Draws a marker and, unless glow is false, adds a light of the same colour at the
        /// marker's position with range 6 and intensity 0.2.
        /// </summary>
        public static void RenderMarker(MarkerType type, Vector3 position, Vector3 rotation, Color color, Vector3 scale, bool bobUpAndDown, bool faceCamera, bool rotate, bool drawWhenIntersectEnt, bool glow = true)
        {
            Function.Call(Hash.DRAW_MARKER, (int)type, position.X, position.Y, position.Z, 0, 0, 0, rotation.X, rotation.Y, rotation.Z, scale.X, scale.Y, scale.Z, color.R, color.G, color.B, color.A, bobUpAndDown, faceCamera, 2, rotate, 0, 0, drawWhenIntersectEnt);

            if (glow) DrawLight(position, color, 6f, 0.2f);
        }
        /// <summary>
        /// The private helpers from here down are used only by GetMarkerBlip; this one produces the
        /// iterator value the others take.
        /// </summary>
        private static int _GET_BLIP_INFO_ID_ITERATOR()
        {
            return Function.Call<int>((Hash)0x186E5D252FA50E7D);
        }
        private static int GET_FIRST_BLIP_INFO_ID(int iterator)
        {
            return Function.Call<int>(Hash.GET_FIRST_BLIP_INFO_ID, iterator);
        }
        private static bool DOES_BLIP_EXIST(int id)
        {
            return Function.Call<bool>(Hash.DOES_BLIP_EXIST, id);
        }
        private static int GET_NEXT_BLIP_INFO_ID(int iterator)
        {
            return Function.Call<int>((Hash)0x14F96AA50D6FBEA7, iterator);
        }
        private static int GET_BLIP_INFO_ID_TYPE(int id)
        {
            return Function.Call<int>(Hash.GET_BLIP_INFO_ID_TYPE, id);
        }
        /// <summary>
        /// Returns the model's display label, not readable text; GetVehicleInGameName turns it into
        /// readable text.
        /// </summary>
        public static string GetVehicleModelName(Vehicle v)
        {
            return Function.Call<string>(Hash.GET_DISPLAY_NAME_FROM_VEHICLE_MODEL, v.Model.Hash);
        }
        /// <summary>
        /// Goes through GetGXTString, so a label with no text entry comes back uppercased.
        /// </summary>
        public static string GetVehicleInGameName(Vehicle v)
        {
            return GetGXTString(GetVehicleModelName(v));
        }
        /// <summary>
        /// Splits text into consecutive chunks of Nth characters, with any shorter remainder as the
        /// last chunk. For example, "abcdefg" with Nth 3 gives "abc", "def", "g"; empty text gives
        /// an empty array.
        /// </summary>
        private static string[] SplitStringEveryNth(string text, int Nth)
        {
            var parts = new List<string>();
            string currPart = "";
            int countInPart = 0;
            for (int i = 0; i < text.Length; i++)
            {
                currPart += text[i];
                countInPart++;

                if (i != 0 && countInPart == Nth)
                {
                    parts.Add(currPart);
                    currPart = "";
                    countInPart = 0;
                }
            }

            // Keeps the trailing remainder when the length is not a multiple of Nth.
            if (currPart != "")
                parts.Add(currPart);

            return parts.ToArray();
        }
        /// <summary>
        /// Pushes text as substring components of at most 99 characters each; for example, a
        /// 250-character text is pushed as 99, 99 and 52 characters.
        /// </summary>
        public static void PushBigString(string Text)
        {
            var splitString = SplitStringEveryNth(Text, 99);

            for (int i = 0; i < splitString.Length; i++)
            {
                // Substring at offset i * 99 with the chunk's length yields the same characters as
                // splitString[i].
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, Text.Substring(i * 99, splitString[i].Length));
            }
        }
        /// <summary>
        /// Label passed as the text entry before substring components are pushed, so the pushed
        /// components supply the displayed text.
        /// </summary>
        public static string LongStringGXT { get { return "jamyfafi"; } }
        /// <summary>
        /// The order matters: set the format entry, push the text, then display. length defaults to
        /// -1, and sound is passed to the display call.
        /// </summary>
        public static void ShowHelp(string Text, bool sound = true, int length = -1)
        {
            Function.Call(Hash._SET_TEXT_COMPONENT_FORMAT, LongStringGXT);
            PushBigString(Text);
            Function.Call(Hash._DISPLAY_HELP_TEXT_FROM_STRING_LABEL, 0, 0, sound, length);
        }
        /// <summary>
        /// Plays a notification sound chosen by the current character and requests the icon's
        /// texture dictionary. It then builds the message text and, only when a title is given,
        /// attaches the icon and title before drawing the notification.
        /// </summary>
        public static void ShowNotification(string message, string messageTitle, bool Blinking, string txdEntry, string txdDict, int notificationType = 0)
        {
            // Four entries, with the last repeating the first set; the integer value of
            // GetCurrentPlayerType selects one.
            string[] phoneSpeeches = new[] { "Phone_SoundSet_Michael", "Phone_SoundSet_Franklin", "Phone_SoundSet_Trevor", "Phone_SoundSet_Michael" };

            Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Notification", phoneSpeeches[(int)GetCurrentPlayerType()], 1);

            // The dictionary is requested but not waited on before the icon is used.
            RequestTextureDictionary(txdDict);

            Function.Call(Hash._SET_NOTIFICATION_TEXT_ENTRY, LongStringGXT);
            // The message passes through GameHelper.MetaAddString before being pushed in chunks.
            PushBigString(GameHelper.MetaAddString(message));

            // An empty or null title skips the icon and title call entirely, so txdEntry and
            // txdDict only affect the request.
            if (!string.IsNullOrEmpty(messageTitle))
                Function.Call((Hash)0x1CCD9A37359072CF, txdEntry, txdDict, 0, notificationType, GameHelper.MetaAddString(messageTitle), 0);

            // Draws the notification built by the calls above; the returned int is discarded.
            Function.Call<int>(Hash._DRAW_NOTIFICATION, Blinking, 1);
        }

        /// <summary>
        /// Maps a vehicle model hash to a maker name: its text label with asTextLabel, otherwise the
        /// name of its logo texture, where the two differ. Hashes not matched by the switch fall
        /// through to the checks below, and the result is an empty string when nothing matches.
        /// </summary>
        public static string GetVehicleBrand(uint vehicleHash, bool asTextLabel = false)
        {
            // Case labels in a C# switch must be unique, so each hash appears under only one maker
            // here.
            switch (vehicleHash)
            {
                case 544021352: return "HIJAK";
                case 3117103977: return "WEENY";
                case 3728579874: return "ANNIS";
                case 627094268: return "CHARIOT";
                case 142944341:
                case 3486135912: return (asTextLabel) ? "GALLIVAN" : "GALIVANTER";
                case 699456151:
                case 1126868326:
                case 2633113103: return "BF";
                case 384071873:
                case 1177543287:
                case 1337041428:
                case 2299640309:
                case 2728226064:
                case 3039514899:
                case 3548084598:
                case 3900892662: return (asTextLabel) ? "BENEFAC" : "BENEFACTOR";
                case 873639469:
                case 1348744438:
                case 1349725314:
                case 3101863448:
                case 3172678083:
                case 3783366066: return (asTextLabel) ? "UBERMACH" : "UBERMACHT";
                case 758895617:
                case 3078201489: return "TRUFFADE";
                case 1051415893:
                case 1737773231:
                case 2360515092:
                case 3663206819:
                case 4152024626:
                case 4289813342: return (asTextLabel) ? "DEWBAUCH" : "DEWBAUCHEE";
                case 1032823388:
                case 2136773105:
                case 2833484545:
                case 3286105550: return "OBEY";
                case 1507916787:
                case 1909141499:
                case 2400073108: return "CHEVAL";
                case 1783355638: return (asTextLabel) ? "JACKSHP" : "JACKSHEEPE";
                case 464687292:
                case 523724515:
                case 741586030:
                case 1531094468:
                case 1645267888:
                case 1762279763:
                case 1922257928:
                case 2411098011:
                case 2485144969:
                case 2487343317:
                case 2519238556:
                case 2609945748:
                case 2611638396:
                case 2948279460:
                case 3387490166:
                case 3469130167: return "DECLASSE";
                case 1777363799:
                case 2006918058:
                case 2170765704:
                case 2411965148:
                case 3144368207:
                case 3505073125:
                case 3609690755:
                case 3612755468:
                case 3796912450: return "ALBANY";
                case 65402552:
                case 736902334:
                case 1770332643:
                case 2494797253:
                case 2751205197:
                case 3253274834:
                case 3627815886:
                case 3705788919:
                case 3990165190:
                case 4278019151: return "BRAVADO";
                case 1162065741:
                case 1545842587:
                case 2072687711:
                case 2196019706:
                case 2983812512: return (asTextLabel) ? "GROTTI" : "Grotti_2";
                case 108773431: return (asTextLabel) ? "INVERTO" : "Invetero";
                case 37348240:
                case 80636076:
                case 456714581:
                case 728614474:
                case 729783779:
                case 989381445:
                case 1069929536:
                case 1830407356:
                case 1912215274:
                case 2046537925:
                case 2053223216:
                case 2598821281:
                case 2643899483:
                case 2817386317:
                case 2971866336:
                case 3105951696:
                case 3484649228:
                case 3695398481:
                case 3852654278:
                case 3984502180: return "VAPID";
                case 48339065:
                case 516990260:
                case 887537515:
                case 1171614426:
                case 1747439474:
                case 1876516712:
                case 1941029835:
                case 1951180813:
                case 2132890591:
                case 2307837162:
                case 2549763894:
                case 3089277354:
                case 4175309224: return "BRUTE";
                case 2844316578: return "BOLLOKAN";
                case 3670438162:
                case 3703357000: return "OCELOT";
                case 321739290:
                case 914654722:
                case 1221512915:
                case 2230595153:
                case 2859047862: return "CANIS";
                case 3003014393: return "OVERFLOD";
                case 55628203:
                case 338562499:
                case 418536135:
                case 1987142870:
                case 3401388520:
                case 3403504941:
                case 3861591579:
                case 4180675781: return "PEGASSI";
                case 2199527893:
                case 4067225593: return "IMPONTE";
                case 850565707:
                case 886934177:
                case 970598228:
                case 1682114128:
                case 2016857647:
                case 2249373259:
                case 2391954683:
                case 3087195462:
                case 3164157193: return "KARIN";
                case 788045382:
                case 904750859:
                case 2841686334:
                case 3917501776: return "MAIBATSU";
                case 1672195559:
                case 2623969160:
                case 2997294755:
                case 3188613414:
                case 3950024287: return "DINKA";
                case 3157435195: return "FATHOM";
                case 2672523198: return "COIL";
                case 3903372712:
                case 4205676014: return (asTextLabel) ? "LAMPADA" : "LAMPADATI";
                case 3249425686: return "PFISTER";
                case 499169875: return "SCHYSTER";
                case 1269098716:
                case 2333339779:
                case 4280472072: return (asTextLabel) ? "DUNDREAR" : "DUNDREARY";
                case 444583674:
                case 475220373:
                case 850991848:
                case 1074326203:
                case 1491375716:
                case 1560980623:
                case 1886712733:
                case 2164484578:
                case 3288047904:
                case 3410276810:
                case 3448987385:
                case 3471458123:
                case 3510150843: return "HVY";
                case 569305213:
                case 1353720154:
                case 1938952078:
                case 2112052861:
                case 3347205726: return "MTL";
                case 1641462412:
                case 2218488798: return "STANLEY";
                case 1518533038:
                case 1917016601:
                case 2157618379: return "JOBUILT";
                case 3486509883: return "MAMMOTH";
                case 1723137093:
                case 4174679674: return (asTextLabel) ? "ZIRCONIU" : "ZIRCONIUM";
                case 3385765638:
                case 4154065143: return "SHITZU";
                case 743478836:
                case 2006142190:
                case 2154536131: return (asTextLabel) ? "WESTERN" : "WESTERNMOTORCYCLE";
                case 11251904:
                case 1147287684:
                case 2166734073:
                case 3025077634: return "NAGASAKI";
                case 3660088182: return (asTextLabel) ? "PRINCIPL" : "PRINCIPE";
                case 301427732: return "LCC";
                case 448402357:
                case 1131912276:
                // These hashes give an empty string as a text label but a named logo otherwise.
                case 4108429845: return (asTextLabel) ? "" : "Ped";
                case 1127861609:
                case 3061159916:
                case 3894672200: return (asTextLabel) ? "" : "TriCycles";
                case 330661258:
                case 1123216662:
                case 1581459400: return "ENUS";
                case 884422927: return (asTextLabel) ? "EMPEROR" : "EMPORER";
                case 3005245074: return "VULCAR";
                default: break;
            }
            // The if chain is reached only for hashes without a case above, and it is checked top
            // to bottom.
            if (vehicleHash == 3945366167) return "BF";
            if (vehicleHash == 92612664) return "CANIS";
            if (vehicleHash == 1488164764) return "BRAVADO";
            if (vehicleHash == 117401876) return "ALBANY";
            if (vehicleHash == 2891838741) return "PEGASSI";
            if (vehicleHash == 2997294755) return "DINKA";
            if (vehicleHash == 4152024626) return (asTextLabel) ? "DEWBAUCH" : "DEWBAUCHEE";
            if (vehicleHash == 408192225) return (asTextLabel) ? "GROTTI" : "Grotti_2";
            if (vehicleHash == 486987393) return "ENUS";
            if (vehicleHash == 767087018) return "ALBANY";
            if (vehicleHash == 1836027715) return "DINKA";
            if (vehicleHash == 743478836) return "DINKA";
            if (vehicleHash == 1836027715) return "DINKA";
            if (vehicleHash == 3089165662 || vehicleHash == 3449006043) return "VAPID";
            if (vehicleHash == 1373123368) return "VULCAR";
            if (vehicleHash == 75131841 || vehicleHash == 3863274624 || vehicleHash == 3057713523) return (asTextLabel) ? "BENEFAC" : "BENEFACTOR";
            if (vehicleHash == 841808271) return "DECLASSE";
            if (vehicleHash == 1078682497) return (asTextLabel) ? "LAMPADA" : "LAMPADATI";
            if (vehicleHash == 1011753235) return (asTextLabel) ? "INVERTO" : "Invetero";
            if (vehicleHash == 4135840458) return "LCC";
            if (vehicleHash == 1265391242) return "SHITZU";
            if (vehicleHash == 3205927392) return (asTextLabel) ? "LAMPADA" : "LAMPADATI";
            if (vehicleHash == 3705788919) return "BRAVADO";
            if (vehicleHash == 729783779) return "VAPID";
            if (vehicleHash == 3188613414) return "DINKA";
            // The final else gives an empty string for any hash not matched anywhere.
            if (vehicleHash == 3663206819) return (asTextLabel) ? "DEWBAUCH" : "DEWBAUCHEE";
            else return "";
        }
    }
}
