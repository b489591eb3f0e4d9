using UnityEngine;

namespace TalroDor
{
    /// <summary>
    /// Drives a Camera from a position that moves toward camPos.ToValue, and keeps a distance
    /// along the view direction within limits. Each UpdateMe runs BaseUpdate, then UpdateOperate,
    /// then puts the camera at the position.
    /// </summary>
    public class CameraBase
    {
        /// <summary>
        /// A position moving linearly from where it was to ToValue over the time of the last move.
        /// Setting ToValue moves the end of a running move; with no move running the value is
        /// there at once.
        /// </summary>
        public class CamValue
        {
            private Vector3 from;
            private Vector3 to;
            // x is the time passed, y the length of the move
            private Vector2 time;

            public CamValue(Vector3 now)
            {
                from = now;
                to = now;
                time = Vector2.zero;
            }

            /// <summary>
            /// Setting it ends any move there.
            /// </summary>
            public Vector3 Value
            {
                get { return from + (to - from) * GD.GetInterRate(time, 0); }
                set
                {
                    from = value;
                    to = value;
                    time = Vector2.zero;
                }
            }

            public Vector3 ToValue
            {
                get { return to; }
                set { to = value; }
            }

            public void MoveTo(Vector3 target, float inTime)
            {
                from = Value;
                to = target;
                time = new Vector2(0f, inTime);
            }

            public void UpdateMe()
            {
                if (time.x < time.y)
                {
                    time.x += Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// A value that limits can clamp.
        /// </summary>
        public class FloatValue
        {
            private float value;

            public FloatValue(float now)
            {
                value = now;
            }

            public float Value
            {
                get { return value; }
            }

            public void Clamp(float min, float max)
            {
                value = Mathf.Clamp(value, min, max);
            }
        }

        private Camera cameraObj;
        private bool flagLockOperate;

        protected Transform cameraTm;
        protected CamValue camPos;
        protected FloatValue camDis;

        public CameraBase(Camera cam)
        {
            cameraObj = cam;
            cameraTm = cam.transform;
            camPos = new CamValue(cameraTm.position);
            // How far the camera stands before the origin along its view, e.g. 10 for a camera at
            // z = -10 looking along z, so a followed target at z = 0 keeps it at z = -10.
            camDis = new FloatValue(Vector3.Dot(-cameraTm.position, camDir));
        }

        public Camera CameraObj
        {
            get { return cameraObj; }
        }

        /// <summary>
        /// Setting it puts the camera there at once and ends any move.
        /// </summary>
        public Vector3 NowPos
        {
            get { return camPos.Value; }
            set
            {
                camPos.Value = value;
                cameraTm.position = value;
            }
        }

        /// <summary>
        /// Locks the base camera's own operation. A subclass that brings its own operation in
        /// UpdateOperate (CameraNinja, with its FlagCanOperate) gates it itself.
        /// </summary>
        public bool FlagLockOperate
        {
            set { flagLockOperate = value; }
        }

        /// <summary>
        /// The direction the camera looks along.
        /// </summary>
        protected Vector3 camDir
        {
            get { return cameraTm.forward; }
        }

        /// <summary>
        /// Clamps the camera distance to min..max.
        /// </summary>
        public void SetDisLimit(float min, float max)
        {
            camDis.Clamp(min, max);
        }

        public void UpdateMe()
        {
            BaseUpdate();
            UpdateOperate();
            cameraTm.position = camPos.Value;
        }

        /// <summary>
        /// Advances the position's move; overrides then set where it goes.
        /// </summary>
        protected virtual void BaseUpdate()
        {
            camPos.UpdateMe();
        }

        /// <summary>
        /// Input and effects. The base camera has no operation of its own beyond the lock.
        /// </summary>
        protected virtual void UpdateOperate()
        {
            if (flagLockOperate) return;
        }

        /// <summary>
        /// Moves the end of the position by h along the camera's right and v along its up, taking
        /// time seconds from where the camera is now.
        /// </summary>
        protected void MoveAlignViewPlane(float h, float v, float time)
        {
            camPos.MoveTo(camPos.ToValue + cameraTm.right * h + cameraTm.up * v, time);
        }
    }
}
