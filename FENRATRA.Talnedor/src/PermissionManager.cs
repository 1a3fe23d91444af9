/*
 * Manages the project's collection of Permission objects as a stored set. The overrides give the
 * base collection the file entry and root element it reads and writes, and the type and display
 * names it shows. They also supply the converters for older stored formats and a factory that
 * creates each new Permission bound to the owning project.
 */
using System;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Converters;

namespace FENRATRA.Talnedor
{
    [Sym3Explorable(false)]
    public class PermissionManager : BaseManagerCollection, IPermissionManager
    {
        public PermissionManager(IBaseProject project) : base(project)
        {
        }

        protected override void InitConverters()
        {
            // Stored format versions 0 and 1 are both handed to the same converter.
            Converters.Add(0, new ConvertPermissionV0());
            Converters.Add(1, new ConvertPermissionV0());
        }

        public override string CompoundFilePath
        {
            get { return "UserPermissions.xml"; }
        }

        public override string CompoundFileMainNode
        {
            get { return "UserPermissions"; }
        }

        public override Type ManagedObjectType
        {
            get { return typeof(Permission); }
        }

        public override string DisplayName
        {
            get { return "Permissions"; }
        }

        public override string ObjectBaseName
        {
            get { return "Permission"; }
        }

        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        protected override IBaseObject NewObject()
        {
            return new Permission(baseProject);
        }
    }

}
