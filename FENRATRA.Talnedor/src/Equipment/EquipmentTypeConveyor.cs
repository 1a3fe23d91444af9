/*
 * Defines the conveyor equipment type and adds three line colours, one for stopped, one for
 * running forward and one for running backward. Each colour is kept in a base-class resource
 * colour slot addressed by a fixed index. XML output writes Id, Name and the id of each colour
 * that is set. On load, each id is looked up in the project's colour registry.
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
	public class EquipmentTypeConveyor : EquipmentTypeStandard, IEquipmentTypeConveyor
	{
		public EquipmentTypeConveyor(IBaseProject project, Type type, Assembly assembly)
			: base(project, type, assembly) { }

		#region --- Line description ---

		/// <summary>
		/// The getter and setter use the same index, so a value set here is read back from the same
		/// slot. Each of the three colours has its own index.
		/// </summary>
		[Browsable(true)]
		[Category("Surface Line")]
		[DisplayName("Conveyor Stopped")]
		[Sym3Editor("ResourceColorEditor")]
		public IResourceColor LineStoppedColor
		{
			get { return TryGetResourceColorByIndex(65520); }
			set
			{
				TrySetDefaultResourceColorByIndex(65520, value);
				NotifyPropertyChanged("LineStoppedColor");
			}
		}

		[Browsable(true)]
		[Category("Surface Line")]
		[DisplayName("Conveyor Running Forward")]
		[Sym3Editor("ResourceColorEditor")]
		public IResourceColor LineRunningForwardColor
		{
			get { return TryGetResourceColorByIndex(65519); }
			set
			{
				TrySetDefaultResourceColorByIndex(65519, value);
				NotifyPropertyChanged("LineRunningForwardColor");
			}
		}

		[Browsable(true)]
		[Category("Surface Line")]
		[DisplayName("Conveyor Running Backward")]
		[Sym3Editor("ResourceColorEditor")]
		public IResourceColor LineRunningBackwardColor
		{
			get { return TryGetResourceColorByIndex(65518); }
			set
			{
				TrySetDefaultResourceColorByIndex(65518, value);
				NotifyPropertyChanged("LineRunningBackwardColor");
			}
		}
		#endregion

		#region --- IBaseObject ---

		/// <summary>
		/// Only colours that resolve to non-null are written. The element names match the ones
		/// FromXmlString checks for.
		/// </summary>
		public override string ToXmlString()
		{
			ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper("EquipmentTypeConveyor");

			helper.AddElement("Id", Id);
			helper.AddElement("Name", m_name);

			if (LineStoppedColor != null)
				helper.AddElement("LineStoppedColor", LineStoppedColor.Id);

			if (LineRunningForwardColor != null)
				helper.AddElement("LineRunningForwardColor", LineRunningForwardColor.Id);

			if (LineRunningBackwardColor != null)
				helper.AddElement("LineRunningBackwardColor", LineRunningBackwardColor.Id);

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
		/// The base loads first. A colour is changed only when its element exists, so a missing
		/// element keeps the current colour. A present element with no guid, or an id the registry
		/// cannot resolve to an IResourceColor, sets the colour to null.
		/// </summary>
		public override void FromXmlString(IToolXmlToObjectHelper helper)
		{
			base.FromXmlString(helper);

			if (helper.Exists("LineStoppedColor"))
			{
				Guid? lineStoppedColorId = helper.GetGuid("LineStoppedColor");
				LineStoppedColor = lineStoppedColorId.HasValue ? Sym3Project.Colors.GetById(lineStoppedColorId.Value) as IResourceColor : null;
			}

			if (helper.Exists("LineRunningForwardColor"))
			{
				Guid ? lineRunningForward = helper.GetGuid("LineRunningForwardColor");
				LineRunningForwardColor = lineRunningForward.HasValue ? Sym3Project.Colors.GetById(lineRunningForward.Value) as IResourceColor : null;
			}

			if (helper.Exists("LineRunningBackwardColor"))
			{
				Guid? lineRunningBackward = helper.GetGuid("LineRunningBackwardColor");
				LineRunningBackwardColor = lineRunningBackward.HasValue ? Sym3Project.Colors.GetById(lineRunningBackward.Value) as IResourceColor : null;
			}
		}
		#endregion

		#region --- IBaseObject ---

		public override string TypeName
		{
			get { return "Conveyor"; }
		}

		public override object Image16
		{
			get { return Resources.Equipment_StraightConveyor_16; }
		}

		public override object Image32
		{
			get { return Resources.Equipment_StraightConveyor_32; }
		}

		public override bool HasMetadata { get { return true; } }

		#endregion
	}
}
