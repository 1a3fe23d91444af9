/*
 * Groups other pieces of equipment into one composite that keeps its children as numeric
 * identifiers. When MComponent3D exists, the identifiers are read from and written to its
 * "compositeChildren" property collection. Otherwise they live in a local id list that is filled
 * from XML and written back to XML. Reading CompositeChildren rebuilds the equipment list by
 * resolving each id through the project's equipment registry. Edits to that list are written back
 * through the setter, and emptying it removes the composite from the project. Logical processor
 * and subsystem assignments are pushed down to each resolved child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using FENRATRA.Talnedor.Attributes;

namespace FENRATRA.Talnedor.Equipment
{
	[Sym3Equipment("Composite", MODULE_NAME, TYPE_NAME, "Icon_Equipment_Composite")]
	public class Composite : EquipmentBase, IComposite
	{
		public const string MODULE_NAME = "Composite";
		public const string TYPE_NAME = "Composite";
		public const string DISPLAY_NAME = "Composite";

		/// <summary>
		/// Resolved child equipment, rebuilt on every read of CompositeChildren. The change handler
		/// is attached only after a rebuild, so until the first read, edits here are not written
		/// back.
		/// </summary>
		private ObservableCollection<IBaseEquipment> m_CompositeChildren = new ObservableCollection<IBaseEquipment>();
		/// <summary>
		/// Child identifiers. This list is the only source when there is no MComponent3D.
		/// CompositeChildrenFromXML appends to it, and ToXmlString writes it out.
		/// </summary>
		private ObservableCollection<long> m_CompositeChildrenIds = new ObservableCollection<long>();

		/// <summary>
		/// Each constructor subscribes to equipment removal only if the project's equipment
		/// registry already exists. A composite built before the registry exists never drops
		/// deleted children.
		/// </summary>
		public Composite(IBaseProject project)
			: base(project)
		{
			if (Sym3Project.Equipment != null)
				Sym3Project.Equipment.OnObjectsRemoved += Equipment_OnObjectsRemoved;
		}

		public Composite(IBaseProject project, string xml)
			: base(project, xml)
		{
			if (Sym3Project.Equipment != null)
				Sym3Project.Equipment.OnObjectsRemoved += Equipment_OnObjectsRemoved;
		}

		public Composite(IBaseProject project, string name, long identifier)
			: base(project, name, identifier, 0)
		{
			if (Sym3Project.Equipment != null)
				Sym3Project.Equipment.OnObjectsRemoved += Equipment_OnObjectsRemoved;
		}

		#region --- Properties ---

		public override string ModuleName
		{
			get { return MODULE_NAME; }
		}

		/// <summary>
		/// Falls back to TYPE_NAME when there is no TypeEquipment, and otherwise reports that
		/// type's ComponentTypeName.
		/// </summary>
		public override string TypeName
		{
			get
			{
				if (TypeEquipment == null)
					return TYPE_NAME;
				return TypeEquipment.ComponentTypeName;
			}
		}

		public override string SubTypeName
		{
			get { return "Composite"; }
		}

		public override string DisplayTypeName
		{
			get { return TypeEquipment == null ? DISPLAY_NAME : TypeEquipment.Name; }
		}

		public override object Image16
		{
			get { return Properties.Resources.Equipment_Composite_16; }
		}

		public override object Image32
		{
			get { return Properties.Resources.Equipment_Composite_32; }
		}

		#region Hidden properties

		/// <summary>
		/// These overrides only pass through to the base. They exist to hide placement,
		/// orientation, offset and display settings from the property grid.
		/// </summary>
		[Browsable(false)]
		public override double X
		{
			get { return base.X; }
			set { base.X = value; }
		}

		[Browsable(false)]
		public override double Y
		{
			get { return base.Y; }
			set { base.Y = value; }
		}

		[Browsable(false)]
		public override double Z
		{
			get { return base.Z; }
			set { base.Z = value; }
		}

		[Browsable(false)]
		public override double Direction
		{
			get { return base.Direction; }
			set { base.Direction = value; }
		}

		[Browsable(false)]
		public override double Tilt
		{
			get { return base.Tilt; }
			set { base.Tilt = value; }
		}

		[Browsable(false)]
		public override double Roll
		{
			get { return base.Roll; }
			set { base.Roll = value; }
		}

		[Browsable(false)]
		public override double XOffset
		{
			get { return base.XOffset; }
			set { base.XOffset = value; }
		}

		[Browsable(false)]
		public override double YOffset
		{
			get { return base.YOffset; }
			set { base.YOffset = value; }
		}

		[Browsable(false)]
		public override double ZOffset
		{
			get { return base.ZOffset; }
			set { base.ZOffset = value; }
		}

		[Browsable(false)]
		public override double DirectionOffset
		{
			get { return base.DirectionOffset; }
			set { base.DirectionOffset = value; }
		}

		[Browsable(false)]
		public override double TiltOffset
		{
			get { return base.TiltOffset; }
			set { base.TiltOffset = value; }
		}

		[Browsable(false)]
		public override double RollOffset
		{
			get { return base.RollOffset; }
			set { base.RollOffset = value; }
		}

		[Browsable(false)]
		public override bool DisplayBackFace
		{
			get { return base.DisplayBackFace; }
			set { base.DisplayBackFace = value; }
		}

		[Browsable(false)]
		public override bool Selectable
		{
			get { return base.Selectable; }
			set { base.Selectable = value; }
		}

		[Browsable(false)]
		public override string OperationMode
		{
			get { return base.OperationMode; }
			set { base.OperationMode = value; }
		}

		#endregion

		[Browsable(true)]
		[Category("Geometry")]
		[DisplayName("Composite Children")]
		[Unmanaged("compositeChildren")]
		public ObservableCollection<IBaseEquipment> CompositeChildren
		{
			// Every read rebuilds the list in place. The same collection object is always
			// returned, so a held reference sees the refreshed contents.
			get
			{
				UpdateChildEquipmentList();
				return m_CompositeChildren;
			}
			// The assignment is dropped when there is no MComponent3D or when the value is null,
			// so in XML-only mode the local id list is left as it was.
			set
			{
				if (MComponent3D == null)
					return;
				if (value == null)
					return;
				List<long> list = new List<long>();
				foreach (IBaseEquipment equipment in value)
				{
					list.Add(equipment.Identifier);
				}
				// Only the identifiers are stored, so the component holds ids and never references
				// to the equipment.
				MComponent3D.SetPropertyCollection("compositeChildren", list.Cast<object>(), true);
				NotifyPropertyChanged("CompositeChildren");
			}
		}

		/// <summary>
		/// The handler is detached before Clear and Add, because otherwise Clear would fire
		/// CompositeChildren_CollectionChanged. That would write an empty list back and remove the
		/// composite from the project.
		/// </summary>
		private void UpdateChildEquipmentList()
		{
			m_CompositeChildren.CollectionChanged -= CompositeChildren_CollectionChanged;
			m_CompositeChildren.Clear();
			if (MComponent3D != null) //With Component3D we get the value directly from it
			{
				m_CompositeChildrenIds.Clear();
				// Entries that do not parse as long are skipped. For example, "12", "x", "7"
				// yields ids 12 and 7.
				foreach (string idStr in MComponent3D.GetPropertyCollection("compositeChildren", true))
				{
					long id;
					if (long.TryParse(idStr, out id))
						m_CompositeChildrenIds.Add(id);
				}
			}
			// Ids the registry cannot resolve are left out of the equipment list but stay in the
			// id list.
			foreach (long childId in m_CompositeChildrenIds)
			{
				IBaseEquipment childEquipment = Sym3Project.Equipment.GetByIdentifier(childId);
				if (childEquipment != null)
					m_CompositeChildren.Add(childEquipment);
			}
			m_CompositeChildren.CollectionChanged += CompositeChildren_CollectionChanged;
		}

		#endregion

		#region --- Actions ---

		/// <summary>
		/// If the change handler is attached, the Clear already writes an empty child list back and
		/// removes the composite. The explicit Remove follows either way.
		/// </summary>
		[ComponentAction("Break Up Composite")]
		public void ActionBreakComposite()
		{
			ActionExecutionBefore("ActionBreakComposite", "Break Up Composite");
			m_CompositeChildren.Clear();
			Sym3Project.Equipment.Remove(this);
		}

		#endregion

		#region --- XML ---

		public override string ToXmlString()
		{
			// Type and name are escaped because they are placed inside attribute values.
			string xml = string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", System.Security.SecurityElement.Escape(TypeName), System.Security.SecurityElement.Escape(Name), Sym3Project.CurrentProjectVersion);

			xml += base.ToXmlString();

			// Children are written only when there is no MComponent3D. For ids 12 and 7 this
			// appends <CompositeChildren>, then <Item>12</Item> and <Item>7</Item>, then
			// </CompositeChildren>.
			if ((MComponent3D == null) && (m_CompositeChildrenIds != null))
			{
				xml += "<CompositeChildren>\n";
				foreach (long childId in m_CompositeChildrenIds)
					xml += "<Item>" + childId + "</Item>\n";
				xml += "</CompositeChildren>\n";
			}

			xml += "</Component3D>\n";

			return xml;
		}

		public override void FromXmlString(string xmlText)
		{
			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
			FromXmlString(helper);
		}

		public override void FromXmlString(XElement rootElement)
		{
			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
			FromXmlString(helper);
		}

		/// <summary>
		/// The base loads first. The child list is read from XML only without MComponent3D, and in
		/// that case CompareFromXmlString also runs the base comparison.
		/// </summary>
		public override void FromXmlString(IToolXmlToObjectHelper helper)
		{
			base.FromXmlString(helper);
			if (MComponent3D == null)
				CompareFromXmlString(helper);
		}

		public override void CompareFromXmlString(string xmlText)
		{
			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
			CompareFromXmlString(helper);
		}

		/// <summary>
		/// Ids are appended without clearing the existing list, so loading the same XML twice
		/// repeats each id.
		/// </summary>
		public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
		{
			XElement compositeChildren = helper.GetXElement("CompositeChildren");
			if (compositeChildren != null)
				foreach (XElement xElement in compositeChildren.Elements().Select(c => c)) CompositeChildrenFromXML(xElement);
			base.CompareFromXmlString(helper);
		}

		/// <summary>
		/// The element name is not checked. Any value that does not parse as long is ignored.
		/// </summary>
		public void CompositeChildrenFromXML(XElement root)
		{
			string val = root.Value;
			long id;
			if ((val != null) && long.TryParse(val, out id))
				m_CompositeChildrenIds.Add(id);
		}

		#endregion

		#region --- ISubSystemHost ---

		/// <summary>
		/// The cached list is used when it has entries. When it is empty, CompositeChildren is
		/// read, which rebuilds the list from its source. Values are assigned only when they
		/// differ, which avoids redundant setter calls.
		/// </summary>
		protected override void SetCompositeLogicalProcessor(ILogicalProcessor processor)
		{
			if (LogicalProcessor != processor)
				LogicalProcessor = processor;
			ObservableCollection<IBaseEquipment> children = m_CompositeChildren;
			if (children.Count == 0)
				children = CompositeChildren;
			foreach (IBaseEquipment child in children)
			{
				if (child.LogicalProcessor != processor)
					child.LogicalProcessor = processor;
			}
		}

		/// <summary>
		/// Uses the same pattern as SetCompositeLogicalProcessor, but for the subsystem.
		/// </summary>
		protected override void SetCompositeSubSystem(ISubSystem subSystem)
		{
			if (SubSystem != subSystem)
				SubSystem = subSystem;
			ObservableCollection<IBaseEquipment> children = m_CompositeChildren;
			if (children.Count == 0)
				children = CompositeChildren;
			foreach (IBaseEquipment child in children)
			{
				if (child.SubSystem != subSystem)
					child.SubSystem = subSystem;
			}
		}

		#endregion

		#region --- Events ---

		private void CompositeChildren_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// The setter does not touch m_CompositeChildren, so this write-back does not re-enter
			// the handler.
			CompositeChildren = m_CompositeChildren; // In order to update MComponent3D
			if (m_CompositeChildren.Count == 0) // In case we removed all children of a composite
				Sym3Project.Equipment.Remove(this);
		}

		/// <summary>
		/// Each Remove fires CollectionChanged, which writes the shortened list back. Removing the
		/// last child this way deletes the composite itself. Null entries are skipped.
		/// </summary>
		private void Equipment_OnObjectsRemoved(ICollection value)
		{
			foreach (IBaseEquipment equip in value)
			{
				if (equip == null)
					continue;
				if (m_CompositeChildren.Contains(equip))
					m_CompositeChildren.Remove(equip);
			}
		}

		#endregion
	}
}
