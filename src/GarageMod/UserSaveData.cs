/*
 * Holds the list of purchased properties as strings, for saving.
 */
using GTA;
using GTA.Math;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace valsatro.GarageMod
{
    public class UserSaveData
    {
        public List<String> PurchasedProperties = new List<string>();
    }
}
