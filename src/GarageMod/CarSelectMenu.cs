/*
 * Lists one button per inside vehicle slot of a garage, disables empty slots and vehicles marked
 * Active, and stores each slot index as UserData. Whenever the highlight settles, on the first
 * build and on up or down, MenuChange stops the engines of parked vehicles, starts the highlighted
 * one and aims the camera at it. Selecting an entry records SelectedVehicleIndex and raises
 * OnSelectVehicle.
 */
using GTA;
using GTA.Math;
using valsatro.GUI;
using System;

namespace valsatro.GarageMod
{
	class CarSelectMenu : BaseMenu
	{
		Garage _garage;
		/// <summary>
		/// Stays -1 until an entry with a slot index is selected.
		/// </summary>
		public int SelectedVehicleIndex = -1;

		public CarSelectMenu(Garage garage)
		{
			TitleText = "Choose Vehicle";
			TitleFont = GTAFont.Title;
			_garage = garage;
			BlockPlayerInputEntirely = true;

			OnMenuControlsFinish += MenuChange;
			OnMenuPressUp += MenuChange;
			OnMenuPressDown += MenuChange;
		}

		/// <summary>
		/// Empty slots carry no UserData, so highlighting one leaves every engine as it is.
		/// </summary>
		void MenuChange(object sender, EventArgs e)
		{
			//Turn off all engines
			if (GetSelectedMenuItem().UserData != null && GetSelectedMenuItem().UserData is int)
			{
				int index = (int)GetSelectedMenuItem().UserData;

				// Engines of all parked spawned vehicles stop first, so only the highlighted one
				// runs.
				for(int i = 0; i < _garage.SpawnedVehicles.Length; i++)
				{
					if(_garage.SpawnedVehicles[i] != null && _garage.SpawnedVehicles[i].Handle != null && _garage.SpawnedVehicles[i].Handle.Exists() && _garage.SpawnedVehicles[i].State == GarageSpawnedVehicleState.InGarage)
						_garage.SpawnedVehicles[i].Handle.EngineRunning = false;
				}

				// The index comes from UserData, so it is the same slot position in
				// SpawnedVehicles and VehicleSlots.
				if (_garage.SpawnedVehicles[index] != null && _garage.SpawnedVehicles[index].Handle != null && _garage.SpawnedVehicles[index].Handle.Exists() && _garage.SpawnedVehicles[index].State == GarageSpawnedVehicleState.InGarage)
				{
					_garage.SpawnedVehicles[index].Handle.EngineRunning = true;
					ModShopMainMenu.SetDefaultVehicleCameraView(_garage.SpawnedVehicles[index].Handle);
				}
			}
		}

		public override void InitControls()
		{
			base.InitControls();

			// VehicleSaves and SpawnedVehicles must be at least as long as VehicleSlots, and
			// SpawnedVehicles[i] must exist for every saved slot, because its State is read
			// without a null check.
			for (int i = 0; i < _garage.Layout_Inside.VehicleSlots.Count; i++)
			{
				var control = new Button("Car");
				if (_garage.VehicleSaves[i] == null) { control.Text = "Empty"; control.Enabled = false; }
				else
				{
					control.Text = LORLAVONative.GetGXTString(((GTA.Native.VehicleHash)_garage.VehicleSaves[i].VehicleHash).ToString(), false);
					// Spaces are removed from the plate, so " 12AB 345" becomes "12AB345".
					control.Text = control.Text + " [" + _garage.VehicleSaves[i].NumberPlate.Replace(" ", "") + "]";
					if (_garage.SpawnedVehicles[i].State == GarageSpawnedVehicleState.Active)
					{
						control.Text += " (Active)";
						control.Enabled = false;
					}
					control.UserData = i;
				}
				AddMenuItem(control);
			}
		}

		public event EventHandler OnSelectVehicle;

		/// <summary>
		/// The base runs the item's handler and the OnSelect event first; only entries holding a
		/// slot index then set SelectedVehicleIndex.
		/// </summary>
		public override void Select()
		{
			base.Select();
			if(GetSelectedMenuItem().UserData != null && GetSelectedMenuItem().UserData is int)
			{
				SelectedVehicleIndex = (int)GetSelectedMenuItem().UserData;
				if (OnSelectVehicle != null) OnSelectVehicle(this, null);
			}
		}

		public override void Update()
		{
			base.Update();
		}
	}
}
