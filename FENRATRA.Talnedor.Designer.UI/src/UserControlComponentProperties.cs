using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.Designer.UI
{
	/// <summary>
	/// A property editor made from a list of the component's properties (read through its
	/// interface): a check box for a flag, a time picker for a time of day, a text box for a
	/// number or a text. Apply writes the edited values back.
	/// </summary>
	public class UserControlComponentProperties : ComponentPropertyControl
	{
		private readonly System.Type m_interface;
		private readonly string[] m_properties;
		private readonly Dictionary<string, Control> m_controls = new Dictionary<string, Control>();

		protected UserControlComponentProperties(System.Type componentInterface, params string[] properties)
		{
			m_interface = componentInterface;
			m_properties = properties;
			Dock = DockStyle.Fill;
			AutoScroll = true;
		}

		protected override void Init()
		{
			var table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
			foreach (string name in m_properties)
			{
				PropertyInfo property = m_interface.GetProperty(name);
				if (property == null)
					continue;
				Control control;
				if (property.PropertyType == typeof(bool))
				{
					var box = new CheckBox { AutoSize = true };
					box.CheckedChanged += OnEdit;
					control = box;
				}
				else if (property.PropertyType == typeof(DateTime))
				{
					var picker = new DateTimePicker { Format = DateTimePickerFormat.Time, ShowUpDown = true, Width = 120 };
					picker.ValueChanged += OnEdit;
					control = picker;
				}
				else
				{
					var text = new TextBox { Width = 160 };
					if (property.PropertyType == typeof(int) || property.PropertyType == typeof(double))
						text.KeyPress += property.PropertyType == typeof(int) ? (KeyPressEventHandler)OnKeyPressNumericTextBox : OnKeyPressNumericTextBox_Double;
					text.TextChanged += OnEdit;
					text.ReadOnly = !property.CanWrite;
					control = text;
				}
				control.Name = name;
				control.Tag = name;
				control.Enabled = property.CanWrite || control is TextBox;
				m_controls[name] = control;
				table.Controls.Add(new System.Windows.Forms.Label { Text = name, AutoSize = true, Anchor = AnchorStyles.Left });
				table.Controls.Add(control);
			}
			Controls.Add(table);
		}

		/// <summary>The control showing the property.</summary>
		public Control ControlOf(string property)
		{
			Control control;
			return m_controls.TryGetValue(property, out control) ? control : null;
		}

		public override void Populate(IBaseEquipment component)
		{
			if (component == null || !m_interface.IsInstanceOfType(component))
				return;
			foreach (KeyValuePair<string, Control> pair in m_controls)
			{
				object value = m_interface.GetProperty(pair.Key).GetValue(component, null);
				if (pair.Value is CheckBox)
					((CheckBox)pair.Value).Checked = value is bool && (bool)value;
				else if (pair.Value is DateTimePicker)
					((DateTimePicker)pair.Value).Value = value is DateTime && (DateTime)value > DateTimePicker.MinimumDateTime ? (DateTime)value : DateTime.Today;
				else
					pair.Value.Text = Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}

		protected override void ClearControls()
		{
			foreach (Control control in m_controls.Values)
			{
				if (control is CheckBox)
					((CheckBox)control).Checked = false;
				else if (!(control is DateTimePicker))
					control.Text = "";
			}
		}

		protected override bool CheckValid(Control control)
		{
			PropertyInfo property = m_interface.GetProperty(GetStateName(control));
			if (property == null || !(control is TextBox))
				return true;
			object value;
			return TryParse(property.PropertyType, control.Text, out value);
		}

		/// <summary>Writes the edited values to the component shown.</summary>
		public override void OnApply()
		{
			if (m_CurrentItem == null)
				return;
			m_IsApplying = true;
			try
			{
				foreach (Control control in m_EditedControls)
				{
					PropertyInfo property = m_interface.GetProperty(GetStateName(control));
					if (property == null || !property.CanWrite)
						continue;
					object value;
					if (control is CheckBox)
						value = ((CheckBox)control).Checked;
					else if (control is DateTimePicker)
						value = ((DateTimePicker)control).Value;
					else if (!TryParse(property.PropertyType, control.Text, out value))
						continue;
					property.SetValue(m_CurrentItem, value, null);
				}
				ClearEditedControls();
			}
			finally
			{
				m_IsApplying = false;
			}
		}

		private static bool TryParse(System.Type type, string text, out object value)
		{
			value = null;
			if (type == typeof(int))
			{
				int i;
				bool ok = int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i);
				value = i;
				return ok;
			}
			if (type == typeof(double))
			{
				double d;
				bool ok = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
				value = d;
				return ok;
			}
			if (type == typeof(string))
			{
				value = text;
				return true;
			}
			return false;
		}
	}

	/// <summary>The properties of a handler group.</summary>
	public class UserControlHandlerGroup : UserControlComponentProperties
	{
		public UserControlHandlerGroup()
			: base(typeof(IHandlerGroup), "Enabled", "NoOfHandlers", "StartTime", "EndTime", "MinHandlingTime", "MeanHandlingTime", "MaxHandlingTime", "LateralOffset")
		{
		}
	}

	/// <summary>The properties of an operator group.</summary>
	public class UserControlOperatorGroup : UserControlComponentProperties
	{
		public UserControlOperatorGroup()
			: base(typeof(IOperatorGroup), "NoOfOperators", "StartTime", "EndTime", "Level2Active", "MinScreeningTimeL2", "MeanScreeningTimeL2", "MaxScreeningTimeL2", "RejectRateL2", "Level3Active", "MinScreeningTimeL3", "MeanScreeningTimeL3", "MaxScreeningTimeL3", "RejectRateL3", "Level3Timeout", "IdentifyProduct", "LateralOffset")
		{
		}
	}

	/// <summary>The properties of a product schedule; it follows the project the panel shows.</summary>
	public class UserControlProductSchedule : UserControlComponentProperties, IProjectable
	{
		private IBaseProject m_project;

		public UserControlProductSchedule()
			: base(typeof(IProductSchedule), "Enabled", "TotalProducts", "StartTime", "EndTime", "ProductShape", "MinGapDistance", "MinProductLength", "MaxProductLength", "MaxProductWidth", "MaxProductHeight")
		{
		}

		public bool AttachProject(IBaseProject project)
		{
			m_project = project;
			return project != null;
		}

		public bool DetachProject()
		{
			m_project = null;
			Clear();
			return true;
		}
	}
}
