// Stand-in for the game's ScriptHookVDotNet API (GTA): entities, the player, blips, cameras and
// models, keeping the world state the mod sets and reads back. One object per entity, so the same
// instance comes back each time.
using System;
using System.Collections.Generic;
using System.Drawing;
using GTA.Math;
using GTA.Native;

namespace GTA
{
    public struct Model
    {
        readonly int hash;

        public Model(int hash) { this.hash = hash; }
        public Model(PedHash hash) : this((int)hash) { }
        public Model(string name) : this((int)Engine.Joaat(name))
        {
            Engine.ModelNames[hash] = name;
        }

        public int Hash { get { return hash; } }
        /// <summary>
        /// Only the Bati and Akuma count as bikes here, so any other motorbike model gives false.
        /// The game asks the model itself.
        /// </summary>
        public bool IsBike { get { return (VehicleHash)hash == VehicleHash.Bati || (VehicleHash)hash == VehicleHash.Akuma; } }

        public static implicit operator Model(int hash) { return new Model(hash); }
    }

    public abstract class Entity
    {
        Vector3 position;

        internal Entity(Model model, Vector3 position)
        {
            Handle = Engine.NewHandle();
            Model = model;
            this.position = position;
            Engine.Entities.Add(this);
        }

        public int Handle { get; private set; }
        public Model Model { get; private set; }
        public virtual Vector3 Position { get { return position; } set { position = value; } }
        public virtual Vector3 Rotation { get; set; }
        public bool IsPersistent { get; set; }
        public bool IsDead { get; internal set; }
        /// <summary>
        /// This is true whenever the entity still exists. The game instead reports whether the
        /// entity is actually within view.
        /// </summary>
        public bool IsOnScreen { get { return Exists(); } }

        public Vector3 ForwardVector
        {
            get
            {
                // The vector is built from the heading alone, so it always lies flat. The game's
                // forward vector also tilts with the entity's pitch.
                double heading = Rotation.Z * System.Math.PI / 180.0;
                return new Vector3((float)-System.Math.Sin(heading), (float)System.Math.Cos(heading), 0f);
            }
        }

        public bool Exists() { return Engine.Entities.Contains(this); }

        /// <summary>
        /// The entity leaves the world, and with it the blips attached to it.
        /// </summary>
        public void Delete()
        {
            Engine.Entities.Remove(this);
            foreach (KeyValuePair<int, BlipData> b in new List<KeyValuePair<int, BlipData>>(Engine.Blips))
            {
                if (b.Value.Entity == this) Engine.Blips.Remove(b.Key);
            }
        }

        public void MarkAsNoLongerNeeded() { IsPersistent = false; }

        public Blip AddBlip() { return Engine.AddBlip(this, position); }
    }

    public sealed class Prop : Entity
    {
        internal Prop(Model model, Vector3 position) : base(model, position) { }
    }

    public sealed class Ped : Entity
    {
        Vehicle vehicle;

        internal Ped(Model model, Vector3 position) : base(model, position)
        {
            Task = new Tasks(this);
        }

        /// <summary>
        /// A ped in a vehicle is where its vehicle is; moving the ped takes it out of the vehicle.
        /// </summary>
        public override Vector3 Position
        {
            get { return CurrentVehicle != null ? vehicle.Position : base.Position; }
            set { vehicle = null; base.Position = value; }
        }

        public override Vector3 Rotation
        {
            get { return CurrentVehicle != null ? vehicle.Rotation : base.Rotation; }
            set { base.Rotation = value; }
        }

        public int Accuracy { get; set; }
        public Tasks Task { get; private set; }
        public Vehicle CurrentVehicle { get { return vehicle != null && vehicle.Exists() ? vehicle : null; } }

        public bool IsInVehicle() { return CurrentVehicle != null; }
        public bool IsInVehicle(Vehicle v) { return v != null && CurrentVehicle == v; }

        internal void Seat(Vehicle v)
        {
            vehicle = v;
            if (this == Engine.Player.Character) Engine.Player.lastVehicle = v;
        }

        internal void Unseat()
        {
            if (CurrentVehicle == null) return;
            // The ped is placed at once 1.5 units to the vehicle's side. In the game, the ped is
            // given a task that plays the exit over time.
            Vector3 door = vehicle.Position + Vector3.Cross(vehicle.ForwardVector, new Vector3(0, 0, 1)) * -1.5f;
            Position = door;
        }
    }

    public sealed class Tasks
    {
        readonly Ped ped;

        internal Tasks(Ped ped) { this.ped = ped; }

        /// <summary>
        /// The seat argument is ignored. The game warps the ped into the given seat.
        /// </summary>
        public void WarpIntoVehicle(Vehicle vehicle, VehicleSeat seat) { ped.Seat(vehicle); }
        public void LeaveVehicle() { ped.Unseat(); }
    }

