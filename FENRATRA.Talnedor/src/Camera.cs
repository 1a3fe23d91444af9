using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

using FENRATRA;
using FENRATRA.Resources;
using FENRATRA.Undo;
using FENRATRA.Talnedor.Interop;

namespace FENRATRA.Talnedor
{
	///<summary>
	///Camera object
	///</summary>
	public class Camera : Sym3BaseObject, ICamera
	{
		/// <summary>The id of the menu to create when the camera menu object is resolved</summary>
		private Guid? m_MenuId;

		private double m_RotationXRadian; 	// always store rotations in radians
		private double m_RotationYRadian;
		private double m_RotationZRadian;

		private double m_ScaleX = 1.0;
		private double m_ScaleY = 1.0;
		private double m_ScaleZ = 1.0;

		private double m_TranslateX;
		private double m_TranslateY;
		private double m_TranslateZ;

		private double m_Angle;
		private double m_Distance = 50.0;
		private string m_Target = "";

		private bool m_OrthoInTopViewOnly = true;

		private int m_Projection;

		private bool m_BlockRotation;
		private bool m_BlockTranslation;
		private bool m_BlockZoom;

		//Camera Layers
		private ObservableCollection<ILayerTransformation> m_LayerTransformList = new ObservableCollection<ILayerTransformation>();

		// Snapshot of the browsable layer transform property values, keyed by layer id, used for undo
		private Dictionary<uint, Dictionary<string, object>> _layerStateMap;

		/// <summary>
		///Construct a camera object
		///</summary>
		public Camera(IBaseProject project)
			: base(project)
		{
			CreateLayerTransforms();
		}

		public override string TypeName { get { return "Camera"; } }

		/// <summary>
		/// Not implemented
		/// </summary>
		public override object Clone()
		{
			// Returns null, so callers must not rely on this to copy a camera.
			return null;
		}

		/// <summary>The index into the image collection to use images when the parent item is an subitem that is in the open state</summary>
		public override int ImageOpenedIndex
		{
			get { return 3; }
		}
		/// <summary>The index into the image collection to use images when the parent item is an subitem that is NOT in the open state</summary>
		public override int ImageClosedIndex
		{
			get { return 2; }
		}
		/// <summary>A 16x16 image used to indicate camera object in the treeview</summary>
		public override object Image16
		{
			get { return SharedResources.Talnedor_Camera_16; }
		}
		/// <summary>A 32x32 image used to indicate camera object in the treeview</summary>
		public override object Image32
		{
			get { return SharedResources.Talnedor_Camera_32; }
		}

		#region Persistence

		/// <summary>Writes the camera in the legacy text format</summary>
		/// <param name="writer">The writer to write to</param>
		public override void Store(StreamWriter writer)
		{
			writer.WriteLine("<Camera>");
			writer.WriteLine("<Id>" + Id.ToString() + "</Id>");
			writer.WriteLine("<Name>" + Name + "</Name>");
			writer.WriteLine("<BlockRotation>" + m_BlockRotation.ToString() + "</BlockRotation>");
			writer.WriteLine("<BlockTranslation>" + m_BlockTranslation.ToString() + "</BlockTranslation>");
			writer.WriteLine("<BlockZoom>" + m_BlockZoom.ToString() + "</BlockZoom>");
			writer.WriteLine("<RotateX>" + m_RotationXRadian + "</RotateX>");
			writer.WriteLine("<RotateY>" + m_RotationYRadian + "</RotateY>");
			writer.WriteLine("<RotateZ>" + m_RotationZRadian + "</RotateZ>");
			writer.WriteLine("<ScaleX>" + m_ScaleX + "</ScaleX>");
			writer.WriteLine("<ScaleY>" + m_ScaleY + "</ScaleY>");
			writer.WriteLine("<ScaleZ>" + m_ScaleZ + "</ScaleZ>");
			writer.WriteLine("<TranslateX>" + m_TranslateX + "</TranslateX>");
			writer.WriteLine("<TranslateY>" + m_TranslateY + "</TranslateY>");
			writer.WriteLine("<TranslateZ>" + m_TranslateZ + "</TranslateZ>");
			writer.WriteLine("<Angle>" + m_Angle + "</Angle>");
			writer.WriteLine("<Distance>" + m_Distance + "</Distance>");
			writer.WriteLine("<Target>" + m_Target + "</Target>");
			writer.WriteLine("<Projection>" + m_Projection + "</Projection>");
			writer.WriteLine("<OrthoInTopViewOnly>" + m_OrthoInTopViewOnly.ToString() + "</OrthoInTopViewOnly>");
			// An unset menu is written as an empty element.
			writer.WriteLine("<Menu>" + m_MenuId + "</Menu>");
			writer.WriteLine("<LayerTransforms>");
			foreach (LayerTransform layerTransform in m_LayerTransformList)
			{
				writer.WriteLine("<Item>");
				layerTransform.Store(writer);
				writer.WriteLine("</Item>");
			}
			writer.WriteLine("</LayerTransforms>");
			writer.WriteLine("</Camera>");
		}

