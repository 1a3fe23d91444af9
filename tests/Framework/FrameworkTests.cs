using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using FENRATRA.Attributes;
using Xunit;

namespace FENRATRA.Tests.Framework
{
	// Small subclasses of the framework's base classes, made as the core (005) makes its own.
	public class Conveyor : BaseObject
	{
		public Conveyor(IBaseProject project) : base(project) { }
		public Conveyor(IBaseProject project, string xml) : base(project, xml) { }

		[Sym3ExportImport] public double Length { get; set; }
		[Sym3ExportImport] public int Lanes { get; set; }
		[Sym3ExportImport] public bool Running { get; set; }
		[Sym3ExportImport] public Color Belt { get; set; }
		[Sym3ExportImport] public ProjectLevel Level { get; set; }
		[Sym3ExportImport] public Guid? Next { get; set; }
		[Sym3ExportImport] public string Label { get; set; }
		[Sym3ExportImport(ExportImportFlag.IGNORE)] public string Scratch { get; set; }
		public string NotExported { get; set; }
	}

	public class ConveyorManager : BaseManagerCollection
	{
		public ConveyorManager(IBaseProject project) : base(project) { }
		public override Type ManagedObjectType => typeof(Conveyor);
		public override string ObjectBaseName => "Conveyor";
		public override string DisplayName => "Conveyors";
		public override string CompoundFilePath => "Conveyors.xml";
		public override string CompoundFileMainNode => "Conveyors";
		protected override IBaseObject NewObject() => new Conveyor(baseProject);
		protected override IBaseObject NewObjectFromXml(string xml) => new Conveyor(baseProject, xml);
		protected override void InitConverters() => Converters.Add(0, new ConveyorsV0());
	}

	public class Camera : BaseObject
	{
		public Camera(IBaseProject project) : base(project) { }
		[Sym3ExportImport] public double Distance { get; set; }
		/// <summary>Resolved from CameraTargetId once every object is read.</summary>
		public Conveyor Target { get; private set; }
		[Sym3ExportImport] public Guid? TargetId { get; set; }
		public override void EndSerialization() => Target = TargetId.HasValue ? BaseProject.GetObjectById(TargetId.Value) as Conveyor : null;
		public override string ToXmlString()
		{
			var xml = new ToolXmlFormatterHelper(TypeName);
			xml.AddString(base.ToXmlString());
			return xml.ToString();
		}
	}

	public class CameraManager : BaseManagerCollection
	{
		public CameraManager(IBaseProject project) : base(project) { }
		public override Type ManagedObjectType => typeof(Camera);
		public override string ObjectBaseName => "Camera";
	}

	/// <summary>Reads conveyors of file version 0, one ".conv" file each.</summary>
	public class ConveyorsV0 : IProjectCompatibilityConverter
	{
		public int Load(IBaseManager manager, ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
		{
			var c = (IBaseManagerCollection)manager;
			foreach (string path in compoundFile.GetItemsByExtension(".conv"))
				c.New(Path.GetFileNameWithoutExtension(path));
			return compoundFile.GetItemsByExtension(".conv").Length;
		}
		public void EndSerialization() { }
	}

	public class Plant : BaseProject
	{
		public ConveyorManager Conveyors { get; }
		public CameraManager Cameras { get; }
		public Plant(DistanceUnit units = DistanceUnit.Metric) : base(units)
		{
			Conveyors = new ConveyorManager(this);
			Cameras = new CameraManager(this);
			AddManager(Conveyors);
			AddManager(Cameras);
		}
	}

	public class FrameworkTests : IDisposable
	{
		private readonly string dir = Path.Combine(Path.GetTempPath(), "fw-tests-" + Guid.NewGuid().ToString("N"));

		public FrameworkTests() { Directory.CreateDirectory(dir); }
		public void Dispose() { Directory.Delete(dir, true); Sym3DistanceUnit.UseImperialMeasurements = false; }

		[Fact]
		public void ExportedPropertiesRoundTripThroughXml()
		{
			var project = new Plant();
			var source = new Conveyor(project)
			{
				Name = "C1", Length = 12.345678901234, Lanes = 3, Running = true, Belt = Color.FromArgb(10, 20, 30, 40),
				Level = ProjectLevel.Preview, Next = Guid.NewGuid(), Label = "a < b & \"c\"", Scratch = "temp", NotExported = "x"
			};

			var copy = new Conveyor(project, source.ToXmlString());

			Assert.Equal(source.Id, copy.Id);
			Assert.Equal("C1", copy.Name);
			Assert.Equal(source.Length, copy.Length);
			Assert.Equal(3, copy.Lanes);
			Assert.True(copy.Running);
			Assert.Equal(source.Belt.ToArgb(), copy.Belt.ToArgb());
			Assert.Equal(ProjectLevel.Preview, copy.Level);
			Assert.Equal(source.Next, copy.Next);
			Assert.Equal(source.Label, copy.Label);
			Assert.Null(copy.Scratch);
			Assert.Null(copy.NotExported);
		}

