/*
 * Models one entry of a resource menu: a separator flag, display text, an optional action,
 * click-logging settings and a permission set, each raising PropertyChanged when it changes. Items
 * are loaded from XML through the constructors or FromXmlString. Projects with file version 1 or
 * lower go through a legacy reader. ToXmlString writes the newer layout. Compare lists differences
 * against another item by reflecting over its Browsable(true) properties.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.ResourceManager
{
	public class ResourceMenuItem : IResourceMenuItem, FENRATRA.IStorable, INotifyPropertyChanged
	{
		private IPermissionSet m_permissionSet;
		/// <summary>
		/// Supplies ProjectFileVersion and ActionService to the loaders, so it must be set before
		/// any FromXmlString call.
		/// </summary>
		ISym3Project project;
		public ResourceMenuItem(IResourceMenu menu, ISym3Project project)
		{
			this.project = project;
			Menu = menu;
			PermissionSet = new PermissionSet();
		}

		public ResourceMenuItem(IResourceMenu menu, ISym3Project project, string xml)
		{
			this.project = project;
			Menu = menu;
			// The permission set has to exist before loading, because FromXmlString casts it to
			// PermissionSet and fills it in place.
			PermissionSet = new PermissionSet();
			FromXmlString(xml);
		}

		public ResourceMenuItem(IResourceMenu menu, ISym3Project project, XElement root)
		{
			this.project = project;
			Menu = menu;
			PermissionSet = new PermissionSet(); 
			FromXmlString(root);
		}

		private bool _isSeparator;
		public bool IsSeparator
		{
			get { return _isSeparator; }
			set
			{
				// Returning early on an equal value keeps PropertyChanged from firing when nothing
				// changed; the other setters do the same.
				if (_isSeparator == value)
					return;
				_isSeparator = value;
				NotifyPropertyChanged("IsSeparator");
			}
		}
		private string _text = "";
		[Browsable(true)]
		public string Text
		{
			get { return _text; }
			set
			{
				if (_text == value)
					return;
				_text = value;
				NotifyPropertyChanged("Text");
			}
		}
		private IBaseAction _action;
		[Browsable(true)]
		public IBaseAction Action
		{
			get { return _action; }
			set
			{
				if (value == _action)
					return;
				// Both branches store the incoming value, so assigning null clears the action and
				// still raises the notification.
				if (value == null)
				{
					_action = null;
				}
				else
				{
					_action = value;
				}
				NotifyPropertyChanged("Action");
			}
		}
		public IResourceMenu Menu { get; private set; }

		private bool _OnMenuItemClickedEventLogEnabled;
		[Browsable(true)]
		public bool OnMenuItemClickedEventLogEnabled
		{
			get { return _OnMenuItemClickedEventLogEnabled; }
			set
			{
				if (_OnMenuItemClickedEventLogEnabled == value)
					return;
				_OnMenuItemClickedEventLogEnabled = value;
				NotifyPropertyChanged("OnMenuItemClickedEventLogEnabled");
			}
		}
		/// <summary>
		/// FromXmlString keeps this default when the stored XML has no
		/// OnMenuItemClickedEventLogText element.
		/// </summary>
		private string _OnMenuItemClickedEventLogText = "%This.Text% clicked on menu %This.Menu.Name%";
		[Browsable(true)]
		public string OnMenuItemClickedEventLogText
		{
			get { return _OnMenuItemClickedEventLogText; }
			set
			{
				if (_OnMenuItemClickedEventLogText == value)
					return;
				_OnMenuItemClickedEventLogText = value;
				NotifyPropertyChanged("OnMenuItemClickedEventLogText");
			}
		}

		public void FromXmlString(string xmlText)
		{
			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
			FromXmlString(helper);
		}

		public void FromXmlString(XElement rootElement)
		{
			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
			FromXmlString(helper);
		}

		/// <summary>
		/// Loaded values go straight into the backing fields, so no PropertyChanged is raised while
		/// loading. Elements that are absent leave the current values untouched. An Action element
		/// with no child node leaves the existing action as it is.
		/// </summary>
		public void FromXmlString(IToolXmlToObjectHelper helper)
		{
			if (project.ProjectFileVersion <= 1)
			{
				FromXmlStringV0(helper.RootElement.ToString());
				return;
			}

			if (helper.Exists("IsSeparator"))
				_isSeparator = helper.GetBoolean("IsSeparator");
			if (helper.Exists("Text"))
				_text = helper.GetString("Text");
			if (helper.Exists("OnMenuItemClickedEventLogEnabled"))
				_OnMenuItemClickedEventLogEnabled = helper.GetBoolean("OnMenuItemClickedEventLogEnabled");
			if (helper.Exists("OnMenuItemClickedEventLogText"))
				_OnMenuItemClickedEventLogText = helper.GetString("OnMenuItemClickedEventLogText");

			// Read the action
			XElement actionRoot = helper.GetXElement("Action");
			if ((actionRoot != null) && (actionRoot.FirstNode != null))
				_action = project.ActionService.NewActionInstanceFromXML(actionRoot.FirstNode.ToString());

			// Read the permissions
			((PermissionSet)this.PermissionSet).FromXmlString(helper, project);
		}

		/// <summary>
		/// Only the root's Name element becomes the text. A ResourceMenuItemOpenPopup root also
		/// gets an open-window action, built from WindowId, X and Y. For example, 5, 10 and 20 give
		/// "&lt;ActionOpenWindow&gt;&lt;Window&gt;5&lt;/Window&gt;&lt;DefaultX&gt;10&lt;/DefaultX&gt;&lt;DefaultY&gt;20&lt;/DefaultY&gt;&lt;/ActionOpenWindow&gt;".
		/// Any other root name leaves the action unset.
		/// </summary>
		private void FromXmlStringV0(string xmlText)
		{
			var root = XElement.Parse(xmlText);
			if (root == null)
				return;
			_text = root.Element("Name").Value;

			if (root.Name == "ResourceMenuItemOpenPopup")
			{
				string windowId = root.Element("WindowId").Value;
				string actionXml = "<ActionOpenWindow>";
				actionXml += "<Window>" + windowId + "</Window>";
				actionXml += "<DefaultX>" + root.Element("X").Value + "</DefaultX>";
				actionXml += "<DefaultY>" + root.Element("Y").Value + "</DefaultY>";
				actionXml += "</ActionOpenWindow>";
				_action = project.ActionService.NewActionInstanceFromXML(actionXml);
			}
		}

		public virtual void Store(System.IO.StreamWriter writer)
		{
			writer.Write(ToXmlString());
		}

		/// <summary>
		/// Text is left out when it is empty, and reloading then keeps the default "". The Action
		/// wrapper is always written, but it is empty when there is no action. That matches the
		/// FirstNode check in FromXmlString. Permissions are appended after the action.
		/// </summary>
		public string ToXmlString()
		{
			ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper("MenuItem");
			helper.AddElement("IsSeparator", IsSeparator);
			if (!string.IsNullOrEmpty(Text))
				helper.AddElement("Text", Text);
			helper.AddElement("OnMenuItemClickedEventLogEnabled", OnMenuItemClickedEventLogEnabled);
			helper.AddElement("OnMenuItemClickedEventLogText", OnMenuItemClickedEventLogText);

			helper.AddString("<Action>");
			if (Action != null)
				helper.AddString(Action.ToXmlString());
			helper.AddString("</Action>");

			// Store the permissions
			((PermissionSet)this.PermissionSet).ToXmlString(helper);

			return helper.ToString();
		}

		public event PropertyChangedEventHandler PropertyChanged;
		protected void NotifyPropertyChanged(String info)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(info));
		}

		#region IPermissionSet

		public IPermissionSet PermissionSet
		{
			get { return m_permissionSet; }
			protected set
			{
				m_permissionSet = value;
				NotifyPropertyChanged("PermissionSet");
			}
		}

		/// <summary>
		/// Reads and writes go through to the current PermissionSet. Only "Permissions" is notified
		/// here, not "PermissionSet".
		/// </summary>
		public ObservableCollection<IPermission> Permissions
		{
			get { return PermissionSet.Permissions; }
			set
			{
				PermissionSet.Permissions = value;
				NotifyPropertyChanged("Permissions");
			}
		}
		#endregion

		/// <summary>
		/// The right item is cast to ResourceMenuItem before its properties are read by reflection.
		/// The properties compared are the four marked Browsable(true): Text, Action and the two
		/// logging properties. Each value is compared as its ToString form, with null treated as an
		/// empty string. For example, Text "Open" against "Close" adds one PropertyDifference
		/// holding both strings and both raw values.
		/// </summary>
		public FENRATRA.ICompareResult Compare(IResourceMenuItem rightMenuItem)
		{
			ResourceMenuItem rightResourceMenuItem = rightMenuItem as ResourceMenuItem;
			ICompareResult compareResult = null;
			CompareResult result = new CompareResult()
			{
				ObjectType = "ResourceMenuItem",
				LeftObject = this as IBaseObject,
				RightObject = rightResourceMenuItem as IBaseObject
			};

			foreach (PropertyInfo property in typeof(ResourceMenuItem).GetProperties().Where(
		pi => pi.GetCustomAttributes<BrowsableAttribute>().Contains(System.ComponentModel.BrowsableAttribute.Yes)).ToList())
			{
				var lval = property.GetValue(this);
				var rval = property.GetValue(rightResourceMenuItem);
				var leftValue =
					(property.GetValue(this) != null ? property.GetValue(this).ToString() : string.Empty);
				var rightValue =
					(property.GetValue(rightResourceMenuItem) != null
						? property.GetValue(rightResourceMenuItem).ToString()
						: string.Empty);
				if (!leftValue.Equals(rightValue))
					result.PropertyDifference.Add(new PropertyDifference(property, property.Name, leftValue, rightValue, lval, rval));
				else if (property.Name == "Action" && Action != null)
				{
					compareResult = Action.Compare(rightResourceMenuItem.Action);
					if (compareResult != null && compareResult.PropertyDifference.Count > 0)
					{
						foreach (IPropertyDifference propertyDifference in compareResult.PropertyDifference)
							result.PropertyDifference.Add(propertyDifference);
					}
				}
			}

			return result;
		}
	}
}