		/// <summary>Serializes the camera to xml</summary>
		/// <returns>The xml text</returns>
		public override string ToXmlString()
		{
			ToolXmlFormatterHelper formatter = new ToolXmlFormatterHelper("Camera");
			formatter.AddString(base.ToXmlString());
			formatter.AddElement("BlockRotation", m_BlockRotation);
			formatter.AddElement("BlockTranslation", m_BlockTranslation);
			formatter.AddElement("BlockZoom", m_BlockZoom);
			formatter.AddElement("RotateX", m_RotationXRadian);
			formatter.AddElement("RotateY", m_RotationYRadian);
			formatter.AddElement("RotateZ", m_RotationZRadian);
			formatter.AddElement("ScaleX", m_ScaleX);
			formatter.AddElement("ScaleY", m_ScaleY);
			formatter.AddElement("ScaleZ", m_ScaleZ);
			formatter.AddElement("TranslateX", m_TranslateX);
			formatter.AddElement("TranslateY", m_TranslateY);
			formatter.AddElement("TranslateZ", m_TranslateZ);
			formatter.AddElement("Angle", m_Angle);
			formatter.AddElement("Distance", m_Distance);
			formatter.AddElement("Target", m_Target);
			formatter.AddElement("Projection", m_Projection);
			formatter.AddElement("OrthoInTopViewOnly", m_OrthoInTopViewOnly);
			// Menu is written only when set, so loading leaves m_MenuId null when the element is
			// missing.
			if (m_MenuId.HasValue)
			{
				formatter.AddElement("Menu", m_MenuId);
			}

			formatter.AddString("<LayerTransforms>\n");
			foreach (LayerTransform layerTransform in m_LayerTransformList)
			{
				string item = "<Item>\n";
				item += layerTransform.ToXmlString();
				item += "\n</Item>\n";
				formatter.AddString(item);
			}
			formatter.AddString("</LayerTransforms>\n");

			return formatter.ToString();
		}

		/// <summary>Loads the camera from xml text</summary>
		/// <param name="xmlText">The xml text</param>
		public override void FromXmlString(string xmlText)
		{
			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
			FromXmlString(helper);
		}

		/// <summary>Loads the camera from an xml element</summary>
		/// <param name="rootElement">The camera element</param>
		public override void FromXmlString(XElement rootElement)
		{
			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
			FromXmlString(helper);
		}

