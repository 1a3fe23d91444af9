/*
 * Defines the cross-belt sorter type and adds free and occupied belt colours. Each colour is held
 * as a nullable guid id and resolved against the project's colour registry on every read. XML
 * output writes Id, Name and each id that is set. On load, the ids are read back directly.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Properties;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
	public class EquipmentTypeCrossBeltSorter : EquipmentTypeStandard, IEquipmentTypeCrossBeltSorter
	{
		public EquipmentTypeCrossBeltSorter(IBaseProject project, Type type, Assembly assembly)
			: base(project, type, assembly) { }

		#region --- IBaseObject ---

		public override string TypeName
		{
			get { return "CrossBeltSorter"; }
		}

		public override object Image16
		{
			get { return Resources.Equipment_CrossBeltSorter_16; }
		}

		public override object Image32
		{
			get { return Resources.Equipment_CrossBeltSorter_32; }
		}

		public override bool HasMetadata { get { return true; } }

		#endregion

		#region --- Belt colors ---

		/// <summary>
		/// These ids are the stored state. They are hidden from the property grid, which shows the
		/// resolved colours below.
		/// </summary>
		[Browsable(false)]
		public Guid? BeltFreeColorId { get; set; }

		[Browsable(false)]
		public Guid? BeltOccupiedColorId { get; set; }

		[Browsable(true)]
		[Category("Belt")]
		[DisplayName("Belt Free")]
		[Sym3Editor("ResourceColorEditor", null, "(None)")]
		public IResourceColor BeltFreeColor
		{
			// Returns null when no id is set, when there is no project or colour registry, or when
			// the id does not resolve to an IResourceColor.
			get
			{
				if (!BeltFreeColorId.HasValue)
					return null;
				if (Sym3Project == null)
					return null;
				if (Sym3Project.Colors == null)
					return null;
				return Sym3Project.Colors.GetById(BeltFreeColorId.Value) as IResourceColor;
			}
			// Only the colour's Id is kept. If that colour later leaves the registry, the getter
			// returns null while the id is still saved.
			set
			{
				if (value == null)
					BeltFreeColorId = null;
				else
					BeltFreeColorId = value.Id;
				NotifyPropertyChanged("BeltFreeColor");
			}
		}

		[Browsable(true)]
		[Category("Belt")]
		[DisplayName("Belt Occupied")]
		[Sym3Editor("ResourceColorEditor", null, "(None)")]
		public IResourceColor BeltOccupiedColor
		{
			get
			{
				if (!BeltOccupiedColorId.HasValue)
					return null;
				if (Sym3Project == null)
					return null;
				if (Sym3Project.Colors == null)
					return null;
				return Sym3Project.Colors.GetById(BeltOccupiedColorId.Value) as IResourceColor;
			}
			set
			{
				if (value == null)
					BeltOccupiedColorId = null;
				else
					BeltOccupiedColorId = value.Id;
				NotifyPropertyChanged("BeltOccupiedColor");
			}
		}

		#endregion

		#region --- XML ---

		/// <summary>
		/// Ids are written only when set, so an unset colour leaves no element and reloads as
		/// unchanged.
		/// </summary>
		public override string ToXmlString()
		{
			ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper("EquipmentTypeCrossBeltSorter");

			helper.AddElement("Id", Id);
			helper.AddElement("Name", m_name);

			if (BeltFreeColorId.HasValue)
				helper.AddElement("BeltFreeColor", BeltFreeColorId);
			if (BeltOccupiedColorId.HasValue)
				helper.AddElement("BeltOccupiedColor", BeltOccupiedColorId);

			return helper.ToString();
		}

		public override void FromXmlString(string xmlText)
		{
			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
			FromXmlString(helper);
		}

		public override void FromXmlString(System.Xml.Linq.XElement rootElement)
		{
			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
			FromXmlString(helper);
		}

		/// <summary>
		/// The base loads first. An absent element keeps the current id. A present element
		/// overwrites the id with whatever GetGuid returns.
		/// </summary>
		public override void FromXmlString(IToolXmlToObjectHelper helper)
		{
			base.FromXmlString(helper);

			if (helper.Exists("BeltFreeColor"))
				BeltFreeColorId = helper.GetGuid("BeltFreeColor");
			if (helper.Exists("BeltOccupiedColor"))
				BeltOccupiedColorId = helper.GetGuid("BeltOccupiedColor");
		}

		#endregion
	}
}
