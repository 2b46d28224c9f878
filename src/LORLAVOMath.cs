using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Drawing;
using System.Linq;

namespace valsatro
{
    static class LORLAVOMath
    {
        #region Constants
        public const float RadToDegConst = 57.2957795130823208767981548141052f;
        public const float DegToRadConst = 0.01745329251994329576923690768489f;
        #endregion

        #region Linear Interpolation
        public static float Lerp(float from, float to, float t)
        {
            // t is clamped to 0..1, so this never extrapolates past from or to.
            if (t < 0.0f) t = 0.0f;
            if (t > 1.0f) t = 1.0f;
            return from + (to - from) * t;
        }

        public static float RoundToPlaces(float v, int places)
        {
            float places2 = (float)Math.Pow(10, places);
            // Rounds to the nearest, e.g. 2.349 with 2 places gives 2.35.
            return (float)Math.Round(v * places2) / places2;
        }
        #endregion

        #region Overloads

        public static Vector2 Lerp(Vector2 from, Vector2 to, float t)
        {
            return new Vector2(Lerp(from.X, to.X, t), Lerp(from.Y, to.Y, t));
        }

        public static Vector3 Lerp(Vector3 from, Vector3 to, float t)
        {
            return new Vector3(Lerp(from.X, to.X, t), Lerp(from.Y, to.Y, t), Lerp(from.Z, to.Z, t));
        }
        #endregion

        /// <summary>
        /// Converts a radians value into degrees
        /// </summary>
        public static float RadToDeg(float radians)
        {
            return radians * RadToDegConst;
        }

        /// <summary>
        /// Converts a degrees value into radians
        /// </summary>
        public static float DegToRad(float degrees)
        {
            return degrees * DegToRadConst;
        }


        /// <summary>
        /// Lerps color from to color 'to'
        /// Arguments { Color (source color), Color (target color), Float (distance [0.0f - 1.0f] ) }
        /// </summary>
        public static Color LerpColor(Color from, Color to, float t)
        {
            // Each channel is truncated to int; with t in 0..1 results stay within 0..255.
            return Color.FromArgb((int)Lerp(from.A, to.A, t), (int)Lerp(from.R, to.R, t), (int)Lerp(from.G, to.G, t), (int)Lerp(from.B, to.B, t));
        }

        /// <param name="from">The position the object you want facing the camera</param>
        /// <returns>The rotation that the object must face to point at the camera</returns>
        public static Vector3 LookAtCamera(Vector3 from)
        {
            Vector3 camPos = GameplayCamera.Position;
            // A handle of -1 means no scripted camera is rendering, so the gameplay camera
            // position is used.
            if (World.RenderingCamera.Handle != -1)
            {
                camPos = World.RenderingCamera.Position;
            }
            float zAngle = (float)Math.Atan2(camPos.Y - from.Y, camPos.X - from.X);
            // Only the Y component is set; zAngle is converted to degrees, then 90 is subtracted
            // and 38 added.
            return new Vector3(0.0f, RadToDeg(-zAngle) - 90.0f + 38.0f, 0.0f);
        }
        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
                value = min;
            else if (value > max)
                value = max;
            return value;
        }


        public static Transform LocalOffsetToWorldSpace(Transform t, Entity e)
        {
            // Right and up are built from the entity's forward vector and world up, so the offset
            // follows the entity's heading but stays level.
            Vector3 right = Vector3.Cross(e.ForwardVector, new Vector3(0, 0, 1));
            Vector3 up = Vector3.Cross(right, e.ForwardVector);
            Vector3 forward = e.ForwardVector;

            // Offset X goes along right, Y along forward and Z along up; only the entity's Z
            // rotation is added to the local rotation.
            return new Transform(
                e.Position + right * t.Position.X + forward * t.Position.Y + up * t.Position.Z,
                new Vector3(t.Rotation.X, t.Rotation.Y, t.Rotation.Z + e.Rotation.Z)
            );
        }
    }
}
