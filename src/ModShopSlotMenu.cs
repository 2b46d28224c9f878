/*
 * Previews and applies vehicle modifications for one mod slot while moving the scripted camera to
 * a view of that part. The constructor records the slot's installed mod and picks a camera pose.
 * InitControls lists a stock option plus every mod the slot offers and marks the installed one.
 * Highlighting an item fits it as a preview through ChangeItemSelection, and pressing it commits
 * by updating originalModID. OnClose writes originalModID back, so an unpressed preview is
 * reverted, and swings the camera back to the spoiler view.
 */
using GTA;
using GTA.Math;
using valsatro.GUI;
using System.Drawing;
using System;
using GTA.Native;

namespace valsatro
{
    class ModShopSlotMenu : BaseMenu
    {
        private Vehicle _vehicle;
        private int _slotIndex;
        /// <summary>
        /// Mod index that counts as installed, with -1 for stock; set at construction and on each
        /// press, and restored by OnClose.
        /// </summary>
        private int originalModID;
        private string _title;
        /// <summary>
        /// Only consulted for slot 23: a wheel mod is marked installed only when the vehicle's
        /// current wheel type equals this value.
        /// </summary>
        public int originalWheelType = -1;
        public ModShopSlotMenu(Vehicle vehicle, int slotIndex, string title)
        {
            _vehicle = vehicle;
            _slotIndex = slotIndex;
            BlockPlayerInputEntirely = true;
            _title = title;
            // The header text is blank; the section name in _title appears instead as the divider
            // added in InitControls.
            TitleText = "  ";
            TitleFont = GTAFont.Title;
            TitleColor = Color.White;
            TitleBackground = new SpriteDefinition("SHOPUI_TITLE_CARMOD", "SHOPUI_TITLE_CARMOD");
            CustomThemeColor = Color.White;
            BlockPlayerInputEntirely = true;
            // Moving the highlight previews that item on the vehicle without committing it.
            OnMenuHighlightItem += ChangeItemSelection;
            // Read before any preview changes the vehicle, so it holds the mod fitted when the
            // menu opened.
            originalModID = Function.Call<int>(GTA.Native.Hash.GET_VEHICLE_MOD, _vehicle, _slotIndex);

            // Camera poses are given in vehicle-local space and converted to world space once, so
            // they reflect where the vehicle stood when the menu was built.
            Transform UnderneathWheel = new Transform(new Vector3(0, 0.0f, 2f), new Vector3(-90f, 0, 0));
            UnderneathWheel = LORLAVOMath.LocalOffsetToWorldSpace(UnderneathWheel, _vehicle);
            Transform FrontBumper = new Transform(new Vector3(2f, -3.5f, 1.5f), new Vector3(-15f, 0, 45));
            FrontBumper = LORLAVOMath.LocalOffsetToWorldSpace(FrontBumper, _vehicle);
            Transform BackBumper = new Transform(new Vector3(0f, 3.6f, 0.5f), new Vector3(-20f, 0, 180));
            BackBumper = LORLAVOMath.LocalOffsetToWorldSpace(BackBumper, _vehicle);
            Transform Exhaust = new Transform(new Vector3(0.5f, -3.5f, 0.5f), new Vector3(-15f, 0, 25));
            Exhaust = LORLAVOMath.LocalOffsetToWorldSpace(Exhaust, _vehicle);

            Transform LeftWing = new Transform(new Vector3(-3f, 0, 0.5f), new Vector3(-15f, 0, -90));
            LeftWing = LORLAVOMath.LocalOffsetToWorldSpace(LeftWing, _vehicle);

            Transform Spoiler = new Transform(new Vector3(-2f, 3f, 1.5f), new Vector3(-20f, 0, -140));
            Spoiler = LORLAVOMath.LocalOffsetToWorldSpace(Spoiler, _vehicle);

            Transform InsideCamera = LORLAVOMath.LocalOffsetToWorldSpace(new Transform(new Vector3(2f, 1, 0f), new Vector3(0f, 0f, 90f)), _vehicle);
            Transform RightHeadlight = LORLAVOMath.LocalOffsetToWorldSpace(new Transform(new Vector3(2f, -1f, 0f), new Vector3(0f, 0f, 90f)), _vehicle);




            // One camera pose per mod slot, defaulting to the spoiler view; slot 0 gets the front
            // bumper view, slot 23 the inside view and slot 15 falls back to the spoiler.
            // slotIndex must be 0–31 or the lookup below throws IndexOutOfRangeException.
            Transform[] modSlotCameraViews = new Transform[32];
            for (int s = 0; s < modSlotCameraViews.Length; s++)
            {
                modSlotCameraViews[s] = Spoiler;
            }
            modSlotCameraViews[0] = FrontBumper;
            modSlotCameraViews[1] = BackBumper;
            modSlotCameraViews[2] = Exhaust;
            modSlotCameraViews[3] = LeftWing;
            modSlotCameraViews[4] = Exhaust;
            modSlotCameraViews[5] = Spoiler;
            modSlotCameraViews[6] = Spoiler;
            modSlotCameraViews[7] = Spoiler;
            modSlotCameraViews[8] = Spoiler;
            modSlotCameraViews[9] = Spoiler;
            modSlotCameraViews[10] = Spoiler;
            modSlotCameraViews[23] = InsideCamera;
            modSlotCameraViews[24] = RightHeadlight;

            AnimatedCameraScript.TransitionToPoint(modSlotCameraViews[slotIndex], 500);
            AnimatedCameraScript.CameraShake(CameraShake.Hand, 1.0f);
        }

