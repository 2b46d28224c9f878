/*
 * Lets the user fly a free camera to pick a view. The constructor makes a scripted camera at the
 * given transform and sets it as the rendering camera. ConstantUpdate then turns and moves it each
 * frame from control input, using damped velocities. OnClose copies the final position and
 * rotation into CameraTransform before it destroys the camera. The Snap button only closes the
 * menu, so callers read CameraTransform in their OnMenuClose handler.
 */
using System;
using GTA;
using GTA.Native;
using GTA.Math;
using valsatro.GUI;

namespace valsatro.GarageMod
{
    class ChooseCameraAngleMenu : BaseMenu
    {
        Camera m_Camera;
        float forwardVelocity;
        float leftVelocity;
        float upVelocity;
        float fovTarget = 60f;

        public Transform CameraTransform = new Transform();

        public ChooseCameraAngleMenu(Transform startingTransform)
            : base()
        {
            TitleFont = GTAFont.Title;
            CameraTransform = startingTransform;
            m_Camera = World.CreateCamera(startingTransform.Position, new Vector3(), 60f);
            m_Camera.Rotation = startingTransform.Rotation;
            m_Camera.MotionBlurStrength = 255f;
            Function.Call(Hash.SET_WIDESCREEN_FORMAT, false);
            World.RenderingCamera = m_Camera;
        }
        public override void OnClose()
        {
            // The final view is read while the camera still exists. Destroy comes last, after the
            // rendering camera has been handed back.
            CameraTransform.Position = m_Camera.Position;
            CameraTransform.Rotation = m_Camera.Rotation;
            base.OnClose();
            World.RenderingCamera = null;
            m_Camera.Destroy();
            Function.Call(Hash.SET_WIDESCREEN_FORMAT, true);
        }

        public override void InitControls()
        {
            base.InitControls();
            Button takePicButton = new Button("Snap");
            takePicButton.OnPress += (b, c) =>
            {
                Close();
            };
            AddMenuItem(takePicButton);
        }
        public override void ConstantUpdate()
        {
            // The field of view follows the gameplay camera on every update, so the 60 given at
            // creation lasts only until the first frame.
            fovTarget = GameplayCamera.FieldOfView;

            float cameraSpeed = 6f;

            World.RenderingCamera = m_Camera;

            Vector3 cameraRotation = m_Camera.Rotation;
            // Control 2 tilts pitch (X) and control 1 turns heading (Z), at 6 degrees per frame
            // for full input.
            cameraRotation.X = cameraRotation.X - LORLAVONative.GetControlFloat(2) * cameraSpeed;
            cameraRotation.Z = cameraRotation.Z - LORLAVONative.GetControlFloat(1) * cameraSpeed;
            m_Camera.DepthOfFieldStrength = 0;
            m_Camera.Rotation = cameraRotation;
            m_Camera.FieldOfView = fovTarget;

            float deg2rad = (float)Math.PI / 180;

            // Heading is offset by 90 degrees to get the forward direction. Rotation (0, 0, 0)
            // gives yaw 90 and forwardVec (0, 1, 0), and a pitch of 30 degrees makes the Z part
            // 0.5.
            float yaw = (m_Camera.Rotation.Z + 90) * deg2rad;
            float pitch = m_Camera.Rotation.X * deg2rad;

            Vector3 forwardVec = new Vector3(
                (float)(Math.Cos(yaw) * Math.Cos(pitch)),
                (float)(Math.Sin(yaw) * Math.Cos(pitch)),
                (float)Math.Sin(pitch));

            // With pitch fixed at 0 this is a flat vector at right angles to the heading, and
            // heading 0 gives (1, 0, 0).
            yaw = m_Camera.Rotation.Z * deg2rad;
            pitch = 0 * deg2rad;

            Vector3 leftVec = new Vector3(
                (float)(Math.Cos(yaw) * Math.Cos(pitch)),
                (float)(Math.Sin(yaw) * Math.Cos(pitch)),
                (float)Math.Sin(pitch));

            // Yaw 0 and pitch 90 give about (0, 0, 1), so vertical motion ignores the camera's
            // tilt.
            yaw = 0 * deg2rad;
            pitch = 90 * deg2rad;


            Vector3 upVec = new Vector3(
               (float)(Math.Cos(yaw) * Math.Cos(pitch)),
               (float)(Math.Sin(yaw) * Math.Cos(pitch)),
               (float)Math.Sin(pitch));

            

            // Each velocity keeps 0.8 of itself and gains a quarter of the input. A held full
            // input settles where v = 0.8v + 0.25, which is 1.25, and that moves the camera 1.25 ×
            // 0.25 = 0.3125 units per frame. Once the input is released, motion fades out.
            forwardVelocity*= 0.8f;
            upVelocity *= 0.8f;
            leftVelocity *= 0.8f;

            forwardVelocity += -LORLAVONative.GetControlFloat(8) * 0.25f;
            leftVelocity += LORLAVONative.GetControlFloat(9) * 0.25f;
            upVelocity += (LORLAVONative.GetControlFloat(11) - LORLAVONative.GetControlFloat(10)) * 0.25f;


            float speedMod = 0.25f;


            m_Camera.Position = m_Camera.Position + (forwardVec * forwardVelocity * speedMod) + (leftVec * leftVelocity * speedMod) + (upVec * upVelocity * speedMod);

            base.ConstantUpdate();
        }
    }
}
