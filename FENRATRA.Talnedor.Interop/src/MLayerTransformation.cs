/*
 * Holds the offsets, rotation centre and per-axis scale of one layer, identified by LayerId, as
 * plain values behind the IMLayerTransformation interface. Each property reads or writes its own
 * backing field with no checks or conversions, so any range rules fall to the code that consumes
 * the values. The constructor sets nothing, so every field starts at zero until a caller assigns
 * it, and that includes the three scale factors. Dispose holds no resources of its own and lets
 * the type be used wherever IDisposable is expected.
 */
using System;

using System.Runtime.InteropServices;
using FENRATRA.Talnedor.Interfaces;
namespace FENRATRA.Talnedor.Interop
{
    /// <summary>
    /// Every property is virtual, so a derived class can replace how any value is stored or
    /// returned.
    /// </summary>
    public class MLayerTransformation : IMLayerTransformation, IDisposable
    {
        /// <summary>
        /// Unsigned, so a layer identifier can never be negative; it is zero until assigned.
        /// </summary>
        private uint layerId;
        private double xOffset;
        private double yOffset;
        private double zOffset;
        /// <summary>
        /// The rotation centre is stored apart from the X/Y/Z offsets, and nothing here combines
        /// the two.
        /// </summary>
        private double rotationCentreX;
        private double rotationCentreY;
        private double rotationCentreZ;
        private double directionOffset;
        private double tiltOffset;
        private double rollOffset;
        /// <summary>
        /// Starts at 0.0, not 1.0, because no constructor sets it, so a caller that never assigns
        /// the scale gets zero scale factors.
        /// </summary>
        private double scaleX;
        private double scaleY;
        private double scaleZ;

        public MLayerTransformation()
        {
        }

        #region IMLayerTransformation Members

        public virtual uint LayerId
        {
            get
            {
                return this.layerId;
            }
            set
            {
                this.layerId = value;
            }
        }

        public virtual double XOffset
        {
            get
            {
                return this.xOffset;
            }
            set
            {
                this.xOffset = value;
            }
        }

        public virtual double YOffset
        {
            get
            {
                return this.yOffset;
            }
            set
            {
                this.yOffset = value;
            }
        }

        public virtual double ZOffset
        {
            get
            {
                return this.zOffset;
            }
            set
            {
                this.zOffset = value;
            }
        }

        public virtual double DirectionOffset
        {
            get
            {
                return this.directionOffset;
            }
            set
            {
                this.directionOffset = value;
            }
        }

        public virtual double TiltOffset
        {
            get
            {
                return this.tiltOffset;
            }
            set
            {
                this.tiltOffset = value;
            }
        }

        public virtual double RollOffset
        {
            get
            {
                return this.rollOffset;
            }
            set
            {
                this.rollOffset = value;
            }
        }

        public virtual double RotationCentreX
        {
            get
            {
                return this.rotationCentreX;
            }
            set
            {
                this.rotationCentreX = value;
            }
        }

        public virtual double RotationCentreY
        {
            get
            {
                return this.rotationCentreY;
            }
            set
            {
                this.rotationCentreY = value;
            }
        }

        public virtual double RotationCentreZ
        {
            get
            {
                return this.rotationCentreZ;
            }
            set
            {
                this.rotationCentreZ = value;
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

        #endregion

        /// <summary>
        /// Has no work to do because the class owns nothing disposable; U1 marshals the flag as a
        /// single byte when the method is called across the interop boundary.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }
        /// <summary>
        /// Standard dispose pattern: it runs the overridable cleanup with disposing true, then
        /// tells the garbage collector that no finalizer pass is needed for this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