		/// <summary>Loads the camera from an xml helper</summary>
		/// <param name="helper">The helper holding the camera xml</param>
		public override void FromXmlString(IToolXmlToObjectHelper helper)
		{
			base.FromXmlString(helper);

			if (helper.Exists("BlockRotation"))
				m_BlockRotation = helper.GetBoolean("BlockRotation");
			if (helper.Exists("BlockTranslation"))
				m_BlockTranslation = helper.GetBoolean("BlockTranslation");
			if (helper.Exists("BlockZoom"))
				m_BlockZoom = helper.GetBoolean("BlockZoom");

			helper.GetDouble("RotateX", ref m_RotationXRadian);
			helper.GetDouble("RotateY", ref m_RotationYRadian);
			helper.GetDouble("RotateZ", ref m_RotationZRadian);
			helper.GetDouble("ScaleX", ref m_ScaleX);
			helper.GetDouble("ScaleY", ref m_ScaleY);
			helper.GetDouble("ScaleZ", ref m_ScaleZ);
			helper.GetDouble("TranslateX", ref m_TranslateX);
			helper.GetDouble("TranslateY", ref m_TranslateY);
			helper.GetDouble("TranslateZ", ref m_TranslateZ);
			helper.GetDouble("Angle", ref m_Angle);
			helper.GetDouble("Distance", ref m_Distance);
			helper.GetString("Target", ref m_Target);
			helper.GetInteger("Projection", ref m_Projection);
			helper.GetBoolean("OrthoInTopViewOnly", ref m_OrthoInTopViewOnly);

			if (helper.Exists("Menu"))
				m_MenuId = helper.GetGuid("Menu");

			XElement layerTransformsElement = helper.GetXElement("LayerTransforms");
			if (layerTransformsElement != null)
			{
				IEnumerable<XElement> items = layerTransformsElement.Elements("Item");
				// The list built from the project's layers is replaced only when the file holds at
				// least one item; an empty or missing LayerTransforms element keeps the
				// constructor's list.
				if (items.Count() > 0)
					m_LayerTransformList.Clear();

				foreach (XElement item in items)
				{
					if (item == null)
						continue;

					LayerTransform layerTransform = new LayerTransform();
					layerTransform.FromXmlString(item);
					// Loaded transforms need the handler so that later edits raise notifications
					// and reach the undo manager; the cleared ones are not unsubscribed here.
					layerTransform.PropertyChanged += new PropertyChangedEventHandler(LayerTransform_PropertyChanged);
					m_LayerTransformList.Add(layerTransform);
				}
			}

			// Convert old style target macros
			m_Target = m_Target.Replace("%Name%", "%this.Name%");
			m_Target = m_Target.Replace("%Caller%", "%Caller.Name%");

			// Old files store the visible layers as a list of ids or as a bit mask
			List<uint> visibleLayerIds = new List<uint>();
			XElement layerIdsElement = helper.GetXElement("LayerIds");
			// Legacy visibility is applied only when layer transforms exist; every transform whose
			// id is not listed becomes hidden, overriding any Visible value just read from the
			// items.
			if (layerIdsElement != null && m_LayerTransformList.Count > 0)
			{
				if (layerIdsElement.HasElements)
				{
					foreach (XElement item in layerIdsElement.Elements("Item"))
					{
						if (item != null)
							visibleLayerIds.Add(Convert.ToUInt32(item.Value));
					}
				}
				else
				{
					uint layerBits;
					if (uint.TryParse(layerIdsElement.Value, out layerBits))
					{
						// Legacy bit mask form: bit n set means layer id n is visible, and only
						// bits 0 to 23 are read. Example: 5 (binary 101) shows layers 0 and 2. The
						// loop also stops once no higher bits remain.
						for (int bit = 0; bit < 24 && (layerBits >> bit) != 0; bit++)
						{
							if (((layerBits >> bit) & 1) == 1)
								visibleLayerIds.Add((uint)bit);
						}
					}
				}

				foreach (LayerTransform layerTransform in m_LayerTransformList)
				{
					layerTransform.Visible = visibleLayerIds.Contains(layerTransform.LayerId);
				}
			}
		}

		#endregion

		#region Properties

		/// <summary>The name of the camera</summary>
		[Browsable(true), Category("General"), DisplayName("Name")]
		public override string Name
		{
			get { return base.Name; }
			set { base.Name = value; }
		}

