/*
 * Code-behind for a conveyor geometry panel. It sets localized labels, shows the selected
 * conveyor's sections in a grid, and adds or removes sections from buttons. Every change is
 * wrapped in a pair of MakeUndoableEdit snapshots, one before and one after, and both are sent out
 * in an OperationCompleteEvent. For button edits both snapshots are taken inside the click
 * handler. For edits made in the grid, the before snapshot is taken in DataGrid_GotFocus and the
 * after snapshot in Grid_OperationComplete, so focus must come first. AfterSourceChange must have
 * set m_ItemSource before either button has anything to work on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Conveyors
{
	/// <summary>
	/// Interaction logic for ConveyorsPartGeometry.xaml
	/// </summary>
    [CLSCompliant(false)]
	public partial class ConveyorsPartGeometry : UserControlBase
	{
        public ConveyorsPartGeometry()
		{
			this.InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            expSize.Header = LanguageService.Instance["StringSize"];
            tbHeight.Text = LanguageService.Instance["StringHeight"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbLength.Text = LanguageService.Instance["StringLength"];
            tbArc.Text = LanguageService.Instance["StringArc"];
            tbRadius.Text = LanguageService.Instance["StringRadius"];

            expSections.Header = LanguageService.Instance["StringSections"];
            buttonAdd.ToolTip = LanguageService.Instance["StringAddSection"];
            buttonRemove.ToolTip = LanguageService.Instance["StringRemoveSection"];
            // Headers are set by display index, which assumes the columns are shown in the order
            // length, arc, direction, tilt.
            dataGrid.ColumnFromDisplayIndex(0).Header = LanguageService.Instance["StringLength"];
            dataGrid.ColumnFromDisplayIndex(1).Header = LanguageService.Instance["StringArc"];
            dataGrid.ColumnFromDisplayIndex(2).Header = LanguageService.Instance["StringDirection"];
            dataGrid.ColumnFromDisplayIndex(3).Header = LanguageService.Instance["StringTilt"];

            expSidePanel.Header = LanguageService.Instance["StringSidePanel"];
            tbSPHeight.Text = LanguageService.Instance["StringHeight"];
            tbSPWidth.Text = LanguageService.Instance["StringWidth"];

            expCutoffAngle.Header = LanguageService.Instance["StringCutoffAngle"];
            tbBegin.Text = LanguageService.Instance["StringBegin"];
            tbEnd.Text = LanguageService.Instance["StringEnd"];
        }

        /// <summary>
        /// Holds the collection returned by the conveyor's Sections property. The grid shows this
        /// collection, and both buttons add to or remove from it directly.
        /// </summary>
        ObservableCollection<ISorterSection> m_ItemSource;
        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            IBaseConveyor conveyor = (FirstObject as IBaseConveyor);
            // If the first object is not a conveyor, m_ItemSource and the grid keep whatever they
            // held before.
            if (conveyor == null) return;

            m_ItemSource = conveyor.Sections;
            dataGrid.ItemsSource = m_ItemSource;
        }


        const string SectionsName = "Sections";
        
        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            IBaseConveyor conveyor = (FirstObject as IBaseConveyor);
            if (conveyor == null) return;
            if (m_ItemSource == null)return;

            // The snapshot is taken before the list changes, so undo can bring back the earlier
            // sections.
            IUndoableEdit undoableEditBefore = conveyor.MakeUndoableEdit(SectionsName, m_ItemSource);
            OperationCompleteEvent opEvent = new OperationCompleteEvent(SectionsName, conveyor, undoableEditBefore, null);
            
            // A new section has a length of 10, converted to the current distance unit, and all
            // other values set to zero.
            Section newSection = new Section(Sym3DistanceUnit.ConvertToCurrentUnit(10), 0, 0, 0, 0);
            if (m_ItemSource.Count > 0)
            {
                // The direction continues from the last section. For example, a last section with
                // Direction 90 and Arc 45 gives the new section a Direction of 135.
                newSection.Direction = m_ItemSource[m_ItemSource.Count - 1].Direction + m_ItemSource[m_ItemSource.Count - 1].Arc;
            }
            m_ItemSource.Add(newSection);

            opEvent.After = conveyor.MakeUndoableEdit(SectionsName, m_ItemSource);
            this.RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, opEvent));

        }

        private void buttonRemove_Click(object sender, RoutedEventArgs e)
        {
            IBaseConveyor conveyor = (FirstObject as IBaseConveyor);
            if (conveyor == null) return;

            // The selection is copied first, because removing items from the grid's source changes
            // SelectedItems while it would still be enumerated.
            List<Object> selecteds = new List<object>();

            foreach (Object item in this.dataGrid.SelectedItems)
            {
                selecteds.Add(item);
            }

            IUndoableEdit undoableEditBefore = conveyor.MakeUndoableEdit(SectionsName, m_ItemSource);
            OperationCompleteEvent opEvent = new OperationCompleteEvent(SectionsName, conveyor, undoableEditBefore, null);

            // Each selected item is cast to Section.
            foreach (Section section in selecteds)
            {
                // At least one section is always left. Selecting all three of three sections
                // removes the first two in selection order and keeps the last.
                if (m_ItemSource.Count > 1)
                {
                    m_ItemSource.Remove(section);
                }
            }

            opEvent.After = conveyor.MakeUndoableEdit(SectionsName, m_ItemSource);
            this.RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, opEvent));
        }

        private void Grid_OperationComplete(object sender, RoutedEventArgs e)
        {
            // Marking the grid's event handled stops it here. It is replaced by one that carries
            // the sections snapshots.
            e.Handled = true;
            IBaseConveyor conveyor = (FirstObject as IBaseConveyor);
            if (conveyor != null)
            {
                IUndoableEdit undoableEditAfter = conveyor.MakeUndoableEdit(SectionsName, m_ItemSource);
                // The before snapshot comes from DataGrid_GotFocus and is null if the grid never
                // had focus with a conveyor selected.
                OperationCompleteEvent opEvent = new OperationCompleteEvent(SectionsName, conveyor, m_undoableEditBefore, undoableEditAfter);
                this.RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, opEvent));
            }

        }


        IUndoableEdit m_undoableEditBefore;
        private void DataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            // This is null when the first object is not a conveyor.
            m_undoableEditBefore = (FirstObject as IBaseConveyor)?.MakeUndoableEdit(SectionsName, m_ItemSource);
        }
    }
}
