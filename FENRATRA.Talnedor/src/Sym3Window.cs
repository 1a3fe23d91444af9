/*
 * Models one editor window as an observable, ordered collection of control logic objects, and
 * saves and loads it as XML. Controls come in through NewControl, NewControlFromXml, AttachControl
 * or AddControls, and each path sets Parent to this window; only AddControl also subscribes to the
 * control's PropertyChanged so that OnControlChanged can forward the change. FromXmlString reads
 * the window's own values first and then its controls. It takes the flat legacy "Components"
 * element if there is one and rebuilds its nesting; otherwise it takes the "Controls" element.
 * Reordering records control order as index-to-Id maps, which ApplyUndoableChange replays on undo
 * and redo. Lookups by id, name and type name search nested IControlContainer children
 * depth-first.
 */
using FENRATRA.Attributes;
using FENRATRA.Resources;
using FENRATRA.Talnedor.Controls;
using FENRATRA.Undo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Input;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
	/// <summary>
	/// Class which represent a window in Talnedor. A window contains controls (e.g.: buttons, labels, textboxes ...)
	/// </summary>
	[Sym3Explorable(true)]
	public class Sym3Window : Sym3BaseObject, IWindow
	{
		/// <summary>
		/// IsUpdateEnabled starts false, and every add, remove or move on m_controls then goes
		/// through Controls_CollectionChanged to UpdatePreview.
		/// </summary>
		public Sym3Window(IBaseProject project) : base(project)
		{
			IsUpdateEnabled = false;
			m_controls.CollectionChanged += Controls_CollectionChanged;
		}

		/// <summary>
		/// Copies the visual order of the UI container's children into Controls. Both out values
		/// are index-to-Id maps, the form that ApplyUndoableChange reads back when it undoes or
		/// redoes the order change.
		/// </summary>
		public void ReorderControls(Control windowUi, out object beforeValue1, out object afterValue1)
		{
			// This is a new dictionary built before any Move, so it keeps the old order after
			// Controls changes.
			beforeValue1 = GetCurrentOrderOfControls();

			Dictionary<int, Guid> newOrder = new Dictionary<int, Guid>();
			// Indexes count only the IControlUI children of the UI container, so a child that is
			// not an IControlUI is skipped. With [btn, other, lbl] the map is {0: btn, 1: lbl}.
			int index = 0;
			for (int i = 0; i < windowUi.Controls.Count; i++)
			{
				var control = windowUi.Controls[i] as IControlUI;
				if (control != null)
				{
					newOrder[index++] = control.ComponentLogic.Id;
				}
			}

			ReorderUIControls(newOrder);

			afterValue1 = GetCurrentOrderOfControls();
		}

		/// <summary>
		/// Maps each position in Controls to the Id of the control at that position. For example,
		/// [a, b] gives {0: a.Id, 1: b.Id}.
		/// </summary>
		private IDictionary<int, Guid> GetCurrentOrderOfControls()
		{
			return Controls.ToList().Select((value, index) => new { index, value }).ToDictionary(x => x.index, x => x.value.Id);
		}

		/// <summary>
		/// Walks the map in its enumeration order and moves each control it finds to the target
		/// index. Ids with no matching control are skipped, a null map does nothing, and a target
		/// index outside Controls makes Move throw. Example: with Controls [a, b, c] and the map
		/// {0: c, 1: a, 2: b}, c moves from 2 to 0, giving [c, a, b]; a and b are then already in
		/// place.
		/// </summary>
		private void ReorderUIControls(IDictionary<int, Guid> order)
		{
			if (order == null) return;

			foreach (var item in order)
			{
				var match = Controls.FirstOrDefault(x => x.Id == item.Value);
				if (match != null)
				{
					var oldIdx = Controls.IndexOf(match);

					// Skipping controls that are already in place avoids a needless Move and the
					// CollectionChanged notification it would raise.
					if (oldIdx != item.Key)
					{
						Controls.Move(oldIdx, item.Key);
					}
				}
			}
		}

		/// <summary>
		/// Edits to the Controls property are tagged UIControlOrder so that ApplyUndoableChange
		/// sends them to ReorderUIControls; all other property names go to the base class.
		/// </summary>
		public override IUndoableEdit MakeUndoableEdit(string propertyName, object newValue)
		{
			if (propertyName == nameof(Controls))
			{
				return new UndoableEdit
				{
					PropertyValue = newValue,
					EditType = UndoableEditType.UIControlOrder
				};
			}
			return base.MakeUndoableEdit(propertyName, newValue);
		}

		public override void ApplyUndoableChange(IUndoableChange change, string propertyName, UndoEditMode mode)
		{
			if (change.EditType == UndoableEditType.UIControlOrder)
			{
				// Undo applies the Before value and redo the After value. A value that is not an
				// IDictionary<int, Guid> becomes null, and ReorderUIControls then does nothing.
				var order = (mode == UndoEditMode.Undo ? change.Before.PropertyValue : change.After.PropertyValue) as IDictionary<int, Guid>;
				ReorderUIControls(order);
			}
			else
			{
				base.ApplyUndoableChange(change, propertyName, mode);
			}
		}

		/// <summary>
		/// Works depth-first, so a container's children get new ids before the container itself.
		/// Any item that is not a BaseObject makes the cast throw.
		/// </summary>
		internal void GenerateNewIdForAllControls(IControlContainer container)
		{
			foreach (var item in container.Controls)
			{
				if (item is IControlContainer)
				{
					GenerateNewIdForAllControls(item as IControlContainer);
				}
				((BaseObject)item).GenerateNewId();
			}
		}

		private void Controls_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			UpdatePreview();
		}

		#region Serialization

		public override void FromXmlString(string xmlText)
		{
			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);

			FromXmlString(helper);
		}

		public override void FromXmlString(XElement rootElement)
		{
			XElement element = rootElement;

			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(element);

			FromXmlString(helper);
		}

		/// <summary>
		/// Base fields are read first. Each window value is read only when its element exists, so a
		/// missing element keeps the field's current or default value. Loaded controls are added to
		/// the existing ones through AddControl.
		/// </summary>
		public override void FromXmlString(IToolXmlToObjectHelper helper)
		{
			base.FromXmlString(helper);

			if (helper.Exists("Title"))
			{
				helper.GetString("Title", ref m_title);
			}

			if (helper.Exists("ShowTitle"))
			{
				helper.GetBoolean("ShowTitle", ref m_UseWindowBorder);
			}

			if (helper.Exists("X"))
			{
				helper.GetInteger("X", ref m_x);
			}

			if (helper.Exists("Y"))
			{
				helper.GetInteger("Y", ref m_y);
			}

			if (helper.Exists("Width"))
			{
				helper.GetInteger("Width", ref m_width);
			}

			if (helper.Exists("Height"))
			{
				helper.GetInteger("Height", ref m_height);
			}

			if (helper.Exists("BackgroundColor"))
			{
				helper.GetColor("BackgroundColor", ref m_backgroundColor);
			}

			if (helper.Exists("BackgroundImageId"))
			{
				// Assigns the field directly, so no change notification is raised and no handler
				// is attached to the image, unlike the BackgroundImage setter.
				m_backgroundImageId = helper.GetGuid("BackgroundImageId");
			}
			if (helper.Exists("BackgroundImageLayout"))
			{
				m_BackgroundImageLayout = (ImageLayout)helper.GetInteger("BackgroundImageLayout");
			}

			// Components are for compatibilty with older version
			XElement componentsElement = helper.GetXElement("Components");
			if (componentsElement != null)
			{
				NewControlsFromXml_Compatibility(componentsElement);
			}
			else
			{
				// The name of each child element is passed to the factory as the control type
				// name.
				var element = helper.GetXElement("Controls");

				if (element != null)
					foreach (XElement child in from c in element.Elements() select c)
					{
						NewControlFromXml(child.Name.ToString(), child);
					}
			}
		}

		/// <summary>
		/// TreeNodeCollection.Find matches node keys at every depth. Nodes here are added with the
		/// control name as key, so this returns the first node with that name, or null.
		/// </summary>
		private TreeNode GetNodeByText(ref TreeView tree, string text)
		{
			TreeNode[] result = tree.Nodes.Find(text, true);
			if (result == null)
				return null;

			if (result.Length == 0)
				return null;

			return result[0];

		}

		/// <summary>
		/// Legacy data lists controls flat, each with an optional ParentName. The method rebuilds
		/// the nesting as a TreeView keyed by name, writes it out as nested XML through Build, and
		/// then creates each top-level control, mapping old text displays to newer types.
		/// </summary>
		private void NewControlsFromXml_Compatibility(XElement element)
		{
			IEnumerable<XElement> controlElements = from c in element.Elements() select c;

			List<string> allMatchingNames = new List<string>();
			// The window's own name is included, so a ParentName equal to the window name is
			// accepted. Any parent name not in this list falls back to the window, which makes
			// that control top-level.
			allMatchingNames.Add(Name);

			foreach (var control in controlElements)
			{
				// A control element without a "Name" child makes .Value throw a
				// NullReferenceException.
				string name = control.Element("Name").Value;
				allMatchingNames.Add(name);
			}

			TreeView treeView = new TreeView();
			TreeNode root = treeView.Nodes.Add(Name, Name);

			int nbElementToFind = controlElements.Count();
			int nbElementFinded = 0;
			List<string> elementFound = new List<string>();
			int loop = 0;

			// Passes repeat because a control can be placed only once its parent's node exists.
			// For [child of P, P], pass 1 skips the child and places P, and pass 2 places the
			// child. After 100 passes the loop stops. A control whose parent is never placed, or a
			// second control with a name already found, is then left out of the result.
			while (nbElementFinded != nbElementToFind && loop < 100)
			{
				loop++;
				foreach (var control in controlElements)
				{
					string name = control.Element("Name").Value;
					if (elementFound.Contains(name))
					{
						continue;
					}

					string parentName = Name;
					string xmlControl = control.ToString();
					if (control.Element("ParentName") != null)
					{
						parentName = control.Element("ParentName").Value;
						if (!allMatchingNames.Contains(parentName))
						{
							parentName = Name;
						}
					}

					TreeNode parentNode = GetNodeByText(ref treeView, parentName);
					if (parentNode != null)
					{
						TreeNode node = parentNode.Nodes.Add(name, name);
						// The tag keeps the control's full original XML, which Build parses again.
						node.Tag = xmlControl;
						nbElementFinded++;
						elementFound.Add(name);
					}
				}
			}

			// A single root makes the text parse as one element whose direct children are the
			// top-level controls.
			StringBuilder xml = new StringBuilder();
			xml.AppendLine("<Controls>");
			Build(ref xml, root);
			xml.AppendLine("</Controls>");

			// Only the root's direct children are created here; nested controls sit inside each
			// element's own Controls child.
			foreach (var component in from c in XElement.Parse(xml.ToString()).Elements() select c)
			{
				string componentTypeName = component.Name.ToString();
				// Older text displays are mapped to newer control types by their content. A
				// "%time%" or "%date%" placeholder becomes a Clock, "%user%" becomes a User, and
				// an empty text tag with an empty or absent "MapIndex.Tag" becomes a Label. Anything else
				// keeps its own element name.
				if (componentTypeName == "Component2DTextDisplay")
				{
					var xmlstr = component.ToString();
					if (xmlstr.ToLower().Contains("%time%"))
					{
						NewControlFromXml("Clock", component);
						continue;
					}
					if (xmlstr.ToLower().Contains("%date%"))
					{
						NewControlFromXml("Clock", component);
						continue;
					}
					if (xmlstr.ToLower().Contains("%user%"))
					{
						NewControlFromXml("User", component);
						continue;
					}

					XElement text = component.Element("Text.Tag");
					XElement otherColor = component.Element("MapIndex.Tag");
					// If "Text.Tag" is present but "MapIndex.Tag" is absent, otherColor is null
					// and is treated as empty.
					if (text != null && string.IsNullOrEmpty(text.Value) && string.IsNullOrEmpty(otherColor?.Value) == true)
					{
						NewControlFromXml("Label", component);
						continue;
					}
				}
				NewControlFromXml(componentTypeName, component);
			}
		}

		/// <summary>
		/// Writes each child node as an element with its original child nodes, followed by a
		/// Controls element that holds its own children, recursively. Only the element name is
		/// copied from the original start tag.
		/// </summary>
		private void Build(ref StringBuilder builder, TreeNode parentNode)
		{
			foreach (TreeNode item in parentNode.Nodes)
			{
				var tag = item.Tag;
				if (tag != null)
				{
					XElement element = XElement.Parse(tag.ToString());
					builder.AppendLine($"<{element.Name}>");
					var innerXml = InnerXml(element);
					builder.AppendLine(innerXml);

					builder.AppendLine("<Controls>");
					Build(ref builder, item);
					builder.AppendLine("</Controls>");

					builder.AppendLine($"</{element.Name}>");
				}
			}
		}

		/// <summary>
		/// Joins the string form of every child node (elements, text, comments) without the
		/// element's own start and end tags.
		/// </summary>
		public static string InnerXml(XElement element)
		{
			var innerXml = new StringBuilder();
			element.Nodes().ToList().ForEach(node =>
			{
				innerXml.Append(node.ToString());
			});
			return innerXml.ToString();
		}

		/// <summary>
		/// Element names match those FromXmlString reads. Controls is written only when there is at
		/// least one control, and the reader treats a missing Controls element as no controls.
		/// </summary>
		public override string ToXmlString()
		{
			ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper("Window");

			helper.AddString(base.ToXmlString());

			helper.AddElement("Title", Title);
			helper.AddElement("ShowTitle", UseWindowBorder);
			helper.AddElement("X", X);
			helper.AddElement("Y", Y);
			helper.AddElement("Width", Width);
			helper.AddElement("Height", Height);
			helper.AddElement("BackgroundColor", BackgroundColor);
			helper.AddElement("BackgroundImageId", BackgroundImage);
			helper.AddElement("BackgroundImageLayout", (int)BackgroundImageLayout);

			if (m_controls.Count > 0)
			{
				helper.AddString("<Controls>");
				foreach (var c in m_controls)
				{
					helper.AddString(c.ToXmlString());
				}
				helper.AddString("</Controls>");
			}

			return helper.ToString();
		}
		#endregion Serialization

		protected override void ReleaseManagedResources()
		{
			base.ReleaseManagedResources();
		}

		#region IBaseObject

		public override string TypeName
		{
			get
			{
				return "Window";
			}
		}

		public override object Clone()
		{
			return null;
		}

		public override int ImageOpenedIndex
		{
			get
			{
				return 5;
			}
		}

		public override int ImageClosedIndex
		{
			get
			{
				return 4;
			}
		}

		public override object Image16
		{
			get
			{
				return SharedResources.Talnedor_Window_16;
			}
		}

		public override object Image32
		{
			get
			{
				return SharedResources.Talnedor_Window_32;
			}
		}

		#endregion IBaseObject

		#region IStorable
		/// <summary>
		/// After a load, each control gets Window set to this window and then runs its own
		/// EndSerialization, in collection order.
		/// </summary>
		public override void EndSerialization()
		{
			base.EndSerialization();

			if (m_controls == null)
				return;

			foreach (IControlLogic control in m_controls)
			{
				IControlLogic componentLogic = control as IControlLogic;
				if (componentLogic != null)
				{
					componentLogic.Window = this;
					componentLogic.EndSerialization();
				}
			}
		}
		#endregion IStorable

		#region IWindow
		public event ControlSelectionChangedEventHandler OnControlSelectionChanged;
		public event ControlAddedEventHandler OnControlAdded;
		public event ControlRemovedEventHandler OnControlRemoved;
		public event ControlPropertyChangedEventHandler OnControlChanged;

		/// <summary>
		/// Changes made directly through this collection skip AddControl, so Parent, the
		/// PropertyChanged subscription and OnControlAdded are not set up.
		/// </summary>
		public ObservableCollection<IControlLogic> Controls
		{
			get
			{
				return m_controls;
			}
			set { m_controls = value; }
		}

		/// <summary>
		/// Searches depth-first in top-level order and returns the first match. A container's own
		/// id is checked before its children are searched.
		/// </summary>
		public IControlLogic GetControlById(Guid id)
		{
			foreach (IControlLogic control in Controls)
			{
				if (control.Id == id)
				{
					return control;
				}
				else if (control is IControlContainer)
				{
					var other = (control as IControlContainer).GetControlById(id);
					if (other != null)
					{
						return other;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Collects matches at every depth in pre-order, so a matching container comes before its
		/// matching descendants.
		/// </summary>
		public ObservableCollection<IControlLogic> GetAllControlsByTypeName(string typeName)
		{
			ObservableCollection<IControlLogic> result = new ObservableCollection<IControlLogic>();
			GetAllControlsByTypeName(typeName, (IControlContainer)this, ref result);
			return result;
		}

		private void GetAllControlsByTypeName(string typeName, IControlContainer container, ref ObservableCollection<IControlLogic> result)
		{
			foreach (IControlLogic control in container.Controls)
			{
				if (control.TypeName == typeName)
				{
					result.Add(control);
				}
				if (control is IControlContainer)
				{
					GetAllControlsByTypeName(typeName, (control as IControlContainer), ref result);
				}
			}
		}

		/// <summary>
		/// Returns the first control whose name matches exactly, case-sensitively, searching
		/// depth-first; it returns null when there is none.
		/// </summary>
		public IControlLogic Get(string name)
		{
			foreach (IControlLogic control in Controls)
			{
				if(control.Name == name)
				{
					return control;
				}
				else if (control is IControlContainer)
				{
					var child = (control as IControlContainer).Get(name);
					if (child != null)
					{
						return child;
					}
				}
			}
			return null;
		}

		
		/// <summary>
		/// Returns null without adding anything when the factory gives null. The generated name is
		/// unique among the names collected from the whole control tree.
		/// </summary>
		public IControlLogic NewControl(string typeName)
		{
			IControlLogic control = FactoryControls.CreateControl(baseProject, this, typeName, "control");
			if (control == null)
			{
				return null;
			}

			control.Name = GenerateNewControlName(control.DisplayTypeName);
			AddControl(control);
			return control;
		}

		/// <summary>
		/// No name is generated here. AddControl ignores null, so a null from the factory is
		/// returned without being added.
		/// </summary>
		public IControlLogic NewControlFromXml(string typeName, string xml)
		{
			IControlLogic control = FactoryControls.CreateControlFromXml(baseProject, this, typeName, xml);

			AddControl(control);

			return control;
		}

		public IControlLogic NewControlFromXml(string typeName, XElement root)
		{
			IControlLogic control = FactoryControls.CreateControlFromXml(baseProject, this, typeName, root);

			AddControl(control);

			return control;
		}

		/// <summary>
		/// Moves a control from its current container into this window, recording the addition for
		/// undo when asked. Unlike AddControl, it does not subscribe to PropertyChanged and raises
		/// no OnControlAdded.
		/// </summary>
		public void AttachControl(IControlLogic controlToAttach, bool logUndoHistory)
		{
			if (controlToAttach == null) { return; }

			IControlContainer originalParent = controlToAttach.Parent as IControlContainer;
			// A control already in this window is left unchanged. One with no container parent is
			// added without a detach.
			if (originalParent == this) { return; }

			originalParent?.DetachControl(controlToAttach, logUndoHistory);

			m_controls.Add(controlToAttach);
			controlToAttach.Parent = this;

			if (logUndoHistory)
			{
				UndoManager.Instance.ObjectAdded(controlToAttach);
			}
		}

		/// <summary>
		/// Unlike RemoveControl, this raises no OnControlRemoved and leaves the control's Parent
		/// unchanged.
		/// </summary>
		public void DetachControl(IControlLogic controlToDetach, bool logUndoHistory)
		{
			if (controlToDetach == null) { return; }

			m_controls.Remove(controlToDetach);

			if (logUndoHistory)
			{
				UndoManager.Instance.ObjectDeleted(controlToDetach);
			}
		}

		/// <summary>
		/// Items that are not IControlLogic, or that are already present, are skipped. Added
		/// controls get Parent set, but no PropertyChanged subscription and no OnControlAdded.
		/// </summary>
		public void AddControls(ICollection controls)
		{
			if (controls == null) return;

			foreach (var component in controls)
			{
				IControlLogic control = component as IControlLogic;
				if (control != null && !m_controls.Contains(control))
				{
					m_controls.Add(control);
					control.Parent = this;

				}
			}
		}

		/// <summary>
		/// Each deletion is recorded for undo before the control is removed from the collection.
		/// </summary>
		public void RemoveControls(ICollection controls)
		{
			if (controls == null) return;
			foreach (var component in controls)
			{
				IControlLogic control = component as IControlLogic;
				if (control != null && m_controls.Contains(control))
				{
					UndoManager.Instance?.ObjectDeleted(control);
					m_controls.Remove(control);
				}
			}
		}

		public void SelectControl(IControlLogic control)
		{
			OnControlSelectionChanged?.Invoke(control);
		}

		public void SelectControls(ICollection controls)
		{
		}

		/// <summary>
		/// The duplicate check compares references. The collection add runs first, so
		/// CollectionChanged fires before Parent is set and before OnControlAdded is raised.
		/// </summary>
		public void AddControl(IControlLogic control)
		{
			if (control == null) return;

			if (m_controls.Contains(control)) return;

			m_controls.Add(control);
			control.Parent = this;
			control.PropertyChanged += OnControlPropertyChanged;

			OnControlAdded?.Invoke(control);
		}
		/// <summary>
		/// Unsubscribing happens first, so the control's later changes no longer reach
		/// OnControlChanged. The deletion is recorded before removal, and listeners are notified
		/// after it.
		/// </summary>
		public void RemoveControl(IControlLogic control)
		{
			if (control == null) return;

			if (m_controls.Contains(control) == false) return;

			control.PropertyChanged -= OnControlPropertyChanged;
			UndoManager.Instance?.ObjectDeleted(control);
			m_controls.Remove(control);

			OnControlRemoved?.Invoke(control);
		}

		/// <summary>
		/// The int indexer covers top-level controls only, while the string indexer searches the
		/// whole tree through Get.
		/// </summary>
		public IControlLogic this[int i]
		{
			get
			{
				return Controls[i];
			}
			set
			{
				Controls[i] = value;
			}
		}

		public IControlLogic this[string name]
		{
			get { return Get(name); }
		}

		#endregion IWindow

		/// <summary>
		/// The argument is not used: the last top-level control is removed, which is where
		/// RecreateUndoableChildObject appends through AddControl. An empty window is left as it
		/// is.
		/// </summary>
		public override void DeleteUndoableChildObject(IUndoableChildObject undoableChildObject)
		{
			if (m_controls.Count > 0)
			{
				int index = m_controls.Count - 1;
				RemoveControl(this[index]);
				Touch();
			}
		}

		public override void RecreateUndoableChildObject(IUndoableChildObject undoableChildObject)
		{
			NewControlFromXml(undoableChildObject.ChildName, undoableChildObject.Xml);
			Touch();
		}

		/// <summary>
		/// Collects the name of every control at every depth and passes them with baseName to
		/// Naming.GenerateName.
		/// </summary>
		public string GenerateNewControlName(string baseName)
		{
			StringCollection stringCollection = new StringCollection();
			ConstructCollection(this, ref stringCollection);
			return Naming.GenerateName(baseName, ref stringCollection);
		}

		public void Touch()
		{
			UpdatePreview();
		}

		/// <summary>
		/// Adds names in pre-order, with each container's name before its children's names.
		/// </summary>
		protected void ConstructCollection(IControlContainer container, ref StringCollection stringCollection)
		{
			foreach (IBaseObject item in container.Controls)
			{
				stringCollection.Add(item.Name);
				if (item is IControlContainer)
				{
					ConstructCollection(item as IControlContainer, ref stringCollection);
				}
			}
		}

		#region Stored properties
		private string m_title;
		/// <summary>
		/// Gates UpdatePreview; the constructor sets it to false.
		/// </summary>
		public bool IsUpdateEnabled { get; set; }
		[Browsable(true), Category("General"), DisplayName("Name"), Sym3ExportImport]
		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				base.Name = value;
			}
		}

		[Browsable(true), Category("General"), DisplayName("Title"), Sym3ExportImport]
		public string Title
		{
			get
			{
				return m_title;
			}
			set { m_title = value; NotifyPropertyChanged("Title"); }
		}

		private bool m_UseWindowBorder = DefaultSettingsWindow.ShowTitle;

		[Browsable(true), Category("General"), DisplayName("Show Title"), Sym3ExportImport]
		public bool UseWindowBorder
		{
			get => m_UseWindowBorder;
			set
			{
				m_UseWindowBorder = value;
				NotifyPropertyChanged(nameof(UseWindowBorder));
			}
		}

		/// <summary>
		/// X location of the window
		/// </summary>
		private int m_x = DefaultSettingsWindow.WindowX;
		[Browsable(true), Category("Geometry"), DisplayName("X"), Sym3ExportImport]
		public int X
		{
			get
			{
				return m_x;
			}
			set { m_x = value; NotifyPropertyChanged("X"); UpdatePreview(); }
		}

		/// <summary>
		/// Y location of the window
		/// </summary>
		private int m_y = DefaultSettingsWindow.WindowY;
		[Browsable(true), Category("Geometry"), DisplayName("Y"), Sym3ExportImport]
		public int Y
		{
			get
			{
				return m_y;
			}
			set { m_y = value; NotifyPropertyChanged("Y"); UpdatePreview(); }
		}

		private int m_width = DefaultSettingsWindow.WindowWidth;
		/// <summary>
		/// Width of the window
		/// </summary>
		[Browsable(true), Category("Geometry"), DisplayName("Width"), Sym3ExportImport]
		public int Width
		{
			get
			{
				return m_width;
			}
			// FromXmlString writes m_width directly, so this minimum applies only to assignments
			// through the property. A rejected value leaves the old width in place.
			set
			{
				if (value < 1)
				{
					throw new Exception("Minimum value is 1");
				}
				m_width = value;
				NotifyPropertyChanged("Width");
				UpdatePreview();
			}
		}

		/// <summary>
		/// Height of the window
		/// </summary>
		private int m_height = DefaultSettingsWindow.WindowHeight;
		[Browsable(true), Category("Geometry"), DisplayName("Height"), Sym3ExportImport]
		public int Height
		{
			get
			{
				return m_height;
			}
			// A rejected value throws before the field is assigned, so the old height stays.
			set
			{
				if (value < 1)
				{
					throw new Exception("Minimum value is 1");
				}
				m_height = value;
				NotifyPropertyChanged("Height");
				UpdatePreview();
			}
		}

		private Color m_backgroundColor = DefaultSettingsWindow.WindowBackgroundColor;
		[Browsable(true), Category("Visual"), DisplayName("Background Color"), Sym3ExportImport]
		public Color BackgroundColor
		{
			get
			{
				return m_backgroundColor;
			}
			set
			{
				m_backgroundColor = value;
				NotifyPropertyChanged("BackgroundColor");
				UpdatePreview();
			}
		}

		/// <summary>
		/// Only the image id is stored, and the getter resolves it against Sym3Project.Images on
		/// every read.
		/// </summary>
		private Guid? m_backgroundImageId = null;
		[Browsable(true), Category("General")]
		public IResourceImage BackgroundImage
		{
			get
			{
				// The getter returns null when there is no id or no image list, and also when the
				// id resolves to something that is not an IResourceImage.
				if (m_backgroundImageId == null || Sym3Project.Images == null)
				{
					return null;
				}

				return Sym3Project.Images.GetById(m_backgroundImageId.Value) as IResourceImage;
			}
			set
			{
				if (value == null)
				{
					m_backgroundImageId = null;
				}
				else
				{
					m_backgroundImageId = value.Id;
				}

				if (BackgroundImage != null)
				{
					// Every assignment that resolves to an image adds another handler, which
					// forwards the image's changes as a BackgroundImage change.
					BackgroundImage.PropertyChanged += (s, e) => { NotifyPropertyChanged(nameof(BackgroundImage)); };
				}

				NotifyPropertyChanged(nameof(BackgroundImage));
			}
		}

		protected ImageLayout m_BackgroundImageLayout = ImageLayout.Tile;
		public ImageLayout BackgroundImageLayout
		{
			get { return m_BackgroundImageLayout; }
			set
			{
				// Setting the same layout again raises no notification.
				if (m_BackgroundImageLayout == value)
				{
					return;
				}
				m_BackgroundImageLayout = value;
				NotifyPropertyChanged(nameof(BackgroundImageLayout));
			}
		}

		private Image previewImage = null;
		public Image PreviewImage
		{
			get
			{
				// UpdatePreview is called only while no image is held; the field is returned
				// afterwards, so the result can still be null.
				if (previewImage == null)
				{
					UpdatePreview();
				}
				return previewImage;
			}
		}
		private ObservableCollection<IControlLogic> m_controls = new ObservableCollection<IControlLogic>();

		#endregion Stored properties

		#region Private methods

		/// <summary>
		/// Only controls added through AddControl are subscribed, so only their changes reach
		/// OnControlChanged.
		/// </summary>
		private void OnControlPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnControlChanged?.Invoke(sender as IControlLogic, e.PropertyName);
		}

		#endregion Private methods

		#region Interfaces

		#region IApplicationTab

		public event TabEventHandler OnTabOpened;
		public event TabEventHandler OnTabClosed;
		public event TabEventHandler OnTabClosing;

		/// <summary>
		/// Check if the tab is opened
		/// </summary>
		public bool IsOpened { get; private set; }

		/// <summary>
		/// Opens the application tab
		/// This function raises de event OnTabOpened
		/// </summary>
		public void Open()
		{
			// The event is raised before IsOpened is set, so handlers still see it as false.
			OnTabOpened?.Invoke(this, null);
			IsOpened = true;
		}

		/// <summary>
		/// Closes the tab
		/// The function raise the event OnTabClosing which allow to cancel the closing
		/// Raise the event OnTabClosed when closing is really done
		/// </summary>
		/// <returns>True, if the tab is not going to close</returns>
		public bool Close()
		{
			var ev = new CancelEventArgs();
			OnTabClosing?.Invoke(this, ev);
			if (ev.Cancel) { return true; }

			// IsOpened is cleared before OnTabClosed, so handlers already see the tab as closed.
			IsOpened = false;
			OnTabClosed?.Invoke(this, null);
			return false;
		}
		#endregion IApplicationTab

		#endregion Interfaces

		private void UpdatePreview()
		{
			if (!IsUpdateEnabled)
				return;
		}

		/// <summary>
		/// Builds a preview control for this window, keeps the image it returns, disposes the
		/// control, and then notifies PreviewImage.
		/// </summary>
		private void SetScreenCaptureWorker()
		{
			using (UserControlPreviewWindow uc = new UserControlPreviewWindow(this))
			{
				previewImage = uc.GetPreview(100);
			}

			NotifyPropertyChanged("PreviewImage");
		}
	}
}
