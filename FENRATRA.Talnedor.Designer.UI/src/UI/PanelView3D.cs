using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.UI
{
	/// <summary>
	/// The surface a 3D view renders on. Once it has a window, a project and a view, it asks the
	/// project for the view's renderer window (IMView3D) on its handle. Mouse moves report the
	/// coordinates under the cursor, clicks pick the equipment under it, and the drag, catch and
	/// release calls hand products and equipment to the view.
	/// </summary>
	public class PanelView3D : Panel, IProjectable, IView3DControl
	{
		public delegate void CoordinatesUpdatedHandler(int x, int y, double wx, double wy, double wz, double cx, double cy, double cz);
		public delegate void EquipmentPickedHandler(string name, string typeName);

		private ISym3Project m_project;
		private IView3D m_view3D;
		private IMComponent3D m_caughtProduct;
		private IMComponent3D m_heldEquipment;
		private bool m_dragMode;

		public PanelView3D()
		{
			Name = "panelView3D";
			BackColor = Color.Black;
			Dock = DockStyle.Fill;
		}

		public event CoordinatesUpdatedHandler CoordinatesUpdated;
		public event EquipmentPickedHandler EquipmentPicked;

		public ISym3BaseEditor Editor { get; set; }

		/// <summary>True while a drag draws a box to select in (rather than moving the camera).</summary>
		public bool SelectionByBoxMode { get; set; }

		/// <summary>When true a right click shows no context menu.</summary>
		public bool IsContextualMenuDisabled { get; set; }

		public bool CtrlDragMode { get; private set; }
		public bool CtrlShiftDragMode { get; private set; }

		public IView3D View3D
		{
			get { return m_view3D; }
			set
			{
				m_view3D = value;
				if (m_view3D != null)
					BackColor = m_view3D.BackgroundColor;
				CreateManagedView();
			}
		}

		private IMView3D ManagedView
		{
			get { return m_view3D == null ? null : m_view3D.ManagedView; }
		}

		public bool AttachProject(IBaseProject project)
		{
			m_project = project as ISym3Project;
			CreateManagedView();
			return m_project != null;
		}

		public bool DetachProject()
		{
			m_project = null;
			return true;
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			CreateManagedView();
		}

		private void CreateManagedView()
		{
			if (m_project == null || m_view3D == null || m_view3D.ManagedView != null || !IsHandleCreated || m_project.Is3dDisable)
				return;
			m_view3D.ManagedView = m_project.CreateOpenGLView(Handle, m_view3D.ViewType, m_view3D.Name, true);
			m_view3D.UpdateView();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			IMView3D view = ManagedView;
			if (view == null)
				return;
			if (m_dragMode && m_caughtProduct != null)
				view.DragProduct(m_caughtProduct, e.X, e.Y);
			double wx = -1.0, wy = -1.0, wz = -1.0, cx = 0, cy = 0, cz = 0;
			IMComponent3D component = view.Pick(e.X, e.Y);
			if (component != null)
			{
				view.GetPickedPoint(out wx, out wy, out wz);
				view.GetPickedPointLocalCoordinates(component, out cx, out cy, out cz);
			}
			CoordinatesUpdated?.Invoke(e.X, e.Y, wx, wy, wz, cx, cy, cz);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			Focus();
			if (e.Button == MouseButtons.Right)
			{
				if (!IsContextualMenuDisabled && ContextMenuStrip != null)
					ContextMenuStrip.Show(this, e.Location);
				return;
			}
			IBaseEquipment equipment = GetEquipment(e.X, e.Y) as IBaseEquipment;
			if (equipment == null)
				return;
			EquipmentPicked?.Invoke(equipment.Name, equipment.TypeName);
			Editor?.ActionLocateObjectInProjectExplorer(new List<IBaseObject> { equipment });
		}

		public void StartDragMode() { m_dragMode = true; }
		public void StopDragMode() { m_dragMode = false; }
		public void StartCtrlDragMode() { CtrlDragMode = true; }
		public void StopCtrlDragMode() { CtrlDragMode = false; }
		public void StartCtrlShiftDragMode() { CtrlShiftDragMode = true; }
		public void StopCtrlShiftDragMode() { CtrlShiftDragMode = false; }

		public bool CatchProduct(int x, int y)
		{
			IMView3D view = ManagedView;
			IMComponent3D component = view == null ? null : view.Pick(x, y);
			if (component == null || component.TypeName != "Product")
				return false;
			m_caughtProduct = component;
			view.CatchProduct(component, x, y);
			return true;
		}

		public void MoveProduct(int x, int y)
		{
			if (m_caughtProduct != null)
				ManagedView?.DragProduct(m_caughtProduct, x, y);
		}

		public void ReleaseProduct(int x, int y)
		{
			if (m_caughtProduct != null)
				ManagedView?.ReleaseProduct(m_caughtProduct, x, y);
			m_caughtProduct = null;
		}

		public IBaseObject GetEquipment(int x, int y)
		{
			IMComponent3D component = ManagedView?.Pick(x, y);
			if (component == null || m_project == null || m_project.Equipment == null)
				return null;
			return m_project.Equipment.GetByIdentifier(component.ID);
		}

		public bool DuplicateAndHoldEquipment(int x, int y)
		{
			IBaseEquipment equipment = GetEquipment(x, y) as IBaseEquipment;
			if (equipment == null)
				return false;
			IBaseEquipment copy = m_project.Equipment.Duplicate(equipment.Identifier);
			if (copy == null || copy.ManagedComponent3D == null)
				return false;
			m_heldEquipment = copy.ManagedComponent3D;
			ManagedView.HoldEquipment(new List<IMComponent3D> { m_heldEquipment }, x, y);
			return true;
		}

		public void ReleaseEquipment(int x, int y)
		{
			IMView3D view = ManagedView;
			if (m_heldEquipment == null || view == null)
				return;
			double wx, wy, wz;
			view.PlaneIntersect(x, y, out wx, out wy, out wz);
			view.ReleaseEquipment(m_heldEquipment, x, y, wx, wy, wz);
			m_heldEquipment = null;
		}

		/// <summary>
		/// Zooms to the equipment (when one is given) and writes what the view shows to the file,
		/// as a PNG image.
		/// </summary>
		public void TakeScreenshot(IBaseEquipment equipment, string fullPathImageFile)
		{
			if (equipment != null && equipment.ManagedComponent3D != null)
				ManagedView?.ZoomToComponents(new List<IMComponent3D> { equipment.ManagedComponent3D });
			using (var bitmap = new Bitmap(Math.Max(1, Width), Math.Max(1, Height)))
			{
				DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
				bitmap.Save(fullPathImageFile, ImageFormat.Png);
			}
		}
	}
}