		/// <summary>Look-at target (e.g. %this% sets target to this camera object)</summary>
		[Browsable(true), Category("General"), DisplayName("Target")]
		public string Target
		{
			get { return m_Target; }
			set
			{
				m_Target = value;
				NotifyPropertyChanged("Target");
			}
		}

		/// <summary>The camera projection type (see ProjectionType enumeration)</summary>
		[Browsable(true), Category("General"), DisplayName("Projection")]
		public ProjectionType Projection
		{
			get { return (ProjectionType)m_Projection; }
			set
			{
				m_Projection = (int)value;
				NotifyPropertyChanged("Projection");
			}
		}

		/// <summary>The custom context menu for this camera</summary>
		[Browsable(true), Category("General"), DisplayName("Menu")]
		public IResourceMenu Menu
		{
			get
			{
				// Returns null when no menu is set, no project is available, or the id no longer
				// resolves to a resource menu.
				if (m_MenuId.HasValue == false) return null;

				if (Sym3Project == null) return null;
				if (Sym3Project.Menus == null) return null;
				return Sym3Project.Menus.GetById(m_MenuId.Value) as IResourceMenu;

			}
			set
			{
				if (value == null) m_MenuId = null;
				else m_MenuId = value.Id;
				NotifyPropertyChanged("Menu");
			}
		}

		/// <summary>When true this camera will go into orthographic mode only when viewed from the top and when it is in orthographic mode</summary>
		[Browsable(true), Category("General"), DisplayName("Ortho In Top View Only")]
		public bool OrthoInTopViewOnly
		{
			get { return m_OrthoInTopViewOnly; }
			set
			{
				m_OrthoInTopViewOnly = value;
				NotifyPropertyChanged("OrthoInTopViewOnly");
			}
		}

		/// <summary>When true disables rotating the camera from user interaction (e.g. mouse input)</summary>
		[Browsable(true), Category("General"), DisplayName("Block Rotation")]
		public bool BlockRotation
		{
			get { return m_BlockRotation; }
			set
			{
				// Equal values return early, so no notification is raised when nothing changes.
				if (m_BlockRotation == value) return;

				m_BlockRotation = value;
				NotifyPropertyChanged("BlockRotation");
			}
		}

		/// <summary>When true disables translating the camera from user interaction (e.g. mouse input)</summary>
		[Browsable(true), Category("General"), DisplayName("Block Translation")]
		public bool BlockTranslation
		{
			get { return m_BlockTranslation; }
			set
			{
				if (m_BlockTranslation == value) return;

				m_BlockTranslation = value;
				NotifyPropertyChanged("BlockTranslation");
			}
		}

		/// <summary>When true disables zooming the camera (i.e. changing its distance from a target point) from user interaction (e.g. mouse input)</summary>
		[Browsable(true), Category("General"), DisplayName("Block Zoom")]
		public bool BlockZoom
		{
			get { return m_BlockZoom; }
			set
			{
				if (m_BlockZoom == value) return;

				m_BlockZoom = value;
				NotifyPropertyChanged("BlockZoom");
			}
		}

		/// <summary>Layer states</summary>
		[Browsable(true), Category("General"), DisplayName("Layers")]
		public ObservableCollection<ILayerTransformation> Transforms
		{
			get { return m_LayerTransformList; }
			set { UpdateTransforms(value); }
		}

		/// <summary>The camera rotation about the x-axis</summary>
		[Browsable(true), Category("Geometry"), DisplayName("Rotate X")]
		public double RotateX
		{
			// Stored in radians and shown in degrees; setting 180 stores about 3.14159.
			get { return ToolMath.RadianToDegree(m_RotationXRadian); }
			set { m_RotationXRadian = ToolMath.DegreeToRadian(value); NotifyPropertyChanged("RotateX"); }
		}
		/// <summary>The camera rotation about the y-axis</summary>
		[Browsable(true), Category("Geometry"), DisplayName("Rotate Y")]
		public double RotateY
		{
			get { return ToolMath.RadianToDegree(m_RotationYRadian); }
			set { m_RotationYRadian = ToolMath.DegreeToRadian(value); NotifyPropertyChanged("RotateY"); }
		}
		/// <summary>The camera rotation about the z-axis</summary>
		[Browsable(true), Category("Geometry"), DisplayName("Rotate Z")]
		public double RotateZ
		{
			get { return ToolMath.RadianToDegree(m_RotationZRadian); }
			set { m_RotationZRadian = ToolMath.DegreeToRadian(value); NotifyPropertyChanged("RotateZ"); }
		}

