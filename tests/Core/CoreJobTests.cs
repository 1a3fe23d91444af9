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
	}
}