    public sealed class Vehicle : Entity
    {
        Color customPrimary, customSecondary;
        VehicleColor primary, secondary;

        internal readonly Dictionary<int, int> Mods = new Dictionary<int, int>();
        internal readonly Dictionary<int, bool> ModVariations = new Dictionary<int, bool>();
        internal readonly Dictionary<int, bool> ToggleMods = new Dictionary<int, bool>();
        internal readonly Dictionary<int, bool> Neon = new Dictionary<int, bool>();
        internal readonly Dictionary<int, int> Extras = new Dictionary<int, int>();
        internal readonly int[] ModColor1 = new int[3];
        internal readonly int[] ModColor2 = new int[2];
        internal readonly int[] ExtraColors = new int[2];
        internal readonly int[] NeonColor = { 255, 0, 255 };
        internal readonly int[] TyreSmoke = { 255, 255, 255 };
        internal int ModKit, PlateIndex, WindowTint, Livery;
        internal bool RoofDown, TyresCanBurst = true;

        internal Vehicle(Model model, Vector3 position) : base(model, position)
        {
            NumberPlate = Engine.NewPlate();
            primary = secondary = (VehicleColor)Engine.Random.Next(0, 160);
        }

        public string NumberPlate { get; set; }
        public bool IsPrimaryColorCustom { get; private set; }
        public bool IsSecondaryColorCustom { get; private set; }
        public VehicleWheelType WheelType { get; set; }
        public bool EngineRunning { get; set; }
        public float Speed { get; set; }

        public Color CustomPrimaryColor
        {
            get { return customPrimary; }
            set { customPrimary = value; IsPrimaryColorCustom = true; }
        }

        public Color CustomSecondaryColor
        {
            get { return customSecondary; }
            set { customSecondary = value; IsSecondaryColorCustom = true; }
        }

        /// <summary>
        /// A stock colour replaces a custom one.
        /// </summary>
        public VehicleColor PrimaryColor
        {
            get { return primary; }
            set { primary = value; IsPrimaryColorCustom = false; }
        }

        public VehicleColor SecondaryColor
        {
            get { return secondary; }
            set { secondary = value; IsSecondaryColorCustom = false; }
        }

        /// <summary>
        /// PlaceOnGround and Repair do nothing here. The game sets the vehicle properly on the
        /// ground and repairs its damage.
        /// </summary>
        public void PlaceOnGround() { }
        public void Repair() { }
    }

    public sealed class Player
    {
        internal Vehicle lastVehicle;

        internal Player()
        {
            Name = "Player";
            Character = new Ped(new Model(PedHash.Franklin), new Vector3(0f, 0f, 70f));
            CanControlCharacter = true;
            Money = 500000;
        }

        public int Handle { get { return 0; } }
        public string Name { get; internal set; }
        public Ped Character { get; private set; }
        public bool CanControlCharacter { get; set; }
        public int Money { get; set; }
        public bool IsDead { get; internal set; }
        public int WantedLevel { get; set; }
        public Vehicle LastVehicle { get { return lastVehicle != null && lastVehicle.Exists() ? lastVehicle : null; } }
    }

    internal sealed class BlipData
    {
        public Vector3 Place;
        public Entity Entity;
        public int Sprite = 1;
        public BlipColor Color;
        public int Alpha = 255;
        public bool ShortRange;

        public Vector3 Position { get { return Entity != null ? Entity.Position : Place; } }
    }

    public sealed class Blip
    {
        public Blip(int handle) { Handle = handle; }

        public int Handle { get; private set; }

        BlipData Data
        {
            get
            {
                BlipData data;
                return Engine.Blips.TryGetValue(Handle, out data) ? data : new BlipData();
            }
        }

        public BlipColor Color { get { return Data.Color; } set { Data.Color = value; } }
        public bool IsShortRange { get { return Data.ShortRange; } set { Data.ShortRange = value; } }
        public int Alpha { get { return Data.Alpha; } set { Data.Alpha = value; } }

        public void Remove() { Engine.Blips.Remove(Handle); }
    }

    public sealed class Camera
    {
        internal Camera(int handle) { Handle = handle; }

        public int Handle { get; private set; }
        public Vector3 Position { get; set; }
        public Vector3 Rotation { get; set; }
        public float FieldOfView { get; set; }
        public float MotionBlurStrength { get; set; }
        public float DepthOfFieldStrength { get; set; }
        /// <summary>
        /// This does nothing here, whereas the game shakes the camera.
        /// </summary>
        public void Shake(CameraShake shakeType, float amplitude) { }

        public void Destroy()
        {
            // This only stops the camera rendering when it is the current one; the game destroys
            // the camera itself.
            if (Engine.RenderingCamera == this) Engine.RenderingCamera = null;
        }
    }
}