		/// <summary>The camera scale about the x-axis</summary>
		[Browsable(true), Category("Geometry"), DisplayName("Scale X")]
		public double ScaleX
		{
			get { return m_ScaleX; }
			set { m_ScaleX = value; NotifyPropertyChanged("ScaleX"); }
		}
		/// <summary>The camera scale about the y-axis</summary>
		[Browsable(true), Category("Geometry"), DisplayName("Scale Y")]
		public double ScaleY
		{
			get { return m_ScaleY; }
			set { m_ScaleY = value; NotifyPropertyChanged("ScaleY"); }
		}
		/// <summary>The camera scale about the z-axis</summary>
		[Browsable(true), Category("Geometry"), DisplayName("Scale Z")]
		public double ScaleZ
		{
			get { return m_ScaleZ; }
			set { m_ScaleZ = value; NotifyPropertyChanged("ScaleZ"); }
		}

		/// <summary>The camera translation about the x-axis - i.e. the position of the world in the x-axis</summary>
		[Browsable(true), Category("Geometry"), DisplayName("Translate X")]
		public double TranslateX
		{
			get { return m_TranslateX; }
			set { m_TranslateX = value; NotifyPropertyChanged("TranslateX"); }
		}
		/// <summary>The camera translation about the y-axis - i.e. the position of the world in the y-axis</summary>
		[Browsable(true), Category("Geometry"), DisplayName("Translate Y")]
		public double TranslateY
		{
			get { return m_TranslateY; }
			set { m_TranslateY = value; NotifyPropertyChanged("TranslateY"); }
		}
		/// <summary>The camera translation about the z-axis - i.e. the position of the world in the z-axis</summary>
		[Browsable(true), Category("Geometry"), DisplayName("Translate Z")]
		public double TranslateZ
		{
			get { return m_TranslateZ; }
			set { m_TranslateZ = value; NotifyPropertyChanged("TranslateZ"); }
		}

		/// <summary>The camera perspective angle</summary>
		[Browsable(true), Category("Geometry"), DisplayName("Angle")]
		public double Angle
		{
			get { return m_Angle; }
			set { m_Angle = value; NotifyPropertyChanged("Angle"); }
		}

		/// <summary>The distance the camera is from the target</summary>
		[Browsable(true), Category("Geometry"), DisplayName("Distance")]
		public double Distance
		{
			get { return m_Distance; }
			set { m_Distance = value; NotifyPropertyChanged("Distance"); }
		}
		#endregion

		#region ICamera Members

		/// <summary>The ids of the layers that are visible in this camera</summary>
		[Browsable(false), Category("General"), DisplayName("Layers")]
		public List<uint> Layers
		{
			get
			{
				List<uint> visibleLayerIds = new List<uint>();
				foreach (LayerTransform layerTransform in Transforms)
				{
					if (layerTransform.Visible)
					{
						visibleLayerIds.Add(layerTransform.LayerId);
					}
				}
				return visibleLayerIds;
			}
		}

