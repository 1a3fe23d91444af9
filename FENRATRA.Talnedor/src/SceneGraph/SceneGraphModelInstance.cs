/*
 * Wraps one interop model instance and forwards position, orientation, scale, visibility,
 * selectability, texture, layer and destruction to it, keeping no copy of any value.
 * SceneGraphModelPrototype.CreateModelInstance creates these wrappers.
 */
using System.Runtime.CompilerServices;

namespace FENRATRA.Talnedor.SceneGraph
{
    public class SceneGraphModelInstance
    {
        IMSceneGraph interopSceneGraph;

        public IMModelInstance Interop { get; private set; }

        public SceneGraphModelInstance(IMSceneGraph interopSceneGraph, IMModelInstance instance)
        {
            this.interopSceneGraph = interopSceneGraph;
            this.Interop = instance;
        }

        /// <summary>
        /// Angles are in degrees, passed in the order direction, tilt, roll.
        /// </summary>
        public void SetOrientationDeg(double direction, double tilt, double roll)
        {
            Interop.SetOrientationDeg(direction, tilt, roll);
        }

        public void SetPosition(double x, double y, double z)
        {
            Interop.SetPosition(x, y, z);
        }

        public void SetScale(double scaleX, double scaleY, double scaleZ)
        {
            Interop.SetScale(scaleX, scaleY, scaleZ);
        }

        public void SetVisible(bool visible)
        {
            Interop.SetVisible(visible);
        }

        public void SetSelectable(bool selectable)
        {
            Interop.SetSelectable(selectable);
        }

        public void SetTexture(IMTexture texture)
        {
            Interop.SetTexture(texture);
        }

        public void Destroy()
        {
            Interop.Destroy();
        }

        /// <summary>
        /// Each get and set goes straight to the interop instance, so the value read is the
        /// instance's current layer.
        /// </summary>
        public uint LayerId
        {
            get
            {
                return Interop.GetLayerId();
            }

            set
            {
                Interop.SetLayerId(value);
            }
        }
    }
}
