using System;
using System.Collections;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.UI
{
	/// <summary>
	/// Shows and edits the properties of the selection. The property views are WPF panels held by
	/// a UserControlPropertiesHolder; the holder is made (by the factory the editor gives) the
	/// first time a selection is shown, so nothing of WPF loads before a property view is asked
	/// for. Where WPF cannot load (Mono has none) the selection is shown in a property grid.
	/// </summary>
	public class PanelPropertyEditor : DockablePanel
	{
		private readonly Func<object> m_createHolder;
		private object m_holder;
		private bool m_holderFailed;
		private PropertyGrid m_grid;
		/// <summary>Each shown object's value of the selected row's property, the old value of an edit there.</summary>
		private object[] m_oldValues = new object[0];

		public PanelPropertyEditor(ISym3BaseEditor editor, Func<object> createHolder)
			: base(editor, "PanelPropertyEditor", "Properties", PanelPosition.Right, true)
		{
			m_createHolder = createHolder;
		}

		/// <summary>The objects shown.</summary>
		public object[] SelectedObjects { get; private set; } = new object[0];

		/// <summary>The property grid used in place of the WPF views, once made.</summary>
		public PropertyGrid PropertyGrid { get { return m_grid; } }

		public void Show(IEnumerable objects)
		{
			SelectedObjects = objects == null ? new object[0] : objects.Cast<object>().ToArray();
			if (m_holder == null && !m_holderFailed && m_createHolder != null)
			{
				try
				{
					m_holder = m_createHolder();
					Controls.Add(HostHolder(m_holder));
				}
				catch (Exception ex)
				{
					m_holder = null;
					m_holderFailed = true;
					Editor?.LogInfo("Property views are shown in a property grid: " + ex.Message);
				}
			}
			if (m_holder != null)
			{
				ShowInHolder(m_holder, SelectedObjects);
				return;
			}
			if (m_grid == null)
			{
				m_grid = new PropertyGrid { Name = "propertyGrid", Dock = DockStyle.Fill };
				m_grid.PropertyValueChanged += (sender, e) => RecordEdit(e);
				m_grid.SelectedGridItemChanged += (sender, e) => KeepOldValues();
				Controls.Add(m_grid);
			}
			m_grid.SelectedObjects = SelectedObjects;
			KeepOldValues();
		}

		/// <summary>
		/// Keeps the values the selected row shows; the grid reports an edit only once the value is
		/// set (Mono's PropertyValueChangedEventArgs.OldValue holds the new value).
		/// </summary>
		private void KeepOldValues()
		{
			string property = m_grid.SelectedGridItem?.PropertyDescriptor?.Name;
			m_oldValues = SelectedObjects.Select(o => ReflectionSupport.GetPropertyValue(o, property)).ToArray();
		}

		/// <summary>An edit made in the grid becomes one undo step, as the property views make it.</summary>
		private void RecordEdit(PropertyValueChangedEventArgs e)
		{
			var undo = FENRATRA.Undo.UndoManager.Instance;
			string property = e.ChangedItem?.PropertyDescriptor?.Name;
			if (undo == null || property == null) return;
			undo.NewOperation();
			for (int i = 0; i < SelectedObjects.Length; i++)
				(SelectedObjects[i] as BaseObject)?.TrackUndoChange(property, m_oldValues[i], e.ChangedItem.Value);
			undo.Commit("Set " + property);
			KeepOldValues();
		}

		public void Clear()
		{
			Show(null);
		}

		public override void OnDocumentClosed()
		{
			Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Control HostHolder(object holder)
		{
			return new System.Windows.Forms.Integration.ElementHost { Dock = DockStyle.Fill, Child = (System.Windows.UIElement)holder };
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ShowInHolder(object holder, object[] objects)
		{
			var propertiesHolder = (FENRATRA.Talnedor.UI.WPF.UserControlPropertiesHolder)holder;
			if (objects.Length == 0)
				propertiesHolder.Clear();
			else
				propertiesHolder.Show(objects);
		}
	}
}