		/// <summary>The camera data that describes this camera object</summary>
		[Browsable(false), Category("General"), DisplayName("View Data")]
		public IView3DData ViewData
		{
			get
			{
				// Create a new view data and assign the camera data to it, but always return angles in radians
				IView3DData viewData = EngineFactory.CreateViewData();

				viewData.RotateX = m_RotationXRadian;
				viewData.RotateY = m_RotationYRadian;
				viewData.RotateZ = m_RotationZRadian;
				viewData.Angle = m_Angle;

				viewData.ScaleX = m_ScaleX;
				viewData.ScaleY = m_ScaleY;
				viewData.ScaleZ = m_ScaleZ;

				viewData.TranslateX = m_TranslateX;
				viewData.TranslateY = m_TranslateY;
				viewData.TranslateZ = m_TranslateZ;

				viewData.Distance = m_Distance;

				return viewData;

			}
			set
			{
				// Assigns the fields directly, so no property change notification is raised.
				m_RotationXRadian = value.RotateX;
				m_RotationYRadian = value.RotateY;
				m_RotationZRadian = value.RotateZ;
				m_Angle = value.Angle;

				m_ScaleX = value.ScaleX;
				m_ScaleY = value.ScaleY;
				m_ScaleZ = value.ScaleZ;

				m_TranslateX = value.TranslateX;
				m_TranslateY = value.TranslateY;
				m_TranslateZ = value.TranslateZ;

				m_Distance = value.Distance;
			}
		}
		#endregion

		#region Layers

		/// <summary>Return the ILayerTransformation for the associated ILayer</summary>
		/// <param name="layer">Layer to get transform for</param>
		public ILayerTransformation GetLayerTransform(FENRATRA.Talnedor.ILayer layer)
		{
			if (layer == null)
				return null;

			foreach (ILayerTransformation theLayerTransform in Transforms)
			{
				if (((IMLayerTransformation)theLayerTransform).LayerId == layer.LayerId)
					return theLayerTransform;
			}

			return null;
		}

		/// <summary>Updates the LayerTransforms to add/remove newly added/removed layers</summary>
		private void UpdateTransforms(ObservableCollection<ILayerTransformation> transformsToFill)
		{
			if (transformsToFill == null) return;

			m_LayerTransformList.Clear();

			foreach (LayerTransform incomingLayerTransform in transformsToFill)
			{
				// Each incoming transform is copied through its xml form, so the camera never
				// holds the caller's instances. The copies get the PropertyChanged handler, so
				// later edits to them are logged for undo.
				LayerTransform newLayerTransform = new LayerTransform();
				newLayerTransform.FromXmlString(incomingLayerTransform.ToXmlString());
				newLayerTransform.PropertyChanged += new PropertyChangedEventHandler(LayerTransform_PropertyChanged);
				m_LayerTransformList.Add(newLayerTransform);

			}

			SnapshotLayerState();
		}

		void Layer_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			//if were changed, update the LayerTransformations with the correct name...incase of load file table writes out a layer object then the transformations next, without adding them
			FENRATRA.Talnedor.ILayer layer = sender as Talnedor.ILayer;
			if (layer == null)
				return;

			if (e.PropertyName == "Name")
			{
				foreach (LayerTransform layerTransformation in m_LayerTransformList)
				{
					if (layerTransformation.LayerId == layer.LayerId)
						layerTransformation.LayerName = layer.Name;
				}
			}
		}