		[Fact]
		public void ProjectWithTwoManagersSavedAndOpenedAgain()
		{
			var project = new Plant(DistanceUnit.Imperial);
			var c1 = (Conveyor)project.Conveyors.New("Infeed");
			c1.Length = 4.5;
			project.Conveyors.New("Outfeed");
			var cam = (Camera)project.Cameras.New("Cam");
			cam.Distance = 7;
			cam.TargetId = c1.Id;
			Assert.Equal(ProjectModificationState.Modified, project.ModificationState);

			string file = Path.Combine(dir, "plant.s3d");
			project.SaveAs(file);
			Assert.Equal(ProjectModificationState.Unmodified, project.ModificationState);

			var opened = new Plant();
			var errors = new List<string>();
			opened.Open(file, null, ref errors);

			Assert.Empty(errors);
			Assert.Equal("plant", opened.Name);
			Assert.Equal(DistanceUnit.Imperial, opened.DistanceUnit);
			Assert.Equal(new[] { "Infeed", "Outfeed" }, opened.Conveyors.Objects.Select(o => o.Name));
			Assert.Equal(4.5, ((Conveyor)opened.GetObjectById(c1.Id)).Length);
			var openedCam = (Camera)opened.Cameras.Get("Cam");
			Assert.Equal(7, openedCam.Distance);
			Assert.Same(opened.GetObjectById(c1.Id), openedCam.Target);
			Assert.Equal(ProjectModificationState.Unmodified, opened.ModificationState);
		}

		[Fact]
		public void OlderFileVersionIsReadThroughTheConverter()
		{
			string file = Path.Combine(dir, "old.s3d");
			ICompoundFile cf = new CompoundFile();
			cf.Create(file);
			cf.AddFile(@"\Conveyors\Old1.conv", "");
			cf.AddFile("Solution.xml", "<Solution><Version>0</Version></Solution>");
			cf.Close();

			var project = new Plant();
			var errors = new List<string>();
			project.Open(file, null, ref errors);

			Assert.Equal(0, project.ProjectFileVersion);
			Assert.Equal(new[] { "Old1" }, project.Conveyors.Objects.Select(o => o.Name));
		}

		[Fact]
		public void OpeningAFileThatIsNoProjectFails()
		{
			string file = Path.Combine(dir, "bad.s3d");
			File.WriteAllText(file, "not a zip");
			var errors = new List<string>();
			Assert.ThrowsAny<Exception>(() => new Plant().Open(file, null, ref errors));
		}

		[Fact]
		public void ManagerNewDuplicateAndDelete()
		{
			var project = new Plant();
			var manager = project.Conveyors;
			var added = new List<object>();
			var removed = new List<object>();
			manager.OnObjectsAdded += v => added.AddRange(v.Cast<object>());
			manager.OnObjectsRemoved += v => removed.AddRange(v.Cast<object>());

			var first = (Conveyor)manager.New();
			var second = manager.New("Conveyor1");
			Assert.Equal("Conveyor1", first.Name);
			Assert.Equal("Conveyor2", second.Name);

			first.Length = 9;
			var copy = (Conveyor)manager.Duplicate(first.Id);
			Assert.NotEqual(first.Id, copy.Id);
			Assert.Equal("Conveyor1_Copy", copy.Name);
			Assert.Equal(9, copy.Length);
			Assert.Equal("Conveyor1_Copy2", manager.Duplicate(first.Id).Name);
			Assert.Null(manager.Duplicate(Guid.NewGuid()));

			manager.OnObjectsRemoving += (v, e) => e.Cancel = v.Cast<IBaseObject>().Contains(second);
			manager.Remove(second);
			Assert.Contains(second, manager.Objects);

			Assert.True(project.RemoveObject(copy));
			Assert.DoesNotContain(copy, manager.Objects);
			Assert.Null(project.GetObjectById(copy.Id));
			Assert.Equal(4, added.Count);
			Assert.Equal(new object[] { copy }, removed);
		}

		[Fact]
		public void MetresAndImperialConversions()
		{
			new Plant(DistanceUnit.Metric);
			Assert.Equal(2.5, Sym3DistanceUnit.ConvertToCurrentUnit(2.5));
			Assert.Equal(2.5, Sym3DistanceUnit.ConvertCurrentUnitToMetres(2.5));

			var project = new Plant(DistanceUnit.Imperial);
			Assert.True(Sym3DistanceUnit.UseImperialMeasurements);
			Assert.Equal(10.0, Sym3DistanceUnit.ConvertToCurrentUnit(3.048), 9);
			Assert.Equal(0.3048, Sym3DistanceUnit.ConvertCurrentUnitToMetres(1), 9);

			project.DistanceUnit = DistanceUnit.Metric;
			Assert.Equal(3.048, Sym3DistanceUnit.ConvertToCurrentUnit(3.048));
		}

		[Fact]
		public void CsvImportAddsGoodLinesAndReportsBadOnes()
		{
			var manager = new Plant().Conveyors;
			string file = Path.Combine(dir, "in.csv");
			File.WriteAllLines(file, new[] { "Name,Length", "A,1.5,2,1,0,Edition,,x", "B,notanumber", "A,3" });
			var errors = new List<string>();

			var added = manager.ImportCSV(file, ref errors, null);

			Assert.Equal(new[] { "A" }, added.Select(o => o.Name));
			Assert.Equal(1.5, ((Conveyor)added[0]).Length);
			Assert.Equal(2, errors.Count);
		}
	}
}
