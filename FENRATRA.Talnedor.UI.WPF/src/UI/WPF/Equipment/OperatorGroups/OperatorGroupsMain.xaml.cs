/*
 * Lets the user edit three equipment lists of the selected operator group through the editor's
 * equipment editor. Each button handler checks for a view model, a selected operator group and an
 * editor, then calls OpenEquipmentEditor. That method snapshots the list as an XML string before
 * and after the editor call and, if the two differ, raises an OperationCompleteEvent holding undo
 * edits for both states.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using FENRATRA;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Controls;
using FENRATRA.Talnedor.UI.WPF.Shared;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;


namespace FENRATRA.Talnedor.UI.WPF.Equipment.OperatorGroups
{
    /// <summary>
    /// Interaction logic for OperatorGroupsMain.xaml
    /// </summary> 
    public partial class OperatorGroupsMain : UserControlBase
    {
        public OperatorGroupsMain(ISym3BaseEditor editor)
            : base()
        {
            InitializeComponent();
            // The view model is created here and every handler reads it back from DataContext; if
            // DataContext held another type, the handlers would return early.
            this.DataContext = new ViewModelOperatorGroup(editor);
        }

        void Button_Click_HandleFrom(Object sender, RoutedEventArgs e)
        {
            var viewModelOperatorGroup = this.DataContext as ViewModelOperatorGroup;
            if (viewModelOperatorGroup == null)
                return;

            // Only the first selected entity is used; if it is not an IOperatorGroup the handler
            // does nothing.
            IOperatorGroup operatorGroup = viewModelOperatorGroup.SelectedEntities[0] as IOperatorGroup;
            if (operatorGroup == null)
                return;

            if (viewModelOperatorGroup.Editor == null)
                return;

            OpenEquipmentEditor(operatorGroup, "Transport Interface", nameof(operatorGroup.HandleFrom));
        }

        void Button_Click_MoveTo(Object sender, RoutedEventArgs e)
        {
            var viewModelOperatorGroup = this.DataContext as ViewModelOperatorGroup;
            if (viewModelOperatorGroup == null)
                return;

            IOperatorGroup operatorGroup = viewModelOperatorGroup.SelectedEntities[0] as IOperatorGroup;
            if (operatorGroup == null)
                return;

            if (viewModelOperatorGroup.Editor == null)
                return;

            OpenEquipmentEditor(operatorGroup, "Transport Interface", nameof(operatorGroup.MoveTo));
        }

        void Button_Click_XRayMachine(Object sender, RoutedEventArgs e)
        {
            var viewModelOperatorGroup = this.DataContext as ViewModelOperatorGroup;
            if (viewModelOperatorGroup == null)
                return;

            IOperatorGroup operatorGroup = viewModelOperatorGroup.SelectedEntities[0] as IOperatorGroup;
            if (operatorGroup == null)
                return;

            if (viewModelOperatorGroup.Editor == null)
                return;


            OpenEquipmentEditor(operatorGroup, "FENRATRA.Talnedor.IXRayMachine.1", nameof(operatorGroup.XRayMachines));
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            if (CurrentEditor != null && CurrentEditor.Project != null)
            {
                // Fills the rule selector with the project's equipment filtered by the rule
                // interface; it is set only when both an editor and its project are present,
                // otherwise the previous source stays.
                adapterRule.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("FENRATRA.IRule.1", false);
            }
        }

        void OpenEquipmentEditor(IOperatorGroup operatorGroup, string interfaceDesc, string propertyName)
        {
            var viewModelOperatorGroup = this.DataContext as ViewModelOperatorGroup;
            // The property is read by name through reflection, so propertyName must name a member
            // whose value is a List<IBaseEquipment>; any other type gives null here.
            List<IBaseEquipment> beforeState = FENRATRA.ReflectionSupport.GetPropertyValue(operatorGroup, propertyName) as List<IBaseEquipment>;
            // The string is taken before the editor call, so even if the editor changes this same
            // list in place, the earlier contents are kept for comparison and undo.
            string beforeStateString = OperatorGroup.EquipmentList_ToXml(beforeState);
            viewModelOperatorGroup.Editor.ActionOpenEquipmentEditor(operatorGroup, beforeState, interfaceDesc, propertyName);

            List<IBaseEquipment> afterState = FENRATRA.ReflectionSupport.GetPropertyValue(operatorGroup, propertyName) as List<IBaseEquipment>;
            string afterStateString = OperatorGroup.EquipmentList_ToXml(afterState);
            if (beforeStateString != afterStateString)
                StoreUndoableChange(beforeStateString, afterStateString, propertyName, operatorGroup);
        }

        void StoreUndoableChange(string beforeState, string afterState, string propertyName, IOperatorGroup operatorGroup)
        {
            // Both edits are built for the same property from the XML strings, one for the state
            // before the editor call and one for the state after.
            IUndoableEdit beforeEdit = ((IBaseEquipment)operatorGroup).MakeUndoableEdit(propertyName, beforeState);
            IUndoableEdit afterEdit = ((IBaseEquipment)operatorGroup).MakeUndoableEdit(propertyName, afterState);
            OperationCompleteEvent opArgs = new OperationCompleteEvent(propertyName, operatorGroup, beforeEdit, afterEdit, $"Changed: {propertyName}");
            // The operation data rides on a routed event; its description for a MoveTo change
            // reads "Changed: MoveTo".
            this.RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, opArgs));
        }
    }
}