		void LayerTransform_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Skip LayerName -- LayerTransformEdits don't know how to create entirely new LayerTransforms, and we don't need to track
			// the layer name for the purpose of Undo.
			if (e.PropertyName != "LayerName")
			{
				if (e.PropertyName == "Visible")
				{
					NotifyPropertyChanged(e.PropertyName);

				}
				else
				{
					NotifyPropertyChanged("Layer Transformations");

				}

				// The returned value is discarded.
				ReflectionSupport.GetPropertyValue(sender, e.PropertyName);

				// Log to undo manager
				LayerTransform layerTransform = sender as LayerTransform;
				if (layerTransform != null && UndoManager.Instance != null && UndoManager.Instance.Enabled)
				{
					try
					{
						// Reads the value recorded before the change; a layer id or property
						// missing from the snapshot throws, and the catch below then drops the
						// undo entry without notice.
						LayerTransformEdit oldEdit = new LayerTransformEdit() { PropertyValue = _layerStateMap[layerTransform.LayerId][e.PropertyName] };
						LayerTransformEdit newEdit = new LayerTransformEdit() { PropertyValue = ReflectionSupport.GetPropertyValue(layerTransform, e.PropertyName) };

						// Test that property has changed
						if (!oldEdit.PropertyValue.Equals(newEdit.PropertyValue))
						{
							// Two different types
							oldEdit.EditType = newEdit.EditType = UndoableEditType.LayerTransform;

							// The propertyname
							oldEdit.LayerId = newEdit.LayerId = layerTransform.LayerId;
							oldEdit.PropertyName = newEdit.PropertyName = e.PropertyName;


							var newvalue = newEdit.PropertyValue == null ? "" : newEdit.PropertyValue;

							UndoManager.Instance?.NewOperation();
							UndoManager.Instance?.ObjectEditBefore(Id, "LayerTransform", oldEdit);
							UndoManager.Instance?.ObjectEditAfter(Id, "LayerTransform", newEdit);
							UndoManager.Instance?.Commit(String.Format("Set {0}.{1} to {2}", layerTransform.LayerName, e.PropertyName, newvalue));
						}

					}
					catch (Exception)
					{
					}
				}

				// Re-snapshots after every change so the next edit compares against the value just
				// set rather than the one from construction.
				SnapshotLayerState();
			}
		}


		private void Layers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			//Change the LayerTransformation to match
			if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
			{
				foreach (ILayer layer in e.NewItems)
				{
					if (layer == null)
						continue;

					layer.PropertyChanged += new PropertyChangedEventHandler(Layer_PropertyChanged);

					LayerTransform layerTransformation = new LayerTransform();
					layerTransformation.LayerId = layer.LayerId;
					layerTransformation.LayerName = layer.Name;
					// Layers added after the camera exists start hidden in this camera, while
					// layers present at construction keep the LayerTransform default.
					layerTransformation.Visible = false;
					layerTransformation.PropertyChanged += new PropertyChangedEventHandler(LayerTransform_PropertyChanged);
					m_LayerTransformList.Add(layerTransformation);
					NotifyPropertyChanged("Visible");
					NotifyPropertyChanged("Layer Transformations");
				}
			}

			else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
			{
				foreach (ILayer layer in e.OldItems)
				{
					if (layer == null)
						continue;

					// Removing from the list inside its own foreach is allowed only because of the
					// break that follows; removing more than one match per layer would throw.
					foreach (LayerTransform layerTransformToRemove in m_LayerTransformList)
					{
						if (layerTransformToRemove.LayerId != layer.LayerId)
							continue;

						layer.PropertyChanged -= new PropertyChangedEventHandler(Layer_PropertyChanged);
						layerTransformToRemove.PropertyChanged -= new PropertyChangedEventHandler(LayerTransform_PropertyChanged);

						m_LayerTransformList.Remove(layerTransformToRemove);
						NotifyPropertyChanged("Layer Transformations");
						break;
					}
				}
			}

			// Runs for every collection action, including ones that are neither Add nor Remove, so
			// the undo baseline always matches the current list.
			SnapshotLayerState();
		}

		/// <summary>
		/// Shows only the layer with the given name and hides all others
		/// </summary>
		/// <param name="layerName">The name of the layer to show</param>
		public void ShowOnlyLayer(string layerName)
		{
			foreach (ILayerTransformation layerTransform in Transforms)
			{
				// Every transform is hidden first, so all layers sharing the name end up visible
				// and the rest hidden.
				layerTransform.Visible = false;

				if (layerTransform.LayerName == layerName)
				{
					layerTransform.Visible = true;
				}
			}
		}

		/// <summary>
		/// Shows or hides the first layer with the given name
		/// </summary>
		/// <param name="layerName">The name of the layer</param>
		/// <param name="visible">True to show the layer, false to hide it</param>
		public void ShowHideLayer(string layerName, bool visible)
		{
			foreach (ILayerTransformation layerTransform in Transforms)
			{
				// Only the first transform with a matching name changes; later duplicates keep
				// their state.
				if (layerTransform.LayerName == layerName)
				{
					layerTransform.Visible = visible;
					return;
				}
			}
		}

		/// <summary>
		/// Shows all layers
		/// </summary>
		public void ShowAllLayers()
		{
			foreach (ILayerTransformation layerTransform in Transforms)
			{
				layerTransform.Visible = true;
			}
		}

		/// <summary>
		/// Hides all layers
		/// </summary>
		public void HideAllLayers()
		{
			foreach (ILayerTransformation layerTransform in Transforms)
			{
				layerTransform.Visible = false;
			}
		}


		/// <summary>
		/// Match camera layers to actual layers in the project
		/// </summary>
		private void CreateLayerTransforms()
		{
			// Requires the project and its Layers to be non null; the constructor calls this
			// before any other setup.
			foreach (ILayer layer in Sym3Project.Layers.Objects)
			{
				if (layer != null)
				{
					layer.PropertyChanged += new PropertyChangedEventHandler(Layer_PropertyChanged);

					LayerTransform camLayer = new LayerTransform();
					camLayer.LayerId = layer.LayerId;
					camLayer.LayerName = layer.Name;
					camLayer.PropertyChanged += new PropertyChangedEventHandler(LayerTransform_PropertyChanged);
					m_LayerTransformList.Add(camLayer);
				}
			}

			// The camera stays subscribed to the project's layer list for its whole life; nothing
			// shown here unsubscribes.
			Sym3Project.Layers.Objects.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Layers_CollectionChanged);

			SnapshotLayerState();
		}

		#endregion

		private void SnapshotLayerState()
		{
			_layerStateMap = new Dictionary<uint, Dictionary<string, object>>();
			foreach (LayerTransform layerTransform in m_LayerTransformList)
			{
				if (layerTransform != null)
				{
					// Only properties marked Browsable are captured, and only those can be
					// compared when logging undo.
					PropertyInfo[] props = typeof(LayerTransform).GetProperties();
					Dictionary<string, object> layerMap = new Dictionary<string, object>();
					foreach (PropertyInfo prop in props)
					{
						if (ReflectionSupport.GetPropertyBrowsable(prop))
						{
							layerMap[prop.Name] = ReflectionSupport.GetPropertyValue(layerTransform, prop.Name);
						}
					}

					_layerStateMap[layerTransform.LayerId] = layerMap;

				}
			}

		}

		public override void ApplyUndoableChange(IUndoableChange change, string propertyName, UndoEditMode mode)
		{
			if (change.EditType == UndoableEditType.LayerTransform)
			{
				if (m_LayerTransformList != null)
				{
					LayerTransformEdit edit = change.GetEdit(mode) as LayerTransformEdit;

					// SingleOrDefault throws if two transforms share a layer id; that exception is
					// not caught here.
					ILayerTransformation layerTransform = m_LayerTransformList.SingleOrDefault(transform => ((IMLayerTransformation)transform).LayerId == edit.LayerId);

					if (layerTransform != null)
					{
						try
						{
							// Errors from setting the property are swallowed, so an undo or redo
							// that cannot be applied leaves the transform unchanged.
							ReflectionSupport.SetPropertyValue(layerTransform, edit.PropertyName, edit.PropertyValue);
						}
						catch (Exception)
						{
						}
					}
				}
			}
			else
			{
				base.ApplyUndoableChange(change, propertyName, mode);
			}
		}

	}

	/// <summary>
	/// Undo support for camera layer transforms
	/// </summary>
	class LayerTransformEdit : IUndoableEdit
	{
		public uint LayerId { get; set; }
		public Object PropertyValue { get; set; }
		public int Index { get; set; }
		public UndoableEditType EditType { get; set; }


		public string PropertyName { get; set; }

		public long SizeInBytes()
		{
			return UndoHelpers.SizeOfObject(LayerId) +
				   UndoHelpers.SizeOfObject(PropertyValue) +
				   UndoHelpers.SizeOfObject(Index) +
				   UndoHelpers.SizeOfObject(EditType) +
				   UndoHelpers.SizeOfObject(PropertyName);
		}
	}
}
