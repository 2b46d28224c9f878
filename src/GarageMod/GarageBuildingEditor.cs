/*
 * Provides the in-game editor for one garage building. Its menu teleports the player, sets garage
 * prices, edits the purchase cutscene's length and camera nodes, and opens sub-menus for camera
 * angles and marker transforms. Its per-frame update draws labelled arrows at markers near the
 * camera. Camera angles come from ChooseCameraAngleMenu and are copied into the layout when that
 * menu closes. Marker and slot transforms are changed in TransformEditorMenu, whose sliders write
 * straight into the transform they were given. Opening the editor sets ConstVars.EditorEnabled,
 * and closing it clears the flag and saves the building.
 */
using System;
using GTA;
using GTA.Native;
using GTA.Math;
using valsatro.GUI;
using System.Drawing;
 
namespace valsatro.GarageMod
{
    class GarageBuildingEditor : BaseMenu
    {
        GarageBuilding _building;

        public GarageBuildingEditor(GarageBuilding b)
            : base()
        {
            _building = b;
            this.TitleText = b.FriendlyName;
            this.TitleFont = GTAFont.Title;
            // While this flag is set, SinglePlayerGarageScript.OnTick still ticks menus but
            // returns before its init, building updates and vehicle checks.
            ConstVars.EditorEnabled = true;
        }
        private void AddEditTransformButton(Transform transform, string buttonText)
        {
            Button editTransformButton = new Button(buttonText);
            // The lambda captures this call's transform and text, so each button opens an editor
            // on its own marker.
            editTransformButton.OnPress += (a, b) =>
            {
                TransformEditorMenu teMenu = new TransformEditorMenu(transform, buttonText);
                AddMenu(teMenu);
            };
            AddMenuItem(editTransformButton);
        }
        public override void OnClose()
        {
            base.OnClose();
            // Clears the flag set in the constructor and saves the building, so edits made through
            // all the sub-menus are written out in one step here.
            ConstVars.EditorEnabled = false;
            _building.SaveBuilding();
        }
        public override void InitControls()
        {
            base.InitControls();
          
            Button cutscene1AddNodeButton = new Button("Add Cutscene Node");
            Button cutscene1RemoveNodeButton = new Button("Remove Cutscene Node");

            Button teleportInsideButton = new Button("Teleport Inside");
            Button teleportOutsideButton = new Button("Teleport Outside");

            Button chooseGarageViewButton = new Button("Manage Garage Camera View");
            Button chooseBuildingOverviewButton = new Button("Building Overview Camera View");

            Button priceRangeButton = new Button("Set Price Range");

            priceRangeButton.OnPress += (a, b) =>
            {
                // The input must parse as a whole number. Otherwise no price changes, though the
                // controls are still rebuilt.
                string input = Game.GetUserInput(20);

                int p = 0;

                if(int.TryParse(input, out p))
                {
                    foreach(Garage g in _building.Garages)
                    {
                        // Next(1, 10) returns 1 to 9, so each garage gets its own price between
                        // 2500 and 22500 above the base. For example, entering 100000 yields
                        // prices from 102500 to 122500.
                        g.Info.Price = p + (GameHelper.rand.Next(1, 10) * 2500);
                    }
                }
                // Rebuilding the controls updates the Rough Price label, which shows the first
                // garage's price.
                RefreshControls();
            };

            teleportInsideButton.OnPress += (a, b) =>
            {
                Game.Player.Character.Position = _building.Layout_Inside.PlayerSpawnGarage.Position;
                Game.Player.Character.Rotation = _building.Layout_Inside.PlayerSpawnGarage.Rotation;
            };

            teleportOutsideButton.OnPress += (a, b) =>
            {
                Game.Player.Character.Position = _building.Layout_Outside.PlayerSpawnOutside.Position;
                Game.Player.Character.Rotation = _building.Layout_Outside.PlayerSpawnOutside.Rotation;
            };

            chooseBuildingOverviewButton.OnPress += (a, b) =>
            {
                // The free camera starts from the current gameplay camera view. When it closes,
                // its final position and rotation are copied into
                // Layout_Outside.SelectGarageCameraView.
                ChooseCameraAngleMenu angleMenu = new ChooseCameraAngleMenu(LORLAVONative.GetGameplayCameraTransform());
                angleMenu.OnMenuClose += (c, d) =>
                {
                    _building.Layout_Outside.SelectGarageCameraView.Position = angleMenu.CameraTransform.Position;
                    _building.Layout_Outside.SelectGarageCameraView.Rotation = angleMenu.CameraTransform.Rotation;
                };
                AddMenu(angleMenu);
            };

            chooseGarageViewButton.OnPress += (a, b) =>
            {
                // Same flow as the overview button, but the result goes into the inside layout's
                // ManageGarageCameraTransform.
                ChooseCameraAngleMenu angleMenu = new ChooseCameraAngleMenu(LORLAVONative.GetGameplayCameraTransform());
                angleMenu.OnMenuClose += (c, d) =>
                {
                    _building.Layout_Inside.ManageGarageCameraTransform.Position = angleMenu.CameraTransform.Position;
                    _building.Layout_Inside.ManageGarageCameraTransform.Rotation = angleMenu.CameraTransform.Rotation;
                };
                AddMenu(angleMenu);
            };

            cutscene1AddNodeButton.OnPress += (a, b) =>
            {
                // A new node starts as a default Transform. Rebuilding the controls gives it a
                // Camera Point button so it can be aimed.
                _building.Layout_Outside.PurchaseGarageCutscenePoints1.Add(new Transform());
                RefreshControls();
            };
            cutscene1RemoveNodeButton.OnPress += (a, b) =>
            {
                // Only the last node is removed, and an empty list is left alone, so the remaining
                // Camera Point numbers stay contiguous.
                if (_building.Layout_Outside.PurchaseGarageCutscenePoints1.Count > 0)
                {
                    _building.Layout_Outside.PurchaseGarageCutscenePoints1.RemoveAt(_building.Layout_Outside.PurchaseGarageCutscenePoints1.Count - 1);
                }
                RefreshControls();
            };

            AddMenuItem(new Devider("Helpers"));
            AddMenuItem(teleportInsideButton);
            AddMenuItem(teleportOutsideButton);

            AddMenuItem(new Devider("Pricing"));
            // Garages[0] is read here, so the building needs at least one garage when the controls
            // are built.
            AddMenuItem(new Label("Rough Price: " + _building.Garages[0].Info.Price.ToString()));
            AddMenuItem(priceRangeButton);

            AddMenuItem(new Devider("Purchased Cutscene Part 1"));
            Slider cutscene1Length = new Slider("Cutscene Length");
            cutscene1Length.MinValue = 1f;
            cutscene1Length.MaxValue = 30f;
            cutscene1Length.IncrementValue = 0.1f;
            cutscene1Length.ShowValue = true;
            cutscene1Length.Value = _building.Layout_Outside.PurhaseGarageCutscene1Length;
            cutscene1Length.ValueChanged += (a, b) =>
            {
                // The slider runs from 1 to 30 in steps of 0.1. The stored length is rounded to
                // two places, so a float such as 4.30000019 is kept as 4.3.
                _building.Layout_Outside.PurhaseGarageCutscene1Length = LORLAVOMath.RoundToPlaces(cutscene1Length.Value, 2);
            };
            AddMenuItem(cutscene1Length);
            AddMenuItem(cutscene1AddNodeButton);
            AddMenuItem(cutscene1RemoveNodeButton);

            for (int i = 0; i < _building.Layout_Outside.PurchaseGarageCutscenePoints1.Count; i++)
            {
                // This is a per-iteration copy of i. The for loop has a single i, so lambdas
                // capturing it would all see its final value, Count, and index past the list.
                int pointIndex = i;
                Button PointButton = new Button("Camera Point " + i);
                PointButton.OnPress += (a, c) =>
                {
                    ChooseCameraAngleMenu angleMenu = new ChooseCameraAngleMenu(LORLAVONative.GetGameplayCameraTransform());
                    angleMenu.OnMenuClose += (d, e) =>
                    {
                        _building.Layout_Outside.PurchaseGarageCutscenePoints1[pointIndex].Position = angleMenu.CameraTransform.Position;
                        _building.Layout_Outside.PurchaseGarageCutscenePoints1[pointIndex].Rotation = angleMenu.CameraTransform.Rotation;
                    };
                    AddMenu(angleMenu);
                };
                AddMenuItem(PointButton);
            }

            AddMenuItem(new Devider("Scenery"));
            AddEditTransformButton(_building.Layout_Outside.ForSaleSignTransform, "For Sale Sign");

            AddMenuItem(new Devider("Camera Angles"));
            AddMenuItem(chooseGarageViewButton);
            AddMenuItem(chooseBuildingOverviewButton);
            

            AddMenuItem(new Devider("Edit Markers (Inside)"));
            AddEditTransformButton(_building.Layout_Inside.PlayerSpawnGarage, "Spawn Point (Inside)");
            AddEditTransformButton(_building.Layout_Inside.ExitGaragePoint, "Exit Garage Marker");
            AddEditTransformButton(_building.Layout_Inside.ManageGaragePoint, "Manage Garage Marker");

            AddMenuItem(new Devider("Edit Markers (Outside)"));
            AddEditTransformButton(_building.Layout_Outside.PlayerSpawnOutside, "Spawn Point (Outside)");
            AddEditTransformButton(_building.Layout_Outside.EnterGaragePoint, "Enter Garage Marker");

            AddMenuItem(new Devider("Edit Vehicle Slots"));
            foreach(GarageSlot s in _building.Layout_Inside.VehicleSlots)
            {
                AddEditTransformButton(s.Location, "Slot " + s.SlotIndex);
            }

          
        }
        private void DrawArrowPoint(Transform transform, Color color, float size, string Text)
        {
            // Markers more than 30 units from the gameplay camera are skipped, so only nearby
            // points are drawn.
            if (transform.Position.DistanceTo(GameplayCamera.Position) < 30)
            {
                // Arrow and label both sit 0.2 above the point. The arrow's rotation comes from
                // the Z heading alone: a heading of 90 gives (-180, 90, 90), and the X and Y
                // rotation are not used.
                LORLAVONative.RenderMarker(MarkerType.Arrow, transform.Position + new Vector3(0, 0, 0.2f), new Vector3(-90 - transform.Rotation.Z, 90, 90), color, new Vector3(size, size, size), false, false, false, false, true);
                GTANative.DrawText(Text, LORLAVONative.WorldToScreen(transform.Position + new Vector3(0, 0, 0.2f)), 0.45f, color, GTAFont.UIDefault, GTAFontAlign.Center, GTAFontStyleOptions.Outline);
            }
        }
        public override void ConstantUpdate()
        {
            // Each vehicle slot is drawn in blue and labelled with its position in the list.
            for (int i = 0; i < _building.Layout_Inside.VehicleSlots.Count; i++)
            {
                DrawArrowPoint(_building.Layout_Inside.VehicleSlots[i].Location, Color.FromArgb(0, 140, 255), 1f, "Slot " + i);
            }

            DrawArrowPoint(_building.Layout_Inside.ExitGaragePoint, Color.Red, 1f, "Exit");
            DrawArrowPoint(_building.Layout_Inside.ManageGaragePoint, Color.Orange, 1f, "Manage");
            DrawArrowPoint(_building.Layout_Inside.PlayerSpawnGarage, Color.FromArgb(0, 255, 0), 1f, "Spawn (Inside)");

            DrawArrowPoint(_building.Layout_Outside.PlayerSpawnOutside, Color.FromArgb(0, 255, 0), 1f, "Spawn (Outside)");
            DrawArrowPoint(_building.Layout_Outside.EnterGaragePoint, Color.Orange, 1f, "Garage Entry");

            DrawArrowPoint(_building.Layout_Outside.ForSaleSignTransform, Color.FromArgb(0, 255, 0), 1f, "For Sale Sign");
          

            base.ConstantUpdate();
        }
    }
    /// <summary>
    /// Edits one Transform in place. Each slider writes its component straight into the transform
    /// as it moves, with no confirm step.
    /// </summary>
    class TransformEditorMenu : BaseMenu
    {
        Transform _transform;

