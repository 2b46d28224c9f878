/*
 * A serializable pair of position and rotation vectors.
 */
using System;
using GTA.Math;

namespace valsatro
{
    [Serializable]
    public class Transform
    {
        public Vector3 Position;
        public Vector3 Rotation;

        public Transform() { }
        /// <summary>
        /// Rotation is set to the default vector, all zeros.
        /// </summary>
        public Transform(Vector3 pos)
        {
            Rotation = new Vector3();
            Position = pos;
        }

        public Transform(Vector3 pos, Vector3 rot)
        {
            Position = pos;
            Rotation = rot;
        }

        /// <summary>
        /// Returns a new Transform whose fields are assigned from this one's.
        /// </summary>
        public Transform Clone()
        {
            Transform newTransform = new Transform();
            newTransform.Position = this.Position;
            newTransform.Rotation = this.Rotation;

            return newTransform;
        }
    }
}
