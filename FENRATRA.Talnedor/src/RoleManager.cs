/*
 * Manages the project's Role collection. It supplies the stored file entry, root element, type and
 * display names, and a factory that creates roles bound to the project, and it adds lookup of a
 * role by name.
 */
using System;
using System.Linq;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Converters;

namespace FENRATRA.Talnedor
{
    [Sym3Explorable(false)]
    public class RoleManager : BaseManagerCollection, IRoleManager
    {
        public RoleManager(IBaseProject project) : base(project)
        {
        }

        public override string CompoundFilePath
        {
            get { return "Roles.xml"; }
        }

        public override string CompoundFileMainNode
        {
            get { return "Roles"; }
        }

        public override Type ManagedObjectType
        {
            get { return typeof(Role); }
        }

        public override string DisplayName
        {
            get { return "Roles"; }
        }

        public override string ObjectBaseName
        {
            get { return "Role"; }
        }

        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        protected override IBaseObject NewObject()
        {
            return new Role(baseProject);
        }

        /// <summary>
        /// Matches case-insensitively using the current culture, and the first match wins. It
        /// returns null when no name matches or when the match is not an IRole.
        /// </summary>
        public IRole GetRole(string _role)
        {
            return this.Objects.Where(r => string.Compare(r.Name, _role, true) == 0).FirstOrDefault() as IRole;
        }
    }
}
