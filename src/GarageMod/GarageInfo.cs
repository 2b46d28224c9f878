/*
 * Holds a garage's purchase price and its unique identifier string.
 */
using GTA;
using GTA.Math;
using System;
using System.Xml.Serialization;

namespace valsatro.GarageMod
{
    public class GarageInfo
    {
        public int Price = 0;
        public String UniqueID = "";
    }
}
