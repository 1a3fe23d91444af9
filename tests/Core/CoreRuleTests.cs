using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FENRATRA.Talnedor;
using Xunit;

namespace FENRATRA.Tests.Core
{
	/// <summary>Rules the core's jobs rest on.</summary>
	public class CoreRuleTests : IDisposable
	{
		private readonly string dir = Path.Combine(Path.GetTempPath(), "core-rules-" + Guid.NewGuid().ToString("N"));

		public CoreRuleTests()
		{
			Directory.CreateDirectory(dir);
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		private static ISym3Project OperatorProject()
		{
			ISym3Project project = Factory.CreateOperatorProject(true, ContextType.Operator, DistanceUnit.Metric);
			((Sym3OperatorProject)project).CreateSimulationContext("");
			return project;
		}

		[Fact]
		public void AlarmsKeepCommasAndUserPropertyValuesAndATagItsDataTypeThroughTheProjectFile()
		{
			ISym3Project project = OperatorProject();
			((ITag)project.Tags.New("Speed")).DataType = TagDataType.Double;
			project.UserProperties.New(UserPropertyType.Integer, "Alarm").Name = "Zone";
			var alarm = (AlarmDefinition)project.Alarms.New("Jam");
			alarm.Message = "Jam at infeed, lane 2";
			alarm.UserPropertyInstances.Single().Value = 4;
			string file = Path.Combine(dir, "alarms.s3o");

			project.SaveAs(file);
			ISym3Project opened = OperatorProject();
			var errors = new List<string>();
			opened.Open(file, null, ref errors);

			var again = (AlarmDefinition)opened.Alarms.Get("Jam");
			Assert.Equal(alarm.Id, again.Id);
			Assert.Equal("Jam at infeed, lane 2", again.Message);
			Assert.Equal(4, again.UserPropertyInstances.Single(i => i.Name == "Zone").Value);
			Assert.Equal(TagDataType.Double, ((ITag)opened.Tags.Get("Speed")).DataType);
		}

		[Fact]
		public void ANewTagWhoseNameIsTakenInTheFileIsReportedWithItsLine()
		{
			ISym3Project project = OperatorProject();
			project.DataSources.New("PLC1");
			string tags = Path.Combine(dir, "tags.csv");
			File.WriteAllLines(tags, new[]
			{
				"TagName,DataSource,Address,DataType,RefreshRate,Simulate Tag,EquipmentName,EquipmentType,EquipmentProperty,ScriptHandler,IOType,InvertedLogic,Comment,PrimaryBitWordTagId",
				"Speed,PLC1,N7:0,Int16,100,0,,,,,Input,0,,",
				"Speed,PLC1,N7:1,Int16,100,0,,,,,Input,0,,",
			});

			var errors = new List<string>();
			List<IBaseObject> imported = ((TagManager)project.Tags).ImportCSV(tags, ref errors, null);

			Assert.Equal("N7:0", ((ITag)imported.Single()).Address);
			Assert.Equal(new[] { "Tag Name: Speed already exists at line: 2" }, errors);
		}

		[Fact]
		public void ABitWordOverriddenWithNoValueYetTurnsTheOverrideOnForEachBit()
		{
			ISym3Project project = OperatorProject();
			var word = (Tag)project.Tags.New("Word");
			word.IsPrimaryBitWordTag = true;

			word.OverrideTag = true;

			Assert.True(word.OverrideTag);
			Assert.All(word.SecondaryBitWordTags, bit => Assert.True(((Tag)bit).OverrideTag));
		}

		[Fact]
		public void ATagWhoseDataSourceIdIsEditedGivesTheNewSource()
		{
			ISym3Project project = OperatorProject();
			var first = (IDataSource)project.DataSources.New("PLC1");
			var second = (IDataSource)project.DataSources.New("PLC2");
			var tag = (Tag)project.Tags.New("Speed");
			tag.DataSourceId = first.Id;
			Assert.Same(first, tag.DataSource);

			tag.DataSourceId = second.Id;

			Assert.Same(second, tag.DataSource);
		}

		[Fact]
		public void ANullValueOfATextTagConvertsToEmptyText()
		{
			ISym3Project project = OperatorProject();
			var tag = (Tag)project.Tags.New("Label");
			tag.DataType = TagDataType.String;

			Assert.Equal("", tag.DataConversion(null));
		}

		[Fact]
		public void AnOverrideOfAnOpcTagOfAPlcTypeIsWrittenAsItsNumberOrText()
		{
			ISym3Project project = OperatorProject();
			var count = (Tag)project.Tags.New("Count");
			count.DataType = TagDataType.DInt;
			var item = new FENRATRA.Talnedor.OpcDAClient.OpcDaItem(new FENRATRA.Talnedor.OpcDAClient.DaTagConfig { Address = "N7:0" });
			count.OpcTag = item;
			count.OverrideTag = true;

			count.OverrideValue = "5";
			Assert.Equal(5, item.ReadValue().Value);

			count.DataType = TagDataType.String;
			count.OverrideValue = "Full";
			Assert.Equal("Full", item.ReadValue().Value);
		}

		[Fact]
		public void LogicalProcessorsKeepTheirIdentifiersAndAreNamedToTheEngine()
		{
			ISym3Project project = Factory.CreateDesignerProject(true, DistanceUnit.Metric);
			var first = (ILogicalProcessor)project.LogicalProcessors.New("Sorter");
			var second = (ILogicalProcessor)project.LogicalProcessors.New("Infeed");
			project.LogicalProcessors.Remove(first);
			var third = (ILogicalProcessor)project.LogicalProcessors.New("Outfeed");
			string file = Path.Combine(dir, "lp.s3d");

			project.SaveAs(file);
			ISym3Project opened = Factory.CreateDesignerProject(true, DistanceUnit.Metric);
			var errors = new List<string>();
			opened.Open(file, null, ref errors);

			Assert.Equal(1u, third.Identifier);
			Assert.NotEqual(second.Identifier, third.Identifier);
			Assert.Equal("Infeed", ((IBaseObject)opened.LogicalProcessors.GetByInternalId(second.Identifier)).Name);
			Assert.Equal("Infeed,Outfeed", opened.LogicalProcessors.GetLogicalProcessorNamesCSV());
		}
	}
}
