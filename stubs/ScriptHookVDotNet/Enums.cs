// Stand-in for the game's ScriptHookVDotNet API (GTA): the enums the mod names, with the game's
// indexes where the mod depends on them.
namespace GTA
{
    public enum Control
    {
        CharacterWheel = 19,
        MultiplayerInfo = 20,
        Sprint = 21,
        Phone = 27,
        SelectWeapon = 37,
        SniperZoomOutSecondary = 43,
        Talk = 46,
        HUDSpecial = 48,
        VehicleDuck = 73,
        VehicleCinCam = 80,
        VehicleRadioWheel = 85,
        MeleeAttackLight = 140,
        PhoneUp = 172,
        PhoneDown = 173,
        PhoneLeft = 174,
        PhoneRight = 175,
        PhoneSelect = 176,
        PhoneCancel = 177,
        FrontendPauseAlternate = 200,
        FrontendCancel = 202,
        InteractionMenu = 244
    }

    public enum VehicleMod
    {
        Spoilers = 0,
        FrontBumper = 1,
        RearBumper = 2,
        SideSkirt = 3,
        Exhaust = 4,
        Frame = 5,
        Grille = 6,
        Hood = 7,
        Fender = 8,
        Roof = 10,
        Engine = 11,
        Brakes = 12,
        Transmission = 13,
        Horns = 14,
        Suspension = 15,
        Armor = 16,
        FrontWheels = 23
    }

    public enum VehicleWheelType
    {
        Sport = 0,
        Muscle = 1,
        Lowrider = 2,
        SUV = 3,
        Offroad = 4,
        Tuner = 5,
        BikeWheels = 6,
        HighEnd = 7
    }

    /// <summary>
    /// Only a few of the game's colour indexes have names here.
    /// </summary>
    public enum VehicleColor
    {
        MetallicBlack = 0,
        MetallicGraphiteBlack = 1,
        MetallicSilver = 4,
        MetallicRed = 27,
        MetallicTaxiYellow = 88,
        MetallicWhite = 111,
        Chrome = 120
    }

    public enum VehicleNeonLight
    {
        Left = 0,
        Right = 1,
        Front = 2,
        Back = 3
    }

    public enum VehicleSeat
    {
        Driver = -1
    }

    public enum BlipColor
    {
        Yellow = 5
    }

    public enum BlipSprite
    {
        PersonalVehicleCar = 225
    }

    public enum CameraShake
    {
        Hand
    }

    public enum MarkerType
    {
        Cylinder = 1,
        Arrow = 2
    }

    public enum RadioStation
    {
        RadioOff = 255
    }

    /// <summary>
    /// Font is empty here, while the library's Font lists the game's fonts.
    /// </summary>
    public enum Font
    {
    }
}