        public TransformEditorMenu(Transform t, string title)
        {
            this.TitleText = title;
            _transform = t;
            this.TitleFont = GTAFont.Title;
        }
        private Slider CreateCoordSlider(string text, float startValue, float increment = 0.1f)
        {
            // Sliders run from -99999 to 99999. Positions use the default 0.1 step, and the
            // rotation sliders pass 1.
            return new Slider(text) { MinValue = -99999f, MaxValue = 99999f, IncrementValue = increment, ShowValue = true, Value = startValue };
        }
        public override void InitControls()
        {
            base.InitControls();

            AddMenuItem(new Devider("Edit Transform"));

            Button setToPlayerButton = new Button("Set to Player Position");
            // Start values are read once, from the transform as it stands when the controls are
            // built.
            Slider slider_xPos = CreateCoordSlider("Position X", _transform.Position.X);
            Slider slider_yPos = CreateCoordSlider("Position Y", _transform.Position.Y);
            Slider slider_zPos = CreateCoordSlider("Position Z", _transform.Position.Z);

            Slider slider_xRot = CreateCoordSlider("Rotation X", _transform.Rotation.X, 1f);
            Slider slider_yRot = CreateCoordSlider("Rotation Y", _transform.Rotation.Y, 1f);
            Slider slider_zRot = CreateCoordSlider("Rotation Z", _transform.Rotation.Z, 1f);

            Button teleportToTransformButton = new Button("Teleport to Transform");

            setToPlayerButton.OnPress += (a, b) =>
            {
                // Puts the transform 1 unit below the player's position and copies the player's
                // rotation.
                _transform.Position = Game.Player.Character.Position + new Vector3(0f, 0f, -1f);
                _transform.Rotation = Game.Player.Character.Rotation;
            };
            teleportToTransformButton.OnPress += (a, b) =>
            {
                // Only the position is applied, so the player keeps its own heading.
                Game.Player.Character.Position = _transform.Position;
            };

            slider_xPos.ValueChanged += (a, b) =>
            {
                _transform.Position.X = slider_xPos.Value;
            };
            slider_yPos.ValueChanged += (a, b) =>
            {
                _transform.Position.Y = slider_yPos.Value;
            };
            slider_zPos.ValueChanged += (a, b) =>
            {
                _transform.Position.Z = slider_zPos.Value;
            };

            slider_xRot.ValueChanged += (a, b) =>
            {
                _transform.Rotation.X = slider_xRot.Value;
            };
            slider_yRot.ValueChanged += (a, b) =>
            {
                _transform.Rotation.Y = slider_yRot.Value;
            };
            slider_zRot.ValueChanged += (a, b) =>
            {
                _transform.Rotation.Z = slider_zRot.Value;
            };

            AddMenuItem(setToPlayerButton);

            AddMenuItem(slider_xPos);
            AddMenuItem(slider_yPos);
            AddMenuItem(slider_zPos);

            AddMenuItem(slider_xRot);
            AddMenuItem(slider_yRot);
            AddMenuItem(slider_zRot);

            AddMenuItem(new Devider("Helpers"));
            AddMenuItem(teleportToTransformButton);
        }
    }
}
