using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Equipment;
using Xunit;

namespace FENRATRA.Tests.Equipment
{
    /// <summary>Designer projects on the engine stand-in, as the Designer makes them once its licence is checked.</summary>
    internal static class Designer
    {
        public static ISym3Project NewProject()
        {
            ISym3Project project = Factory.CreateDesignerProject(DistanceUnit.Metric);
            ((Sym3BaseProject)project).Init(true);
            return project;
        }

        public static string TempFile(string extension)
        {
            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), "equip6_" + Guid.NewGuid().ToString("N") + extension);
        }
    }

    public class EquipmentJobTests
    {
        [Fact]
        public void EachEquipmentType_PropertySetReachesTheEngineComponent()
        {
            ISym3Project project = Designer.NewProject();
            TypeManager types = (TypeManager)project.Types;
            // Products are made by generators and schedules while the simulation runs.
            List<string> typeNames = types.StandardEquipmentTypes.Select(t => t.ComponentTypeName)
                .Concat(types.PhysicsEquipmentTypes.Select(t => t.ComponentTypeName)).Where(n => n != "Product").ToList();
            Assert.Equal(34, typeNames.Count);

            foreach (string typeName in typeNames)
            {
                IBaseEquipment equipment = project.Equipment.New(typeName) as IBaseEquipment;
                Assert.True(equipment != null, typeName);
                equipment.Y = 2.5;
                Assert.Equal(2.5, equipment.ManagedComponent3D.GetPropertyDouble("y"));
                Assert.Equal(2.5, equipment.Y);
            }

            IConveyor conveyor = project.Equipment.NewConveyor();
            conveyor.Height = 0.75;
            Assert.Equal(0.75, conveyor.ManagedComponent3D.GetPropertyDouble("height"));
            ICrossBeltSorter sorter = project.Equipment.NewCrossBeltSorter();
            sorter.IslandWidth = 0.9;
            Assert.Equal(0.9, sorter.ManagedComponent3D.GetPropertyDouble("islandWidth"));
        }

        [Fact]
        public void ProjectWithEquipment_SavedAndOpenedAgain_HasTheSameEquipmentAndProperties()
        {
            ISym3Project project = Designer.NewProject();
            IConveyor conveyor = project.Equipment.NewConveyor();
            conveyor.Name = "Infeed";
            conveyor.Length = 4.5;
            conveyor.Height = 0.8;
            conveyor.X = 10;
            ITiltTraySorter sorter = project.Equipment.NewTiltTraySorter();
            sorter.TrayWidth = 0.7;
            sorter.AddSection(12, 0, 0, 0);
            string file = Designer.TempFile(".s3d");
            try
            {
                project.SaveAs(file);

                ISym3Project reopened = Designer.NewProject();
                List<string> errors = new List<string>();
                reopened.Open(file, null, ref errors);

                Assert.Empty(errors);
                IConveyor conveyorAgain = reopened.Equipment.Conveyors.Single();
                Assert.Equal("Infeed", conveyorAgain.Name);
                Assert.Equal(4.5, conveyorAgain.Length, 6);
                Assert.Equal(0.8, conveyorAgain.Height, 6);
                Assert.Equal(10, conveyorAgain.X, 6);
                Assert.Equal(0.8, conveyorAgain.ManagedComponent3D.GetPropertyDouble("height"), 6);
                ITiltTraySorter sorterAgain = reopened.Equipment.TiltTraySorters.Single();
                Assert.Equal(0.7, sorterAgain.TrayWidth, 6);
                Assert.Equal(12, sorterAgain.Length, 6);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TwoConveyors_EndToStart_AreConnected()
        {
            ISym3Project project = Designer.NewProject();
            IConveyor first = project.Equipment.NewConveyor();
            first.Length = 3;
            IConveyor second = project.Equipment.NewConveyor();
            second.Length = 2;
            second.X = 3;
            IConveyor apart = project.Equipment.NewConveyor();
            apart.X = 20;

            project.ConnectEquipment();

            Assert.Same(second, first.ConnectionDestination);
            Assert.Same(first, second.ConnectionSource);
            Assert.Equal(3, second.ConnectionSourceDistance, 6);
            Assert.Null(second.ConnectionDestination);
            Assert.Null(apart.ConnectionSource);
        }
    }
}
