using System;
using System.Linq;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Equipment;
using Xunit;

namespace FENRATRA.Tests.Equipment
{
    public class SorterRuleTests
    {
        [Fact]
        public void CrossBeltSorter_IslandsFitItsPath_ExitsAndAllocationsKeptByTheEngine()
        {
            ISym3Project project = Designer.NewProject();
            ICrossBeltSorter sorter = project.Equipment.NewCrossBeltSorter();
            sorter.AddSection(6, 0, 0, 0);
            sorter.AddSection(6, 90, 0, 0);

            Assert.Equal(12, sorter.Length, 6);
            Assert.Equal(10, sorter.NumIslands);
            sorter.IslandGapSize = 0.45;
            Assert.Equal(8, sorter.NumIslands);
            Assert.Throws<ArgumentException>(() => sorter.IslandLength = 0);

            IChute chute = project.Equipment.NewChute();
            IBaseEquipment rule = project.Equipment.New("DivertRule") as IBaseEquipment;
            sorter.AddExitPoint(chute, rule);
            sorter.AddAllocationPoint(2.5);
            Assert.Same(chute, sorter.ExitPoints.Single().Exit);
            Assert.Same(rule, sorter.ExitPoints.Single().Rule);
            Assert.Equal(2.5, sorter.AllocationPoints.Single().Offset, 6);
            Assert.Equal(2, sorter.ManagedComponent3D.GetCollectionCount("sectionList"));
        }
    }
}
