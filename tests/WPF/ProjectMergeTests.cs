using System.Linq;
using FENRATRA.Tests.Framework;
using Xunit;

namespace FENRATRA.Tests.WPF
{
	/// <summary>
	/// The project merge behind 019's MergeProjectWindow (ProjectCompareResult), on two small projects of the
	/// framework tests' kind: objects are paired by name, their exported properties compared, and the merge
	/// writes the values the user prefers and adds what only the right project holds. No WPF type is touched.
	/// </summary>
	public class ProjectMergeTests
	{
		static (Plant left, Plant right) TwoPlants()
		{
			var left = new Plant();
			((Conveyor)left.Conveyors.New("Infeed")).Length = 4;
			((Conveyor)left.Conveyors.New("Outfeed")).Length = 2;
			var right = new Plant();
			var infeed = (Conveyor)right.Conveyors.New("Infeed");
			infeed.Length = 6;
			infeed.Label = "Line 1";
			((Conveyor)right.Conveyors.New("Outfeed")).Length = 2;
			right.Conveyors.New("Sorter");
			return (left, right);
		}

		[Fact]
		public void CompareListsTheDifferingValuesAndTheObjectsOfOneSide()
		{
			var (left, right) = TwoPlants();
			IProjectCompareResult result = new ProjectCompareResult(left, right);

			result.DoCompare();

			var conveyors = Assert.Single(result.ManagerResults);
			var infeed = conveyors.Results.Single(r => r.LeftObject?.Name == "Infeed");
			Assert.Equal(new[] { "Label", "Length" }, infeed.PropertyDifference.Select(d => d.PropertyName).OrderBy(n => n));
			var length = infeed.PropertyDifference.Single(d => d.PropertyName == "Length");
			Assert.Equal(("4", "6"), (length.LeftValue, length.RightValue));
			Assert.DoesNotContain(conveyors.Results, r => r.LeftObject?.Name == "Outfeed");
			Assert.Null(conveyors.Results.Single(r => r.RightObject?.Name == "Sorter").LeftObject);
			Assert.Equal(2, result.GetTotalConflicts());
		}

		[Fact]
		public void MergeTakesThePreferredValuesAndAddsTheRightOnlyObjects()
		{
			var (left, right) = TwoPlants();
			IProjectCompareResult result = new ProjectCompareResult(left, right);
			result.DoCompare();
			foreach (var difference in result.ManagerResults[0].Results.SelectMany(r => r.PropertyDifference))
				difference.PreferRightValue = difference.PropertyName == "Length";

			result.DoMerge();

			var infeed = (Conveyor)left.Conveyors.Get("Infeed");
			Assert.Equal(6, infeed.Length);
			Assert.Null(infeed.Label);
			Assert.NotNull(left.Conveyors.Get("Sorter"));
			Assert.Empty(result.Errors);
		}
	}
}