        /// <summary>
        /// Only items whose UserData is an int react, so the divider is ignored; -1 removes the
        /// slot's mod and any other value fits that mod index.
        /// </summary>
        private void ChangeItemSelection(object sender, EventArgs e)
        {
            if (GetSelectedMenuItem().UserData is int)
            {
                int id = (int)GetSelectedMenuItem().UserData;

                // A mod kit is assigned first, since mod changes on a vehicle take effect only
                // once a kit is set.
                Function.Call(GTA.Native.Hash.SET_VEHICLE_MOD_KIT, _vehicle, 0);
                if (id == -1)
                {
                    Function.Call(GTA.Native.Hash.REMOVE_VEHICLE_MOD, _vehicle, _slotIndex);
                }
                else
                {
                    Function.Call(GTA.Native.Hash.SET_VEHICLE_MOD, _vehicle, _slotIndex, id, true);
                }
            }
        }

        public override void OnClose()
        {
            base.OnClose();
            // Because press handlers update originalModID, a committed choice survives here while
            // a highlighted-only preview is undone.
            Function.Call(GTA.Native.Hash.SET_VEHICLE_MOD, _vehicle, _slotIndex, originalModID, true);
            // Same local pose as the spoiler view built in the constructor.
            AnimatedCameraScript.TransitionToPoint(LORLAVOMath.LocalOffsetToWorldSpace(new Transform(new Vector3(-2f, 3f, 1.5f), new Vector3(-20f, 0, -140)), _vehicle), 500);
            AnimatedCameraScript.CameraShake(CameraShake.Hand, 1f);
        }

        public override void InitControls()
        {
            base.InitControls();
            AddMenuItem(new Devider(_title));

            // Slot 23 gets no stock button, so its list holds only the mods themselves.
            if (_slotIndex != 23)
            {
                Button removeButton = new Button("Stock " + LORLAVONative.GetGXTString(Function.Call<string>(GTA.Native.Hash.GET_MOD_SLOT_NAME, _vehicle, _slotIndex), true));
                // -1 makes ChangeItemSelection preview the bare slot when this button is
                // highlighted.
                removeButton.UserData = -1;
                removeButton.OnPress += (sender, args) =>
                {
                    Function.Call(GTA.Native.Hash.SET_VEHICLE_MOD_KIT, _vehicle, 0);
                    Function.Call(GTA.Native.Hash.SET_VEHICLE_MOD, _vehicle, _slotIndex, -1, true);
                    if (_slotIndex == 23)
                    {
                        Function.Call(GTA.Native.Hash.SET_VEHICLE_MOD, _vehicle, 24, -1, true);
                    }
                    // Committing stock keeps OnClose from putting the old mod back;
                    // RefreshControls then lets the list show the new installed state.
                    originalModID = -1;
                    RefreshControls();
                };
                // The stock entry is marked when the slot currently has no mod (-1).
                if (Function.Call<int>(GTA.Native.Hash.GET_VEHICLE_MOD, _vehicle, _slotIndex) == -1)
                {
                    removeButton.AddModIcons();
                }
                AddMenuItem(removeButton);
            }

            // Mod indices run from 0 to modsCount - 1; a count of zero leaves only the stock
            // button.
            int modsCount = Function.Call<int>(GTA.Native.Hash.GET_NUM_VEHICLE_MODS, _vehicle, _slotIndex);
            for (int i = 0; i < modsCount; i++)
            {
                // A per-iteration copy for the lambdas below; the for variable i is shared across
                // iterations, so capturing it would leave every button using modsCount.
                int index = i;
                string modName = LORLAVONative.GetGXTString(Function.Call<string>(GTA.Native.Hash.GET_MOD_TEXT_LABEL, _vehicle, _slotIndex, index), true);
                // Falls back to a numbered name, such as "Mod 3" for index 3, when the label
                // resolves to an empty string.
                if (modName == "")
                {
                    modName = string.Format("Mod {0}", i);
                }
                Button modButton = new Button(modName);
                modButton.UserData = index;
                modButton.OnPress += (s, e) =>
                {
                    Function.Call(GTA.Native.Hash.SET_VEHICLE_MOD_KIT, _vehicle, 0);
                    Function.Call(GTA.Native.Hash.SET_VEHICLE_MOD, _vehicle, _slotIndex, index, true);
                    // For slot 23 the same index is also written to slot 24, so both wheel slots
                    // carry the chosen mod.
                    if (_slotIndex == 23)
                    {
                        Function.Call(GTA.Native.Hash.SET_VEHICLE_MOD, _vehicle, 24, index, true);
                    }
                    originalModID = index;
                    RefreshControls();
                };

                // For wheels, a matching index counts as installed only under the recorded wheel
                // type, so the same index under another wheel type isn't marked.
                if (_slotIndex == 23)
                {
                    if (Function.Call<int>(GTA.Native.Hash.GET_VEHICLE_MOD, _vehicle, _slotIndex) == index)
                    {
                        if (Function.Call<int>(GTA.Native.Hash.GET_VEHICLE_WHEEL_TYPE, _vehicle) == originalWheelType)
                        {
                            modButton.AddModIcons();
                            // Moves the highlight onto the installed mod so the list opens
                            // positioned there.
                            SetSelectedItem(modButton);
                        }
                    }
                }
                else
                {
                    if (Function.Call<int>(GTA.Native.Hash.GET_VEHICLE_MOD, _vehicle, _slotIndex) == index)
                    {
                        modButton.AddModIcons();
                        SetSelectedItem(modButton);
                    }
                }

                AddMenuItem(modButton);
            }
        }
    }
}
