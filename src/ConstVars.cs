/*
 * Writable static fields shared program-wide: a version number, blip colours, a distance
 * threshold, an editor flag, and the last destroyed vehicle hash and building purchase.
 */
namespace valsatro
{
	static class ConstVars
	{
		public static string UpdateCheckURL = "";
		public static float CurrentVersion = 0.4f;
		public static GTA.BlipColor GarageBlipColor = GTA.BlipColor.Yellow;
		public static GTA.BlipColor VehicleBlipColor = GTA.BlipColor.Yellow;
		public static float ReDeliverMinDistance = 250f;
		public static bool EditorEnabled = false;
		public static int LastDestroyedVehicleHash = 0;
		public static int LastBuildingPurchasePrice = 0;
		public static string LastBuildingPurchaseID = "None";
	}
}
