/*
 * Manages the project's User collection on top of the base manager. It supplies the stored file
 * entry, root element, type and display names, the converters for older stored formats, and a
 * factory for users bound to the project. The XML loading overrides and the Name override only
 * forward to the base.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Converters;
using System.Resources;

namespace FENRATRA.Talnedor
{
    [Sym3Explorable(false)]
    public class UserManager : BaseManagerCollection, IUserManager
    {
        /// <summary>
        /// Set on the first release so that later calls skip the base cleanup.
        /// </summary>
        private bool m_Disposing;

        public UserManager(IBaseProject project) : base(project)
        {
        }

        protected override void InitConverters()
        {
            // Format versions 0 and 1 both use the same users converter.
            Converters.Add(0, new ConverterUsersV0());
            Converters.Add(1, new ConverterUsersV0());
        }

        public override string CompoundFilePath
        {
            get { return "Users.xml"; }
        }

        public override string CompoundFileMainNode
        {
            get { return "Users"; }
        }
        public override Type ManagedObjectType
        {
            get { return typeof(User); }
        }

        public override string DisplayName
        {
            get { return "Users"; }
        }

        public override string ObjectBaseName
        {
            get { return "User"; }
        }

        protected override void ReleaseManagedResources()
        {
            // Guards against repeated or re-entrant release, so the base cleanup runs at most once
            // per instance.
            if (m_Disposing == false)
            {
                m_Disposing = true;
                base.ReleaseManagedResources();
            }
        }
        protected override IBaseObject NewObject()
        {
            return new User(baseProject);
        }

        public override IBaseObject NewFromXml(string xml)
        {
            return base.NewFromXml(xml);
        }

        public override IBaseObject NewFromXml(XElement root)
        {
            return base.NewFromXml(root);
        }

        protected override int LoadLastVersion(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref System.Collections.Generic.List<string> errorList)
        {
            return base.LoadLastVersion(ref compoundFile, callBack, ref errorList);
        }

        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }
    }
}
