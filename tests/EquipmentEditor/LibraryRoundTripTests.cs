using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FENRATRA.Talnedor;
using Xunit;

namespace FENRATRA.Tests.EquipmentEditor
{
    /// <summary>
    /// The equipment editor's library commands, through the FENRATRA.Talnedor calls its view model makes
    /// (new library, new equipment from a standard type, save as, close, open).
    /// </summary>
    public class LibraryRoundTripTests
    {
        [Fact]
        public void LibraryWithACustomType_SavedAndReopened()
        {
            string path = Path.Combine(Path.GetTempPath(), "eqeditor_" + Guid.NewGuid().ToString("N") + ".s3lib");
            try
            {
                // NewLibrary
                Sym3BaseProject library = Factory.CreateLibraryProject(DistanceUnit.Meter) as Sym3BaseProject;
                Assert.IsType<Sym3LibraryProject>(library);
                // NewEquipmentFromStandardType (its command parameter is one of the standard types)
                IEquipmentTypeStandard conveyor = ((TypeManager)library.Types).StandardEquipmentTypes.First(t => t.ComponentTypeName == "Conveyor");
                ITypeMyEquipmentFromType type = library.MyEquipmentTypes.NewFromStandardType(conveyor, null);
                type.SimulationScript = "function {{NAME}}(name, type) { LogDebug(name); }";
                type.HasSimulationScript = true; // as the editor's script setter does
                string name = type.Name;
                // SaveAsLibrary
                library.SaveAs(path);

                // OpenLibrary
                Sym3BaseProject reopened = Factory.CreateLibraryProject(DistanceUnit.Meter) as Sym3BaseProject;
                List<string> errors = new List<string>();
                reopened.Open(path, () => { }, ref errors);

                Assert.Empty(errors);
                ITypeMyEquipmentFromType read = reopened.MyEquipmentTypes.Objects.OfType<ITypeMyEquipmentFromType>().Single();
                Assert.Equal(name, read.Name);
                Assert.True(read.IsMaster);
                Assert.Equal("Conveyor", read.BasedOnEquipmentType.ComponentTypeName);
                Assert.Equal(type.SimulationScript, read.SimulationScript);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
