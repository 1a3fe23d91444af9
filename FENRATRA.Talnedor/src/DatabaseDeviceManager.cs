using System;
using System.Collections.Generic;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Manages the project's database devices, kept in "Databases.xml" of the project file.
    /// </summary>
    [Sym3Explorable(true)]
    public class DatabaseDeviceManager : Sym3BaseManagerCollection, IDatabaseDeviceManager
    {
        private readonly List<DatabaseProviderDescriptor> databaseProviders = new List<DatabaseProviderDescriptor>();

        public DatabaseDeviceManager(IBaseProject project) : base(project)
        {
        }

        public override string CompoundFilePath => "Databases.xml";

        public override string CompoundFileMainNode => "Databases";

        public override Type ManagedObjectType => typeof(DatabaseDevice);

        public override string DisplayName => "Databases";

        public override string ObjectBaseName => "Database";

        /// <summary>The database providers known to the program; none is registered here.</summary>
        public List<DatabaseProviderDescriptor> DatabaseProviders => databaseProviders;

        protected override IBaseObject NewObject()
        {
            var device = new DatabaseDevice(baseProject);
            device.Initialize();
            return device;
        }

        protected override IBaseObject NewObjectFromXml(string xml)
        {
            return new DatabaseDevice(baseProject, xml);
        }
    }
}
