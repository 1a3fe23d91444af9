/*
 * Manages the project's collection of Camera objects, which is saved in the compound file entry
 * "Cameras.xml" under the root node "Cameras". The overrides supply the file name, root node,
 * object type, tree icons and factory method, and the BaseManagerCollection base class works with
 * them. RemoveAll empties the collection in one batch.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Converters;
using System;
using System.ComponentModel;

namespace FENRATRA.Talnedor
{
    #region CameraManager

    [Sym3Explorable(true)]
    public class CameraManager : BaseManagerCollection, ICameraManager
    {
        public CameraManager(IBaseProject project) : base(project) { }

        protected override void InitConverters()
        {
            // Files saved with format version 0 and version 1 are both read by the same V0
            // converter.
            Converters.Add(0, new ConverterCamerasV0());
            Converters.Add(1, new ConverterCamerasV0());
        }

        public override string CompoundFilePath
        {
            get { return "Cameras.xml"; }
        }

        public override string CompoundFileMainNode
        {
            get { return "Cameras"; }
        }

        public override Type ManagedObjectType
        {
            get { return typeof(Camera); }
        }

        public override string DisplayName
        {
            get { return "Cameras"; }
        }

        public override string ObjectBaseName
        {
            get { return "Camera"; }
        }


        public override int ImageOpenedIndex
        {
            // The opened and closed icons use the same index, so an expanded camera node looks the
            // same as a collapsed one.
            get { return 35; }
        }

        public override int ImageClosedIndex
        {
            get { return 35; }
        }

        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        protected override IBaseObject NewObject()
        {
            // Each new camera is bound to the project that owns this manager.
            return new Camera(baseProject);
        }

        /// <summary>Removes every camera; a removing handler may cancel it.</summary>
        public void RemoveAll()
        {
            // m_objects is copied before the call, so the list handed to RemoveMultiple stays
            // fixed even if the removal changes m_objects.
            RemoveMultiple(new System.Collections.Generic.List<IBaseObject>(m_objects));
        }

        protected override IBaseObject Duplicate(string xml)
        {
            return base.Duplicate(xml);
        }
    }

    #endregion CameraManager
}
