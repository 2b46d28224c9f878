/*
 * Exterior layout of a building: the entrance, the outside spawn, the garage-selection camera, the
 * sale sign transform, and the purchase cutscene points with the cutscene length in seconds. The
 * sign transform defaults to a zero position, which GarageBuilding treats as having no sign.
 */
using GTA.Math;
using System.Collections.Generic;

namespace valsatro.GarageMod
{
    public class GarageOutsideLayout
    {
        public Transform EnterGaragePoint = new Transform(new Vector3(-796.6461f, 310.8797f, 84.71104f));
        public Transform PlayerSpawnOutside = new Transform(new Vector3(-795.3792f, 299.9066f, 85.7557f), new Vector3(0, 0, -177.0f));
        public Transform SelectGarageCameraView = new Transform(new Vector3(-834.79f, 289.09f, 95.895f), new Vector3(51.44f, -8.53f, -37.55f));
        public Transform ForSaleSignTransform = new Transform();
        public List<Transform> PurchaseGarageCutscenePoints1 = new List<Transform>();
        public float PurhaseGarageCutscene1Length = 17.0f;
    }
}
