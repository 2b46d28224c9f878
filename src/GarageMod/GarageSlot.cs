/*
 * One parking slot inside a garage: where it is and its index.
 */
using GTA.Math;

namespace valsatro.GarageMod
{
    public class GarageSlot
    {
        public Transform Location;
        public int SlotIndex;
    }
}
