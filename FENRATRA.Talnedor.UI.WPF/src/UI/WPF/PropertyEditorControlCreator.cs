/*
 * Builds property-editor user controls for a type name and caches each one in a Hashtable keyed by
 * that name. GetPropertyUserControl calls AddControl for a missing name. AddControl asks the
 * overridable CreateControlPerType for a control, attaches the current project and stores the
 * control. AttachProject and DetachProject are forwarded to the cached controls that are
 * IProjectable.
 */
namespace FENRATRA.Talnedor.UI.WPF
{
	using FENRATRA;
	using FENRATRA.Talnedor.Attributes;
	using System;
	using System.Collections;
	using System.IO;
	using System.Reflection;
	using System.Windows.Controls;

	public class PropertyEditorControlCreator : IPropertyControlCreator, IProjectable
	{
		#region Variable

		/// <summary>
		/// Null when the attached project does not implement ISym3Project.
		/// </summary>
		private ISym3Project Project;

		#endregion Variable

		public PropertyEditorControlCreator(ISym3BaseEditor editor)
		{
			this.Editor = editor;
			this.HashtableWPFControls = new Hashtable();
		}

		public Hashtable HashtableWPFControls { get; set; }

		public object GetPropertyUserControl(string typeName)
		{
			if (!this.HashtableWPFControls.ContainsKey(typeName))
			{
				this.AddControl(typeName);
			}

			// Checked a second time because AddControl stores nothing when no control can be
			// built; null is then returned, and a later call for the same name tries the build
			// again.
			if (this.HashtableWPFControls.ContainsKey(typeName))
			{
				return this.HashtableWPFControls[typeName];
			}
			return null;
		}

		public bool AttachProject(IBaseProject project)
		{
			// The cast result is kept for controls built later, but the original project object is
			// what gets forwarded to the controls already cached.
			this.Project = project as ISym3Project;

			foreach (var control in this.HashtableWPFControls.Values)
			{
				if (control is IProjectable)
				{
					((IProjectable)control).AttachProject(project);
				}
			}
			return true;
		}

		public bool DetachProject()
		{
			foreach (var control in this.HashtableWPFControls.Values)
			{
				if (control is IProjectable)
				{
					((IProjectable)control).DetachProject();
				}
			}
			return true;
		}

		public IBaseProject BaseProject
		{
			get
			{
				return this.Project;
			}
		}

		public ISym3BaseEditor Editor { get; protected set; }

		/// <summary>
		/// Both creation paths pass this creator as the only constructor argument, so the chosen
		/// type needs a constructor that accepts it. An exception is caught per DLL file during the
		/// scan, but one in the cached-type branch propagates.
		/// </summary>
		public virtual UserControl CreateControlPerType(string typeName)
		{
			// 已存在, 利用自己的 PropertyEditorControlCreator 創建 UserControl
			if (this.HashtableWPFControls.ContainsKey(typeName))
			{
				return Activator.CreateInstance(
						this.HashtableWPFControls[typeName].GetType(),
						new object[] { this })
					as UserControl;
			}

			if (Directory.Exists(ToolApplication.ExecutingPath + "\\Components\\"))
			{
				foreach (var componentFile in Directory.GetFiles(ToolApplication.ExecutingPath + "\\Components\\"))
				{
					if (Path.GetExtension(componentFile).ToLower() != ".dll")
					{
						continue;
					}

					// Only DLLs whose name starts with fenratra.talnedor. and contains ui.wpf are
					// scanned.
					if (!Path.GetFileName(componentFile).ToLower().StartsWith("fenratra.talnedor.")
						|| !Path.GetFileName(componentFile).ToLower().Contains("ui.wpf"))
					{
						continue;
					}

					// A file that fails to load or list its types is reported on the console and
					// the scan moves on; the first non-abstract type whose attribute names
					// typeName ends the scan.
					try
					{
						Assembly a = Assembly.LoadFile(componentFile);
						if (a != null)
						{
							foreach (var type in a.GetTypes())
							{
								if (type.IsAbstract)
								{
									continue;
								}

								var attribute = ToolSym3ReflectionSupport.GetSym3EquipmentUIAttribute(type);

								if (attribute != null && attribute.TypeName == typeName)
								{
									return Activator.CreateInstance(type, 
										new object[] { this }) 
										as UserControl;
								}
							}
						}
					}
					catch (Exception ex)
					{
						Console.WriteLine(ex.Message);
					}
				}
			}

			return null;
		}

		protected void AddControl(string typeName)
		{
			if (this.HashtableWPFControls.ContainsKey(typeName))
			{
				return;
			}

			var control = this.CreateControlPerType(typeName);

			if (control == null)
			{
				return;
			}

			// Needed because AttachProject only reaches controls that are already in the table.
			if (this.Project != null && control is IProjectable)
			{
				((IProjectable)(control)).AttachProject(this.Project);
			}

			this.HashtableWPFControls.Add(typeName, control);
		}
	}
}
