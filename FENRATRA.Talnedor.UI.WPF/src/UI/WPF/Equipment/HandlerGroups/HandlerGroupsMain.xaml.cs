/*
 * Code-behind for the handler group property page. The constructor binds a ViewModelHandlerGroup
 * built from the editor, and two buttons let the user edit the first selected group's MoveFrom or
 * MoveTo list in the equipment editor. Each button serializes the list to XML before and after
 * ActionOpenEquipmentEditor returns, then passes both strings to StoreUndoableChange, which
 * records one undo operation only when they differ. AfterSourceChange refills the rule picker from
 * the project's equipment.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.Equipment;
using Interfaces = FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.HandlerGroups
{
    /// <summary>
    /// Interaction logic for HandlerGroupsMain.xaml
    /// </summary>
    public partial class HandlerGroupsMain : UserControlBase
    {

        /// <summary>
        /// Constructor initializes component and sets context
        /// </summary>
        /// <param name="editor"></param>
        public HandlerGroupsMain(ISym3BaseEditor editor)
        {
            InitializeComponent();
            // The click handlers get this object back by casting DataContext, so if DataContext is
            // replaced by another type they return without doing anything.
            this.DataContext = new ViewModelHandlerGroup(editor);
        }


        private void Button_Click_MoveFrom(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as ViewModelHandlerGroup;
            if (viewModel == null) return;

            // Only the first selected entity is edited; if it is not a HandlerGroup the click is
            // ignored.
            var handlerGroup = viewModel.SelectedEntities[0] as Talnedor.Equipment.HandlerGroup;
            if (handlerGroup == null) return;

            if (viewModel.Editor == null) return;

            string beforeState = HandlerGroup.MoveListToXmlString("MoveFrom", handlerGroup.MoveFrom);

            // The after-snapshot below is taken as soon as this call returns, so only changes
            // already made to MoveFrom by then are detected.
            viewModel.Editor.ActionOpenEquipmentEditor(handlerGroup, handlerGroup.MoveFrom, "Transport Interface", "MoveFrom");

            string afterState = HandlerGroup.MoveListToXmlString("MoveFrom", handlerGroup.MoveFrom);

            StoreUndoableChange(beforeState, afterState, "MoveFrom", handlerGroup);
        }

        private void StoreUndoableChange(string beforeState, string afterState, string propertyName, FENRATRA.Talnedor.Equipment.HandlerGroup handlerGroup)
        {
            // Only store the operation if the object was actually changed by the editor.

            if (beforeState != afterState)
            {
                // Both edits capture the XML snapshot strings, one for each side of the change,
                // rather than the list object itself.
                FENRATRA.IUndoableEdit undoBefore = handlerGroup.MakeUndoableEdit(propertyName, beforeState);
                FENRATRA.IUndoableEdit undoAfter = handlerGroup.MakeUndoableEdit(propertyName, afterState);

                // The calls must run in this order: open, record before, record after, commit.
                // With no UndoManager instance each call is skipped, and the edit stays applied
                // with no undo entry. The commit label reads, for example, "Set MoveTo".
                Undo.UndoManager.Instance?.NewOperation();
                Undo.UndoManager.Instance?.ObjectEditBefore(handlerGroup.Id, propertyName, undoBefore);
                Undo.UndoManager.Instance?.ObjectEditAfter(handlerGroup.Id, propertyName, undoAfter);
                Undo.UndoManager.Instance?.Commit("Set " + propertyName);
            }
        }
        
        private void Button_Click_MoveTo(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as ViewModelHandlerGroup;
            if (viewModel == null) return;

            var handlerGroup = viewModel.SelectedEntities[0] as Talnedor.Equipment.HandlerGroup;
            if (handlerGroup == null) return;

            if (viewModel.Editor == null) return;

            // Unlike MoveFrom, MoveTo passes two interface names to the editor as an array.
            string[] myIfaceSchedule = new string[2] { "Transport Interface", "FENRATRA.Talnedor.IItemSchedule" };

            string beforeState = HandlerGroup.MoveListToXmlString("MoveTo", handlerGroup.MoveTo);

            viewModel.Editor.ActionOpenEquipmentEditor(handlerGroup, handlerGroup.MoveTo, myIfaceSchedule, "MoveTo");

            string afterState = HandlerGroup.MoveListToXmlString("MoveTo", handlerGroup.MoveTo);

            StoreUndoableChange(beforeState, afterState, "MoveTo", handlerGroup);
        }

        protected override void AfterSourceChange()
        {
            
            base.AfterSourceChange();
            
            if ((this.CurrentEditor != null) && (this.CurrentEditor.Project != null))
            {
                // Runs only when an editor with a project is attached; otherwise the rule list
                // keeps its previous source.
                this.adapterRule.ItemsSource = this.CurrentEditor.Project.Equipment.GetCollectionViewByInterface("FENRATRA.IRule.1", false);
            }
        }
    }
}
