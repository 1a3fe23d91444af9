/*
 * Provides the dockable panel for ProductSchedule equipment and an importer that turns spreadsheet
 * data into schedule components. The panel part mirrors the other equipment panels: a ribbon tool,
 * list columns, guarded creation of new items, and a property control that is attached and
 * detached together with the project. OnImport hands the import off to the editor. ImportSchedules
 * reads every worksheet through Excel interop and collects one ProductSchedule per spreadsheet
 * column. The first cell of each row decides the field it sets or the period time it marks.
 * CreateProductSchedule then writes each new schedule as XML and asks the simulation's
 * FutureObserver to create the component.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FENRATRA;
using FENRATRA.SAF;
using Talnedor=FENRATRA.Talnedor;
using Equipment=FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.Designer.UI
{
	/// <summary>
	/// Map IDockablePanel
	/// </summary>
	public class PanelProductSchedule : UserControlBase, IDockablePanel
    {
        #region ProductSchedule Structure
        /// <summary>
        /// A mutable struct kept in a dictionary by value, so every change must read a copy, modify
        /// it and store it back with profiles[col] = profile, or the edit is lost.
        /// </summary>
        struct ProductSchedule
        {
            public string name;
            public bool enable;
            public int orientation;
            public string shape;
            /// <summary>
            /// Equipment identifiers resolved from the "entry points" cell by FindEntryEquipment.
            /// </summary>
            public List<long> entrys;
            public string destintaion;
            /// <summary>
            /// Periods in row order. While being read, ProductInterval holds the raw product count,
            /// and it becomes ticks per product once the next time row closes the period.
            /// </summary>
            public List<Equipment.IProductSchedulePeriod> periods;
            /// <summary>
            /// Sum of the product counts of every period closed during import.
            /// </summary>
            public int totalProducts;
        }
        #endregion ProductSchedule Structure

		private IRibbonTool m_ribbonTool;
		private ISym3BaseEditor m_editor;
		private System.ComponentModel.IContainer components = null;
		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="editor"></param>
		public PanelProductSchedule(ISym3BaseEditor editor)
		{
			this.m_editor = editor;
			m_ribbonTool = FENRATRA.SAF.Factory.CreateRibbonTool(Key, LanguageService.Instance["StringProductSchedule"],
				 LanguageService.Instance["StringShowHideproductschedulepanel"], ToolType.Tab, ToolSize.Large, "", "StringSimulation",
				 "SimulationManage", Properties.Resources.ProductSchedule_32, Properties.Resources.ProductSchedule_16);

			InitializeComponent();
			Init(UserControlBase.Type.ProductSchedule, 0);
		}
		#endregion Constructor

		#region IDockablePanel Members

		/// <summary>
		/// Need valid license to show this panel
		/// </summary>
		public bool NeedLicense
		{
			get { return true; }
		}

		/// <summary>
		/// Key word
		/// </summary>
		public string Key
		{
			get { return "PanelProductSchedule"; }
		}

		/// <summary>
		/// Set control
		/// </summary>
		public object UIControl
		{
			get { return this; }
		}

		/// <summary>
		/// Default panel docking location
		/// </summary>
		public PanelPosition DefaultLocation
		{
			get { return PanelPosition.Right; }
		}

		/// <summary>
		/// Default floating size
		/// </summary>
		public Size DefaultFloatingSize
		{
			get { return new Size(500, 400); }
		}

		/// <summary>
		/// Default visibility
		/// </summary>
		public bool DefaultVisibility
		{
			get { return false; }
		}

		/// <summary>
		/// Title
		/// </summary>
		public string Title
		{
			get { return "Product Schedule"; }
		}

		/// <summary>
		/// Set RibbonTool
		/// </summary>
		public FENRATRA.SAF.IRibbonTool RibbonTool
		{
			get { return m_ribbonTool; }
		}


		#endregion IDockablePanel Members

		#region IPanel Members

		/// <summary>
		/// Enable panel after document opened
		/// </summary>
		/// <param name="document"></param>
		public void OnDocumentOpened(IDocument document)
		{
			this.Enabled = true;
		}

		/// <summary>
		/// Disable panel after document closed
		/// </summary>
		public void OnDocumentClosed()
		{
			this.Enabled = false;
		}

		/// <summary>
		/// Panel activated
		/// </summary>
		public void Activated()
		{
		}

		/// <summary>
		/// Panel deactivated
		/// </summary>
		public void Deactivated()
		{
		}

		/// <summary>
		/// Panel visiblity changed
		/// </summary>
		public void Shown()
		{

		}

		/// <summary>
		/// Panel visiblity changed
		/// </summary>
		public void Hidden()
		{

		}

		#endregion IPanel Members

        #region Overrides of UserControlDesignerBase

        /// <summary>
        /// A null project is rejected without touching anything. Otherwise the property control is
        /// attached before the base class records the project.
        /// </summary>
        public override bool AttachProject(FENRATRA.IBaseProject project)
        {
            if (project == null)
            {
                return false;
            }
            if (m_PropertyControl != null)
            {
                ((UserControlProductSchedule)(object)m_PropertyControl).AttachProject(project);
            }
            base.AttachProject(project);
            return true;
        }

        /// <summary>
        /// Returns false when no project is attached. Otherwise the property control is detached
        /// before the base class clears its project.
        /// </summary>
        public override bool DetachProject()
        {
            if (m_CurrentProject == null)
            {
                return false;
            }

            if (m_PropertyControl != null)
            {
                ((UserControlProductSchedule)(object)m_PropertyControl).DetachProject();
            }

            base.DetachProject();
            return true;
        }

		/// <summary>
		/// 元件種類名稱
		/// </summary>
		public override string EquipmentTypeName
		{
			get { return "ProductSchedule"; }
		}

        #endregion Overrides of UserControlDesignerBase

        #region Custom Method
		/// <summary>
		/// Adds four columns with typed ColumnType tags, installs the property control and
		/// enabled/disabled icons, and calls base.Init last, as in the other panels.
		/// </summary>
		public override void Init(UserControlBase.Type type, int defaultComponentControlMode)
		{
			Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn column;
			column = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn();
			column.Key = "TotalProducts";
			column.Text = "Total Products";
			column.Tag = new UserControlBase.ColumnType("int");
			ultraListViewComponentList.SubItemColumns.Add(column);

			column = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn();
			column.Key = "StartTime";
			column.Text = "Start Time";
			column.Tag = new UserControlBase.ColumnType("time");
			ultraListViewComponentList.SubItemColumns.Add(column);

			column = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn();
			column.Key = "EndTime";
			column.Text = "End Time";
			column.Tag = new UserControlBase.ColumnType("time");
			ultraListViewComponentList.SubItemColumns.Add(column);

			column = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn();
			column.Key = "EntryComponents";
			column.Text = "Entry Equipment";
			column.Tag = new UserControlBase.ColumnType("itemList");
			ultraListViewComponentList.SubItemColumns.Add(column);

			m_PropertyControl = new UserControlProductSchedule();
			m_PropertyControl.Init(this);
			m_Title = "Product Schedule Manager";

			m_ImageDisplay = new ImageDisplay();
			m_ImageDisplay.StateName = "Enabled";
			Dictionary<string, Image> imageMap = new Dictionary<string, Image>();
			// Image 0 is shown when Enabled is false and image 1 when it is true; the indices
			// match the keys set in InitializeComponent.
			imageMap.Add(false.ToString(), imageList1.Images[0]);
			imageMap.Add(true.ToString(), imageList1.Images[1]);
			m_ImageDisplay.StateValueToImageMap = imageMap;

			base.Init(type, defaultComponentControlMode);
		}

		/// <summary>
		/// Copies an existing component into a new ProductSchedule, using the same guard chain and
		/// refresh flag as OnNew.
		/// </summary>
		public override void CreateByComponent(long id)
		{
			if (m_CurrentProject == null)
			{
                return;
			}
			if (m_CurrentProject.Equipment == null)
			{
				return;
			}

			IBaseEquipment equipment = m_CurrentProject.Equipment.GetByIdentifier(id) as IBaseEquipment;
			if (equipment == null)
			{
				return;
			}

			if (!CheckDirty())
			{
				return;
			}

			m_NeedsRefresh = true;
			m_CurrentProject.Equipment.NewFromComponent("ProductSchedule", equipment);
		}

		protected override void OnNew()
		{
			if (m_CurrentProject == null)
			{
				return;
			}
			if (m_CurrentProject.Equipment == null)
			{
				return;
			}

			if (!CheckDirty())
			{
				return;
			}

			m_NeedsRefresh = true;
			m_CurrentProject.Equipment.New("ProductSchedule");
		}

		/// <summary>
		/// After the usual project, equipment and CheckDirty guards, the editor does the actual
		/// import. m_editor must also implement ISym3DesignerEditor, otherwise the cast throws
		/// InvalidCastException.
		/// </summary>
		protected override void OnImport()
		{
			if (m_CurrentProject == null)
			{
				return;
			}
			if (m_CurrentProject.Equipment == null)
			{
				return;
			}

			if (!CheckDirty())
			{
				return;
			}

			m_NeedsRefresh = true;
            ((ISym3DesignerEditor)m_editor).ActionImportSchedules();
		
		}

		protected override bool IsValidComponentType(IBaseEquipment component)
		{
			return component.TypeName == "ProductSchedule";
		}

        protected override string GetComponentInterface()
        {
            // Returns the interface name IItemSchedule, which differs from the equipment type name
            // "ProductSchedule".
            return "FENRATRA.Talnedor.IItemSchedule";
        }
        #endregion Custom Method

        #region Import Product Schedule
		/// <summary>
		/// Opens the workbook in a new Excel instance, passing Type.Missing for every optional
		/// parameter. Each worksheet's used range is read as a 2-D array of values. Rows are
		/// interpreted by their first cell and columns become schedules, and the schedules gathered
		/// from each sheet are created before the next sheet is read. Excel is then closed without
		/// saving and its COM objects are released.
		/// </summary>
		private void ImportSchedules(string filename)
		{
			Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
			Microsoft.Office.Interop.Excel.Workbook workbook = excelApp.Workbooks.Open(filename, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);

			foreach (Microsoft.Office.Interop.Excel.Worksheet sheet in workbook.Worksheets)
			{
				Microsoft.Office.Interop.Excel.Range range = sheet.UsedRange;
				System.Array values = (System.Array)range.Value2;
				if (values != null)
				{
					// Keyed by column index and rebuilt for each sheet, so schedules on different
					// sheets never merge.
					Dictionary<int, ProductSchedule> profiles = new Dictionary<int, ProductSchedule>();
					for (int row = values.GetLowerBound(0); row <= values.GetUpperBound(0); row++)
					{
						// Per row, this holds one of three things: null (row ignored), a
						// lower-case label string, or a boxed long tick offset for a time row.
						object blockType = null;
						for (int col = values.GetLowerBound(1); col <= values.GetUpperBound(1); col++)
						{
							object obj = values.GetValue(row, col);
							if (obj != null)
							{
								if (col == values.GetLowerBound(1))
								{
									if (obj is double)
									{
										// A number in the first cell is read as an Excel
										// time-of-day fraction, and values outside 0..1 make the
										// row ignored.
										if ((double)obj < 0.0 || (double)obj > 1.0)
										{
											blockType = null;
										}
										else
										{
											// Converts the day fraction to a tick offset from
											// midnight. For example, 0.25 → 6 hours →
											// 216,000,000,000 ticks (100 ns each).
											blockType = new DateTime().AddHours((double)obj * 24.0).Ticks - new DateTime().Ticks;
										}
									}
									else
									{
										// Labels are compared in lower case, so "Schedule Name"
										// and "SCHEDULE NAME" both match.
										string s = obj.ToString().ToLower();
										if (s == "schedule name" || s == "enabled" || s == "orientation" || s == "shape" || s == "entry points" || s == "destinations")
										{
											blockType = s;
										}
										else
											blockType = null;
									}
								}
								else
								{
									// Each non-empty cell in a "schedule name" row starts a fresh
									// profile with defaults for its column, replacing any profile
									// already in that column.
									if (blockType != null && blockType.ToString() == "schedule name")
									{
										ProductSchedule profile = new ProductSchedule();
										profile.name = obj.ToString();
										profile.enable = false;
										profile.orientation = 1;
										profile.shape = "";
										profile.totalProducts = 0;
										profiles[col] = profile;
										continue;
									}

									// All other rows only affect columns that already have a named
									// profile.
									if (blockType != null && profiles.ContainsKey(col))
									{
										if (blockType is long)
										{
											ProductSchedule profile = profiles[col];
											if (profile.periods == null)
												profile.periods = new List<Equipment.IProductSchedulePeriod>();

											if (profile.periods.Count > 0)
											{
												Equipment.IProductSchedulePeriod previous = profile.periods[profile.periods.Count - 1];
												// A time of 0 that follows an earlier period is read
												// as 24:00 (864,000,000,000 ticks), so a trailing
												// midnight row can close the day's last period.
												if ((long)blockType == 0)
													blockType = new System.DateTime().AddDays(1.0).Ticks - new System.DateTime().Ticks;

												// A time at or before the previous period's start is
												// skipped, so no period is closed or opened for this
												// cell.
												if ((long)blockType <= previous.StartTime)
													continue;

												// Closes the previous period at this row's time. Its
												// raw count is added to totalProducts and then
												// replaced by the spacing between products. For
												// example, 06:00–08:00 with 4 products adds 4 to the
												// total and gives an interval of 72,000,000,000 / 4
												// = 18,000,000,000 ticks (30 minutes).
												previous.EndTime = (long)blockType;
												long interval = previous.ProductInterval;
												if (interval > 0)
												{
													profile.totalProducts += Convert.ToInt32(interval);
													interval = (previous.EndTime - previous.StartTime) / interval;
													previous.ProductInterval = interval;
												}
												profile.periods[profile.periods.Count - 1] = previous;
											}

											//make new period
											Equipment.IProductSchedulePeriod period = new Equipment.ProductSchedulePeriod();
											period.StartTime = (long)blockType;
											period.ProductInterval = 0;
											long interval2 = 0;
											// A cell that isn't a whole number leaves the product
											// count at 0.
											if (long.TryParse(obj.ToString(), out interval2))
												period.ProductInterval = interval2;

											profile.periods.Add(period);
											profiles[col] = profile;
										}
										else
										{
											switch (blockType as string)
											{
												case "enabled":
													{
														ProductSchedule profile = profiles[col];
														// Enabled only when the cell's text is "true" in any
														// case; anything else stays false.
														profile.enable = obj.ToString().ToLower() == "true";
														profiles[col] = profile;
													}
													break;
												case "orientation":
													{
														ProductSchedule profile = profiles[col];
														// "randomised" maps to orientation 0, and any other
														// text maps to 1, which is also the default.
														profile.orientation = (obj.ToString().ToLower() == "randomised" ? 0 : 1);
														profiles[col] = profile;
													}
													break;
												case "shape":
													{
														ProductSchedule profile = profiles[col];
														profile.shape = obj.ToString();
														profiles[col] = profile;
													}
													break;
												case "entry points":
													{
														ProductSchedule profile = profiles[col];
														profile.entrys = FindEntryEquipment(obj.ToString());
														profiles[col] = profile;
													}
													break;
												case "destinations":
													{
														ProductSchedule profile = profiles[col];
														profile.destintaion = obj.ToString();
														profiles[col] = profile;
													}
													break;
											}
										}
									}
								}
							}
						}
					}

					// Creates the schedules collected from this sheet before moving on to the next
					// one.
					CreateProductSchedule(profiles.Values);
				}
			}

			// Closes without saving and quits Excel before releasing the interop objects, so no
			// Excel process is left holding the file.
			workbook.Close(false, System.Type.Missing, System.Type.Missing);
			excelApp.Quit();
			ReleaseMarshallObject(workbook);
			ReleaseMarshallObject(excelApp);
			workbook = null;
			excelApp = null;
		}

		/// <summary>
		/// Splits the text on commas, trims each name and looks it up in the project's equipment.
		/// Names that don't resolve are dropped silently. For example, "Belt1, Belt2" returns the
		/// identifiers of both items if they exist.
		/// </summary>
		private List<long> FindEntryEquipment(string entrys)
		{
			List<long> es = new List<long>();

			foreach (string fs in entrys.Split(','))
			{
				IBaseEquipment equipment = m_CurrentProject.Equipment.Get(fs.Trim()) as IBaseEquipment;
				if (equipment != null)
				{
					es.Add(equipment.Identifier);
				}
			}
			return es;
		}

		/// <summary>
		/// Does nothing unless a project, a SimulationContext and its FutureObserver are all
		/// available. Any schedule whose name already exists as ProductSchedule equipment is
		/// skipped, so importing again never duplicates one.
		/// </summary>
		private void CreateProductSchedule(ICollection<ProductSchedule> list)
		{
			if (list == null)
			{
				return;
			}

			if (m_CurrentProject == null)
			{
				return;
			}

			if (SimulationContext == null)
			{
				return;
			}

			if (SimulationContext.FutureObserver == null)
			{
				return;
			}

			foreach (ProductSchedule ps in list)
			{
				if (m_CurrentProject.Equipment.GetByType("ProductSchedule", ps.name) as IBaseEquipment != null)
				{
					continue;
				}

				// The name is escaped with SecurityElement.Escape, so quotes, ampersands and angle
				// brackets cannot break the attribute.
				string xml = string.Format("<Component3D type=\"ProductSchedule\" name=\"{0}\">\n", System.Security.SecurityElement.Escape(ps.name));

				{
					ToolXmlFormatterHelper profileFormatter = new ToolXmlFormatterHelper();
					if (ps.entrys != null && ps.entrys.Count > 0)
					{
						profileFormatter.AddList("EntryComponents", ps.entrys);
					}
					xml += profileFormatter.ToString();
				}

				xml += "<SchedulePeriods>";
				// Merges consecutive periods with equal intervals by stretching the earlier one's
				// EndTime. An Item is written only when the interval changes. For example,
				// intervals 10, 10, 20 produce one Item covering the first two periods, and the
				// third becomes the current run.
				if (ps.periods != null && ps.periods.Count > 0)
				{
					Equipment.IProductSchedulePeriod previous = null;
					foreach (Equipment.IProductSchedulePeriod period in ps.periods)
					{
						if (previous != null)
						{
							if ((double)period.ProductInterval == (double)previous.ProductInterval)
							{
								previous.EndTime = period.EndTime;
							}
							else
							{
								xml += "<Item>";
								xml += string.Format("<StartTime>{0}</StartTime>", previous.StartTime);
								xml += string.Format("<EndTime>{0}</EndTime>", previous.EndTime);
								xml += string.Format("<ProductInterval>{0}</ProductInterval>", (long)previous.ProductInterval);
								xml += "</Item>";
								previous = period;
							}
						}
						else
						{
							previous = period;
						}

					}
				}
				xml += "</SchedulePeriods>";

				{

					ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();
					helper = new ToolXmlFormatterHelper();
					// ProfileType is always 2 for imported schedules.
					helper.AddElement("ProfileType", 2);
					helper.AddElement("TotalProducts", ps.totalProducts);
					helper.AddElement("IsEnabled", (ps.enable ? 1 : 0));
					// DestinationName is written only when the destination differs from the empty
					// string.
					if (ps.destintaion != "")
					{
						helper.AddElement("DestinationName", ps.destintaion);
					}
					helper.AddElement("ProductOrientation", ps.orientation);
					helper.AddElement("ProductShape", ps.shape);

					xml += helper.ToString();
				}
				xml += "</Component3D>\n";

				// Passes the finished XML to the simulation observer to create the component.
				SimulationContext.FutureObserver.CreateComponent(false, "ProductSchedule", ps.name, 0, xml);
			}
		}

		private void ReleaseMarshallObject(object obj)
		{
			try
			{
				// Only COM objects have a reference count to release (the workbook reader is not one).
				if (System.Runtime.InteropServices.Marshal.IsComObject(obj))
					System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
				obj = null;
			}
			catch (Exception ex)
			{
				obj = null;
				MessageBox.Show("Unable to release the Object " + ex.ToString());
			}
			finally
			{
				// The collection runs in finally, so it happens whether the release succeeded or
				// failed.
				GC.Collect();
			}
		}
        #endregion Import Product Schedule

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets up a single-selection, full-row list. It loads two blank state images into
		/// imageList1, and their order must match the index 0/1 mapping used in Init.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PanelProductSchedule));
			((System.ComponentModel.ISupportInitialize)(this.ultraListViewComponentList)).BeginInit();
			this.SuspendLayout();
			// 
			// ultraListViewComponentList
			// 
			this.ultraListViewComponentList.ItemSettings.HideSelection = false;
			this.ultraListViewComponentList.ItemSettings.SelectionType = Infragistics.Win.UltraWinListView.SelectionType.Single;
			this.ultraListViewComponentList.MainColumn.Text = "Name";
			this.ultraListViewComponentList.Size = new System.Drawing.Size(383, 118);
			this.ultraListViewComponentList.ViewSettingsDetails.FullRowSelect = true;
			// 
			// imageList1
			// 
			this.imageList1.Images.AddStrip(global::FENRATRA.Resources.SharedResources.Blank("PanelProductSchedule.imageList1", 32, 16)); // no .resx: blank state images
			this.imageList1.Images.SetKeyName(0, "MT2_16x16.png");
			this.imageList1.Images.SetKeyName(1, "MT1_16x16.png");
			// 
			// PanelProductSchedule
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "PanelProductSchedule";
			this.Size = new System.Drawing.Size(383, 289);
			((System.ComponentModel.ISupportInitialize)(this.ultraListViewComponentList)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
