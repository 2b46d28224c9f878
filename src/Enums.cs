/*
 * Shared enumerations and one value struct: named screen effects, a few HUD colour indexes, the
 * playable character, and four vehicle performance figures, none with behaviour of their own.
 */
using GTA;
using GTA.Native;
using GTA.Math;
using System.Windows.Forms;
using System.Media;

using System.Xml.Serialization;

namespace valsatro
{
    /// <summary>
    /// With no explicit values, each member's value is its position from zero, so inserting or
    /// reordering names shifts all later values.
    /// </summary>
    public enum ScreenEffect
    {
        SwitchShortMichaelIn, SwitchHUDOut, SwitchHUDMichaelIn, MinigameTransitionIn, SwitchShortFranklinMid,
        SwitchSceneMichael, SwitchShortNeutralIn, MP_Celeb_Win_Out, MP_Celeb_Lose_Out, MinigameEndNeutral,
        MP_Celeb_Win, MP_Celeb_Lose, MP_race_crash, RaceTurbo, FocusOut, FocusIn, MinigameTransitionOut,
        MP_job_load, MenuMGOut, MenuMGIn, DeathFailMPIn, SuccessFranklin, SuccessTrevor, SuccessMichael,
        DeathFailOut, MinigameEndMichael, MinigameEndFranklin, MinigameEndTrevor, SwitchSceneTrevor,
        SwitchShortFranklinIn, SwitchShortMichaelMid, SuccessNeutral, MP_corona_switch, SwitchOpenFranklin,
        SwitchHUDMichaelOut, SwitchHUDFranklinOut, SwitchHUDTrevorOut, SwitchHUDFranklinIn, SwitchHUDTrevorIn,
        SwitchHUDIn, ChopVision, SniperOverlay, DrugsDrivingOut, DMT_flight, DMT_flight_intro, DrugsDrivingIn,
        MP_intro_logo, ExplosionJosh3, Dont_tazeme_bro
    };

    /// <summary>
    /// Valued by the game's HUD colour indexes.
    /// </summary>
    public enum HudColour
    {
        /// <summary>
        /// The values are explicit and non-contiguous, so casting any other int gives an unnamed
        /// value rather than an error.
        /// </summary>
        RED = 6,
        MICHAEL = 143,
        FRANKLIN = 144,
        TREVOR = 145,
        OBJECTIVE_ROUTE = 156
    };

    /// <summary>
    /// Order sets each member's integer value, which indexes the per-character arrays.
    /// </summary>
    public enum CurrentPlayerType { Michael, Franklin, Trevor, Other };

    public enum PlayAnimationFlags { };

    /// <summary>
    /// Being a struct, assigning it copies all four fields, and a default instance holds zero in
    /// each.
    /// </summary>
    public struct VehicleStats
    {
        public float TopSpeed;
        public float Acceleration;
        public float Braking;
        public float Traction;
    }
}
