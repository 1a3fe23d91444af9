/*
 * Holds the shoe diverter section of the shoe sorter panel. Its button gets localized text, and a
 * click opens a list editor on the selected sorter's diverters. When the list changed, it raises
 * an operation-complete routed event that carries the before and after edits.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using FENRATRA.SAF;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Controls;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ShoeSorters
{
    /// <summary>
    /// Interaction logic for ShoeSortersPartShoeDiverters.xaml
    /// </summary>
    public partial class ShoeSortersPartShoeDiverters : UserControlBase
    {
        public ShoeSortersPartShoeDiverters()
        {
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            ButtonEditShoeDiverters.Content = LanguageService.Instance["StringEditShoeDiverters"];
        }

        /// <summary>
        /// Acts only on the first selected entity of the shoe sorter view model. It returns without
        /// doing anything if the view model, the shoe sorter or the editor is missing.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ViewModelShoeSorter vm = DataContext as ViewModelShoeSorter;

            if (vm == null)
                return;

            IShoeSorter shoesorter = vm.SelectedEntities[0] as IShoeSorter;

            if (shoesorter == null)
                return;

            if (vm.Editor == null)
                return;

            List<IShoeDiverter> tempvalue = shoesorter.ShoeDiverters;
            // The before edit is captured ahead of opening the list editor, so it can be compared
            // with the after edit taken once the editor closes.
            IUndoableEdit oldProp = ((IBaseEquipment)shoesorter).MakeUndoableEdit(@"ShoeDiverters", tempvalue);

            ExecuteActionResult ret = vm.Editor.ActionOpenListEditor((IBaseObject)shoesorter, tempvalue, @"ShoeDiverters", typeof(ShoeDiverter));

            IUndoableEdit newProp = ((IBaseEquipment)shoesorter).MakeUndoableEdit(@"ShoeDiverters", tempvalue);
            // The list is written back to the sorter whatever result the editor returned.
            shoesorter.ShoeDiverters = tempvalue;

            if (ret == ExecuteActionResult.OK)
            {
                // The event is raised only when the editor returned OK and the two captured values
                // differ.
                if (!oldProp.PropertyValue.Equals(newProp.PropertyValue))
                {
                    OperationCompleteEvent eventArgs = new OperationCompleteEvent(@"ShoeDiverters", shoesorter, oldProp, newProp, null);
                    this.RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, eventArgs));
                }
            }
        }
    }
}
