using GTA.Math;
using System;
using System.Collections.Generic;
using GTA.Native;

namespace valsatro.GUI
{
    /// <summary>
    /// Names a texture by its dictionary (Package) and texture name (ID).
    /// </summary>
    public class SpriteDefinition
    {
        /// <summary>
        /// Creates a new representation of a texture in a Texture Dictionary
        /// </summary>
        public SpriteDefinition(string _package, string _id)
        {
            Package = _package;
            ID = _id;
        }

        /// <summary>Returns the size of the specified sprite</summary>
        /// <returns>A GTA.Math.Vector3's member X is the width, Y is the height, and Z is 0.0f</returns>
        public Vector3 GetSize()
        {
            // Asks the game for the texture's pixel size; the dictionary named by Package is
            // expected to be loaded for a meaningful result.
            return Function.Call<Vector3>(Hash.GET_TEXTURE_RESOLUTION, Package, ID);
        }

        public string Package;
        public string ID;
    }
}
