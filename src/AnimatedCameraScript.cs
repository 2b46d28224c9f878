using System;
using GTA;
using GTA.Math;

namespace valsatro
{
    /// <summary>
    /// The mod's scripted camera. A move starts at prevPos and passes through each point in turn,
    /// each over its own time, following the game time; a finished move leaves prevPos at its
    /// target.
    /// </summary>
    class AnimatedCameraScript : Script
    {
        public static Transform prevPos = new Transform(new Vector3());

        private static Camera mCamera;
        private static Transform[] mPoints = new Transform[0];
        private static int mPointIndex;
        private static int mTimePerPoint;
        private static int mPointStartTime;

        public AnimatedCameraScript()
        {
            Tick += OnTick;
        }

        /// <summary>
        /// Creates the camera at prevPos the first time, then makes it the rendering camera.
        /// </summary>
        public static void EnableCamera()
        {
            if (mCamera == null)
            {
                mCamera = World.CreateCamera(prevPos.Position, prevPos.Rotation, GameplayCamera.FieldOfView);
            }
            World.RenderingCamera = mCamera;
        }

        /// <summary>
        /// Hands rendering back to the gameplay camera and destroys the scripted one.
        /// </summary>
        public static void DisableCamera()
        {
            World.RenderingCamera = null;
            if (mCamera != null)
            {
                mCamera.Destroy();
                mCamera = null;
            }
        }

        public static void SetPrevPosition(Transform t)
        {
            prevPos = t.Clone();
        }

        public static void TransitionToPoint(Transform t, int ms)
        {
            TransitionToPointList(new Transform[] { t }, ms, 0);
        }

        /// <summary>
        /// A time of 0 jumps straight to each point.
        /// </summary>
        public static void TransitionToPointList(Transform[] points, int msPerPoint, int startIndex)
        {
            mPoints = points;
            mTimePerPoint = msPerPoint;
            mPointIndex = startIndex;
            mPointStartTime = Game.GameTime;
        }

        public static void CameraShake(CameraShake shake, float amplitude)
        {
            if (mCamera != null)
            {
                mCamera.Shake(shake, amplitude);
            }
        }

        void OnTick(object sender, EventArgs e)
        {
            while (mPointIndex < mPoints.Length)
            {
                Transform target = mPoints[mPointIndex];
                float t = (mTimePerPoint > 0) ? (Game.GameTime - mPointStartTime) / (float)mTimePerPoint : 1f;
                if (mCamera != null)
                {
                    mCamera.Position = LORLAVOMath.Lerp(prevPos.Position, target.Position, t);
                    mCamera.Rotation = LORLAVOMath.Lerp(prevPos.Rotation, target.Rotation, t);
                }
                if (t < 1f) return;

                // The point is reached: the next one starts from here.
                prevPos = target.Clone();
                mPointIndex++;
                mPointStartTime += mTimePerPoint;
            }
        }
    }
}
