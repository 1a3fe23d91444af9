using System.Linq;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Model;
using Xunit;

namespace FENRATRA.Tests.WPF
{
	/// <summary>
	/// The project merge behind FENRATRA.Talnedor.UI.WPF's MergeProjectWindow (ProjectCompareResult), on two Designer projects made by
	/// Factory: objects are paired by name per manager, their exported properties compared, and the merge writes
	/// the values the user prefers and adds what only the right project holds. No WPF type is touched.
	/// </summary>
	public class ProjectMergeTests
	{
		static (ISym3Project left, ISym3Project right) TwoLines()
		{
			ISym3Project left = Factory.CreateDesignerProject(true, DistanceUnit.Metric);
			IConveyor infeed = left.Equipment.NewConveyor();
			infeed.Name = "Infeed";
			infeed.Length = 4;
			ISym3Project right = Factory.CreateDesignerProject(true, DistanceUnit.Metric);
			infeed = right.Equipment.NewConveyor();
			infeed.Name = "Infeed";
			infeed.Length = 6.5;
			right.Equipment.NewConveyor().Name = "Spur";
			right.Equipment.NewPESensor(null).Name = "Sensor";
			return (left, right);
		}

		[Fact]
		public void CompareListsTheDifferingValuesAndTheObjectsOfOneSide()
		{
			var (left, right) = TwoLines();
			IProjectCompareResult result = new ProjectCompareResult(left, right);

			result.DoCompare();

			Assert.Empty(result.Errors);
			var equipment = Assert.Single(result.ManagerResults);
			var infeed = equipment.Results.Single(r => r.LeftObject?.Name == "Infeed");
			var length = Assert.Single(infeed.PropertyDifference);
			Assert.Equal(("Length", "4", "6.5"), (length.PropertyName, length.LeftValue, length.RightValue));
			Assert.Equal(new[] { "Sensor", "Spur" }, equipment.Results.Where(r => r.LeftObject == null).Select(r => r.RightObject.Name).OrderBy(n => n));
		}

		[Fact]
		public void MergeTakesThePreferredValuesAndAddsTheRightOnlyObjects()
		{
			var (left, right) = TwoLines();
			IProjectCompareResult result = new ProjectCompareResult(left, right);
			result.DoCompare();
			foreach (var difference in result.ManagerResults.SelectMany(m => m.Results).SelectMany(r => r.PropertyDifference))
				difference.PreferRightValue = true;

			result.DoMerge();

			Assert.Empty(result.Errors);
			Assert.Equal(6.5, ((IConveyor)left.Equipment.Get("Infeed")).Length, 6);
			Assert.NotNull(left.Equipment.Get("Spur"));
			Assert.NotNull(left.Equipment.Get("Sensor"));
		}

		[Fact]
		public void MergeDirectionPassesOverAnAllRowOfTheSameObject()
		{
			var (left, right) = TwoLines();
			IProjectCompareResult result = new ProjectCompareResult(left, right);
			result.DoCompare();
			var equipment = Assert.Single(result.ManagerResults);
			var infeed = equipment.Results.Single(r => r.LeftObject?.Name == "Infeed");
			var conflicts = new ConflictItems();
			conflicts.Items.Add(new ConflictItem { ManagerObjectName = equipment.ObjectBaseName, ObjectType = infeed.ObjectType, ObjectName = "Infeed", PropertyDisplayName = "-- ALL --" });
			conflicts.Items.Add(new ConflictItem { ManagerObjectName = equipment.ObjectBaseName, ObjectType = infeed.ObjectType, ObjectName = "Infeed", PropertyName = "Length", PreferRightValue = true });

			conflicts.UpdateMergeDirection(ref result);

			Assert.True(Assert.Single(infeed.PropertyDifference).PreferRightValue);
		}
	}
}
