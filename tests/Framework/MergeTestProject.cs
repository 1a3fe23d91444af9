using System;
using FENRATRA.Attributes;

namespace FENRATRA.Tests.Framework
{
	// A small project of the framework's base classes with one manager, on which tests/WPF/ProjectMergeTests compares and merges.
	public class Conveyor : BaseObject
	{
		public Conveyor(IBaseProject project) : base(project) { }
		public Conveyor(IBaseProject project, string xml) : base(project, xml) { }

		[Sym3ExportImport] public double Length { get; set; }
		[Sym3ExportImport] public string Label { get; set; }
	}

	public class ConveyorManager : BaseManagerCollection
	{
		public ConveyorManager(IBaseProject project) : base(project) { }
		public override Type ManagedObjectType => typeof(Conveyor);
		public override string ObjectBaseName => "Conveyor";
		public override string DisplayName => "Conveyors";
		protected override IBaseObject NewObject() => new Conveyor(baseProject);
		protected override IBaseObject NewObjectFromXml(string xml) => new Conveyor(baseProject, xml);
	}

	public class Plant : BaseProject
	{
		public ConveyorManager Conveyors { get; }
		public Plant()
		{
			Conveyors = new ConveyorManager(this);
			AddManager(Conveyors);
		}
	}
}
