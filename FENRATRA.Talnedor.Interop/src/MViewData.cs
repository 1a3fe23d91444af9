/*
 * Holds a camera description as plain values behind the IView3DData interface: rotations about
 * three axes, an angle, per-axis scale, translation and a viewing distance. The default
 * constructor gives a neutral camera, and the copy constructor duplicates another instance field
 * by field, so the copy can change without affecting the source. Properties store and return
 * values without checks. Dispose has nothing to release.
 */
using System;

using System.Runtime.InteropServices;
using FENRATRA.Talnedor.Interfaces;
namespace FENRATRA.Talnedor.Interop
{
    internal class MViewData : IView3DData, IDisposable
    {
        private double rotateX;
        private double rotateY;
        private double rotateZ;
        private double angle;
        private double scaleX;
        private double scaleY;
        private double scaleZ;
        private double translateX;
        private double translateY;
        private double translateZ;
        private double distance;

        /// <summary>
        /// Every field is a double, so this produces an independent copy. src must not be null,
        /// because reading its first field would throw NullReferenceException.
        /// </summary>
        public MViewData(MViewData src)
        {
            this.rotateX = src.rotateX;
            this.rotateY = src.rotateY;
            this.rotateZ = src.rotateZ;
            this.angle = src.angle;

            this.scaleX = src.scaleX;
            this.scaleY = src.scaleY;
            this.scaleZ = src.scaleZ;

            this.translateX = src.translateX;
            this.translateY = src.translateY;
            this.translateZ = src.translateZ;

            this.distance = src.distance;
        }

        public MViewData()
        {
            // No rotation, angle or translation, so the camera starts at the origin with its axes
            // unturned.
            this.rotateX = 0.0;
            this.rotateY = 0.0;
            this.rotateZ = 0.0;
            this.angle = 0.0;

            // Scale starts at 1.0 on each axis so the default leaves sizes unchanged; a zero here
            // would flatten that axis.
            this.scaleX = 1.0;
            this.scaleY = 1.0;
            this.scaleZ = 1.0;

            this.translateX = 0.0;
            this.translateY = 0.0;
            this.translateZ = 0.0;

            // Starts at 50.0, the only default that is neither 0.0 nor 1.0.
            this.distance = 50.0;
        }

        #region IView3DData Members

        public virtual double RotateX
        {
            get
            {
                return this.rotateX;
            }
            set
            {
                this.rotateX = value;
            }
        }

        public virtual double RotateY
        {
            get
            {
                return this.rotateY;
            }
            set
            {
                this.rotateY = value;
            }
        }

        public virtual double RotateZ
        {
            get
            {
                return this.rotateZ;
            }
            set
            {
                this.rotateZ = value;
            }
        }

        /// <summary>
        /// Angle is stored separately from RotateX, RotateY and RotateZ, and nothing in this class
        /// derives one from the others.
        /// </summary>
        public virtual double Angle
        {
            get
            {
                return this.angle;
            }
            set
            {
                this.angle = value;
            }
        }

        public virtual double ScaleX
        {
            get
            {
                return this.scaleX;
            }
            set
            {
                this.scaleX = value;
            }
        }

        public virtual double ScaleY
        {
            get
            {
                return this.scaleY;
            }
            set
            {
                this.scaleY = value;
            }
        }

        public virtual double ScaleZ
        {
            get
            {
                return this.scaleZ;
            }
            set
            {
                this.scaleZ = value;
            }
        }

        public virtual double TranslateX
        {
            get
            {
                return this.translateX;
            }
            set
            {
                this.translateX = value;
            }
        }

        public virtual double TranslateY
        {
            get
            {
                return this.translateY;
            }
            set
            {
                this.translateY = value;
            }
        }

        public virtual double TranslateZ
        {
            get
            {
                return this.translateZ;
            }
            set
            {
                this.translateZ = value;
            }
        }

        /// <summary>
        /// Any value is accepted, including zero or a negative one, so a consumer that needs a
        /// positive distance has to check it.
        /// </summary>
        public virtual double Distance
        {
            get
            {
                return this.distance;
            }
            set
            {
                this.distance = value;
            }
        }

        #endregion

        /// <summary>
        /// Nothing to release, since all state is held in value fields; U1 marshals the flag as one
        /// byte.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }
        /// <summary>
        /// Runs the cleanup with disposing true and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
