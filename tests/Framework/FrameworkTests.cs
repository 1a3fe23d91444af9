using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using FENRATRA.Talnedor;
using Xunit;

namespace FENRATRA.Tests.Framework
{
	/// <summary>The framework's (FENRATRA) manager and project rules, on projects and objects as the core (FENRATRA.Talnedor) makes them.</summary>
	public class FrameworkTests
	{
		[Fact]
		public void AManagerNamesCopiesAndRemovesItsObjects()
		{
			ISym3Project project = Factory.CreateDesignerProject(true, DistanceUnit.Metric);
			var layers = (IBaseManagerCollection)project.Layers;
			var added = new List<object>();
			var removed = new List<object>();
			layers.OnObjectsAdded += v => added.AddRange(v.Cast<object>());
			layers.OnObjectsRemoved += v => removed.AddRange(v.Cast<object>());

			IBaseObject first = layers.New();
			IBaseObject second = layers.New(first.Name);
			IBaseObject copy = layers.Duplicate(first.Id);

			Assert.Equal("Layer1", first.Name);
			Assert.Equal("Layer2", second.Name);
			Assert.NotEqual(first.Id, copy.Id);
			Assert.Equal("Layer1_Copy", copy.Name);
			Assert.Equal("Layer1_Copy2", layers.Duplicate(first.Id).Name);
			Assert.Null(layers.Duplicate(Guid.NewGuid()));

			layers.OnObjectsRemoving += (v, e) => e.Cancel = v.Cast<IBaseObject>().Contains(second);
			layers.Remove(second);
			Assert.Contains(second, layers.Objects);
			Assert.True(project.RemoveObject(copy));
			Assert.DoesNotContain(copy, layers.Objects);
			Assert.Null(project.GetObjectById(copy.Id));
			Assert.Equal(4, added.Count);
			Assert.Equal(new object[] { copy }, removed);
		}

		/// <summary>An operator project with a layer and a camera, as the operator programs make it.</summary>
		private static ISym3Project ProjectWithCamera(string layerName, out ILayer layer, out ICamera camera)
		{
			ISym3Project project = Factory.CreateOperatorProject(true, ContextType.Operator, DistanceUnit.Metric);
			((Sym3OperatorProject)project).CreateSimulationContext("");
			layer = (ILayer)project.Layers.New(layerName);
			camera = (ICamera)project.Cameras.New("Overview");
			return project;
		}

		/// <summary>Saves the project under the given culture, opens it again under the invariant one (point decimals), and gives the reopened camera's transform of the layer.</summary>
		private static LayerTransform TransformAfterReopening(ISym3Project project, string layerName, CultureInfo savingCulture)
		{
			string file = Path.Combine(Path.GetTempPath(), "fw-tests-" + Guid.NewGuid().ToString("N") + ".s3d");
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			try
			{
				Thread.CurrentThread.CurrentCulture = savingCulture;
				project.SaveAs(file);
				Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
				ISym3Project reopened = Factory.CreateOperatorProject(true, ContextType.Operator, DistanceUnit.Metric);
				((Sym3OperatorProject)reopened).CreateSimulationContext("");
				var errors = new List<string>();
				reopened.Open(file, null, ref errors);

				Assert.Empty(errors);
				var camera = (ICamera)reopened.Cameras.Get("Overview");
				return (LayerTransform)camera.GetLayerTransform((ILayer)reopened.Layers.Get(layerName));
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
				File.Delete(file);
			}
		}

		[Fact]
		public void ACameraKeepsTheNameOfALayerWithMarkupCharacters()
		{
			ILayer layer;
			ICamera camera;
			ISym3Project project = ProjectWithCamera("Pick & Place <1>", out layer, out camera);

			Assert.Equal("Pick & Place <1>", TransformAfterReopening(project, "Pick & Place <1>", CultureInfo.InvariantCulture).LayerName);
		}

		[Fact]
		public void ACameraSavedUnderACommaDecimalCultureKeepsItsLayerOffsetsAndScales()
		{
			ILayer layer;
			ICamera camera;
			ISym3Project project = ProjectWithCamera("Walls", out layer, out camera);
			var transform = (LayerTransform)camera.GetLayerTransform(layer);
			transform.XOffset = 1.5;
			transform.ScaleX = 2.25;

			LayerTransform reopened = TransformAfterReopening(project, "Walls", new CultureInfo("de-DE"));

			Assert.Equal(1.5, reopened.XOffset);
			Assert.Equal(2.25, reopened.ScaleX);
		}

		[Fact]
		public void OpeningAFileThatIsNoProjectFails()
		{
			string file = Path.Combine(Path.GetTempPath(), "fw-tests-" + Guid.NewGuid().ToString("N") + ".s3d");
			File.WriteAllText(file, "not a zip");
			try
			{
				var errors = new List<string>();
				Assert.ThrowsAny<Exception>(() => Factory.CreateDesignerProject(true, DistanceUnit.Metric).Open(file, null, ref errors));
			}
			finally
			{
				File.Delete(file);
			}
		}
	}
}
