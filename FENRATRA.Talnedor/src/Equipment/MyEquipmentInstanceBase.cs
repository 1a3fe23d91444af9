/*
 * Equipment instance that always reports itself as user-defined and as this equipment kind, takes
 * its child and master flags and both type names from its TypeEquipment, and renames its
 * simulation script whenever its Name changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;

using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Equipment
{
	public class MyEquipmentInstanceBase : EquipmentBase, IMyEquipmentInstanceBase, IDisposable
	{
		[Browsable(true), Category("General"), DisplayName("Name"), 
		Sym3MultipleSelectionBehavior(MultipleSelectionBehavior.SingleLocation),
		Sym3ExportImport]
		public override string Name {  
			get { return base.Name; }
			set {
				// Returning on an equal name means reassigning the same value never triggers a
				// script rename.
				if (base.Name == value) return;
				// The old name must be captured before the base setter overwrites it, so the
				// rename receives both names.
				var oldName = base.Name;
				base.Name = value;
				// We have a name change
				RenameSimulationScript(oldName, this.Name);
				
			}
		}

		public override bool IsUserDefined => true;
		/// <summary>
		/// False whenever TypeEquipment is not an ITypeMyEquipment, including when it is null.
		/// </summary>
		public override bool IsMyEquipmentChild => this.TypeEquipment is ITypeMyEquipment equipType && equipType.IsChild;
		public override bool IsMyEquipmentMaster => this.TypeEquipment is ITypeMyEquipment equipType && equipType.IsMaster;
		public override bool IsMyEquipment => true;

		public MyEquipmentInstanceBase(IBaseProject project) : base(project) { }
		public MyEquipmentInstanceBase(IBaseProject project, string xml) : base(project, xml) { }
		public MyEquipmentInstanceBase(IBaseProject project, string name, long identifier) : base(project, name, identifier) { }

		public override void Initialize()
		{
			base.Initialize();
		}
		
		protected override void ReleaseManagedResources()
		{
			// The flag is set before the base release runs.
			IsDisposed = true;
			base.ReleaseManagedResources();
		}


		public bool IsDisposed { get; private set; }

		public ITypeEquipment MyEquipmentType => this.TypeEquipment;

		public override string TypeName => this.MyEquipmentType.DisplayTypeName;
		public override string DisplayTypeName => this.MyEquipmentType.DisplayTypeName;

	}
}
