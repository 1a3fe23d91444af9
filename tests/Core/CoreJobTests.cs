using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FENRATRA.Talnedor;
using FENRATRA.Undo;
using Xunit;

namespace FENRATRA.Tests.Core
{
	/// <summary>The jobs of the core (005) through the code as the program joins it: projects made by Factory.</summary>
	public class CoreJobTests : IDisposable
	{
		private readonly string dir = Path.Combine(Path.GetTempPath(), "core-tests-" + Guid.NewGuid().ToString("N"));

		public CoreJobTests()
		{
			Directory.CreateDirectory(dir);
		}

		public void Dispose()
		{
			UndoManager.Instance = null;
			Directory.Delete(dir, true);
		}

		[Fact]
		public void DesignerProjectIsSavedAndOpenedAgainWithItsObjects()
		{
			ISym3Project project = Factory.CreateDesignerProject(true, DistanceUnit.Metric);
			project.Layers.New("Conveyors");
			var script = (IBaseScript)project.SimulationScripts.New("Startup");
			script.SourceCode = "function start() { return 1 < 2; }";
			string file = Path.Combine(dir, "plant.s3d");

			project.SaveAs(file);

			ISym3Project opened = Factory.CreateDesignerProject(true, DistanceUnit.Metric);
			var errors = new List<string>();
			opened.Open(file, null, ref errors);
			Assert.Empty(errors);
			Assert.Equal("plant", opened.Name);
			Assert.NotNull(opened.Layers.Get("Conveyors"));
			Assert.Equal(script.SourceCode, ((IBaseScript)opened.SimulationScripts.Get("Startup")).SourceCode);
		}

		[Fact]
		public void AnEditIsUndoneAndRedone()
		{
			ISym3Project project = Factory.CreateDesignerProject(true, DistanceUnit.Metric);
			IUndoManager undo = Factory.CreateUndoManager(project);
			UndoManager.Instance = undo;
			undo.Enabled = true;
			var layer = (BaseObject)project.Layers.New("Old");

			undo.NewOperation();
			layer.Name = "New";
			layer.TrackUndoChange("Name", "New", "Old");
			undo.Commit("Rename layer");

			undo.Undo();
			Assert.Equal("Old", layer.Name);
			undo.Redo();
			Assert.Equal("New", layer.Name);
		}
		[Fact]
		public void FileOfAnOlderSchemaIsReadThroughTheConverters()
		{
			// Version 0 kept each layer in a file of its own (*.lay), which ConverterLayersV0 reads;
			// a Designer file of that version also goes through the style conversion.
			string file = Path.Combine(dir, "old.s3d");
			ICompoundFile old = Factory.CreateCompoundFile();
			old.Create(file);
			old.AddFile("Solution.xml", "<Solution><Version>0</Version><Name>old</Name></Solution>");
			old.AddFile(@"Layers\Walls.lay", "<Layer><Name>Walls</Name><Identifier>4</Identifier></Layer>");
			old.Close();

			ISym3Project project = Factory.CreateDesignerProject(true, DistanceUnit.Metric);
			var errors = new List<string>();
			project.Open(file, null, ref errors);

			Assert.Empty(errors);
			Assert.Equal(0, project.ProjectFileVersion);
			Assert.NotNull(project.Layers.Get("Walls"));
		}

		[Fact]
		public void TagsAndAlarmsAreImportedFromCsvWithTheBadLineReported()
		{
			ISym3Project project = Factory.CreateOperatorProject(true, ContextType.Operator, DistanceUnit.Metric);
			project.DataSources.New("PLC1");
			project.AlarmPriorities.New("High");
			string tags = Path.Combine(dir, "tags.csv");
			File.WriteAllLines(tags, new[]
			{
				"TagName,DataSource,Address,DataType,RefreshRate,Simulate Tag,EquipmentName,EquipmentType,EquipmentProperty,ScriptHandler,IOType,InvertedLogic,Comment,PrimaryBitWordTagId",
				"Motor1,PLC1,N7:0,Int16,100,0,,,,,Input,0,,",
				"Motor2,PLC1,N7:1,NoSuchType,100,0,,,,,Input,0,,",
			});
			string alarms = Path.Combine(dir, "alarms.csv");
			File.WriteAllLines(alarms, new[]
			{
				"Name,Primary Tag,Compare With,Operator,Threshold,Secondary Tag,Priority,Enabled,Displayed,Message,Equipment,Audio",
				"Jam,Motor1,Threshold,Greater,10,,High,True,True,Motor jammed,,",
				"Stop,Motor1,Threshold,Greater,10,,High,perhaps,True,Stopped,,",
			});

			var tagErrors = new List<string>();
			List<IBaseObject> importedTags = ((TagManager)project.Tags).ImportCSV(tags, ref tagErrors, null);
			var alarmErrors = new List<string>();
			List<IBaseObject> importedAlarms = project.Alarms.ImportCSV(alarms, ref alarmErrors, null, false);

			Assert.Equal(new[] { "Motor1" }, importedTags.Select(t => t.Name));
			Assert.Equal(project.DataSources.Get("PLC1"), ((ITag)importedTags[0]).DataSource);
			Assert.Single(tagErrors);
			Assert.Contains("Line 2", tagErrors[0]);
			var jam = (IAlarmDefinition)importedAlarms.Single();
			Assert.Equal("Motor1 > 10", jam.ConditionToString());
			Assert.Equal("High", ((IBaseObject)jam.Priority).Name);
			Assert.Single(alarmErrors);
		}

		[Fact]
		public void UsersAndRolesCheckPasswordsAndRefuseAPermissionTheRoleLacks()
		{
			ISym3Project project = Factory.CreateOperatorProject(true, ContextType.Operator, DistanceUnit.Metric);
			var stopLine = (IPermission)project.Permissions.New("StopLine");
			var editRecipes = (IPermission)project.Permissions.New("EditRecipes");
			var operatorRole = (IRole)project.Roles.New("Operator");
			operatorRole.AddPermission(stopLine);
			var user = (User)project.Users.New("ann");
			user.Role = operatorRole;
			user.Password = "s3cret";

			Assert.NotEqual("s3cret", user.EncriptedPassword);
			Assert.True(Encriptor.IsMatch("s3cret", user.EncriptedPassword));
			Assert.False(Encriptor.IsMatch("secret", user.EncriptedPassword));
			Assert.True(user.Role.HasPermission(stopLine));
			Assert.False(user.Role.HasPermission(editRecipes));
		}
	}
}
