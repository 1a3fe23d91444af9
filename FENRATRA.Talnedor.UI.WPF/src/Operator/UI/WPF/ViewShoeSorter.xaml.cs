/*
 * Shows and edits a shoe sorter's properties in a WPF panel. The constructor loads the XAML, fills
 * every label from the language service and sets a ViewModelShoeSorter built from the editor as
 * the data context. The edit button opens a list editor on the sorter's shoe diverters. It records
 * one undo step only when that editor returns OK and the before and after values differ. Source
 * changes are also passed on to the binding part.
 */
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Equipment.ShoeSorters;
using FENRATRA.Talnedor.UI.WPF.Shared;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    public partial class ViewShoeSorter : UserControlBase
    {
        public ViewShoeSorter(ISym3BaseEditor editor) : base()
        {
            InitializeComponent();
            // Must follow InitializeComponent, since the named elements it writes to are only
            // assigned there.
            UpdateUIText();

            DataContext = new ViewModelShoeSorter(editor);
        }

        /// <summary>
        /// Each caption is looked up by key when this runs, so it reflects the language active at
        /// construction; it is called only from the constructor.
        /// </summary>
        private void UpdateUIText()
        {
            this.expGeneral.Header = FENRATRA.LanguageService.Instance["StringGeneral"];
            this.tbTemplate.Text = FENRATRA.LanguageService.Instance["StringTemplate"];
            this.tbMenu.Text = FENRATRA.LanguageService.Instance["StringMenu"];
            this.expAdvanced.Header = FENRATRA.LanguageService.Instance["StringAdvanced"];
            this.expUDP.Header = FENRATRA.LanguageService.Instance["StringUserProperties"];
            this.expBinding.Header = FENRATRA.LanguageService.Instance["StringBinding"];
            this.expKinematics.Header = FENRATRA.LanguageService.Instance["StringKinematics"];
            this.expShoeDiverters.Header = FENRATRA.LanguageService.Instance["StringShoeDiverters"];
            this.expConnections.Header = FENRATRA.LanguageService.Instance["StringConnections"];
            this.expGeometry.Header = FENRATRA.LanguageService.Instance["StringGeometry"];
            this.expVisual.Header = FENRATRA.LanguageService.Instance["StringVisual"];
            this.tbSource.Text = FENRATRA.LanguageService.Instance["StringSource"];
            this.tbSourceDistance.Text = FENRATRA.LanguageService.Instance["StringSourceDistance"];
            this.tbDestination.Text = FENRATRA.LanguageService.Instance["StringDestination"];
            this.tbDestinationDistance.Text = FENRATRA.LanguageService.Instance["StringDestinationDistance"];
            this.expSize.Header = FENRATRA.LanguageService.Instance["StringSize"];
            this.tbHeight.Text = FENRATRA.LanguageService.Instance["StringHeight"];
            this.tbWidth.Text = FENRATRA.LanguageService.Instance["StringWidth"];
            this.tbLength.Text = FENRATRA.LanguageService.Instance["StringLength"];
            this.tbSlatWidth.Text = FENRATRA.LanguageService.Instance["StringSlatWidth"];
            this.tbNumberofSlats.Text = FENRATRA.LanguageService.Instance["StringNumberofSlats"];
            this.tbDivertAngle.Text = FENRATRA.LanguageService.Instance["StringDivertAngle"];
            this.tbRunning.Text = FENRATRA.LanguageService.Instance["StringRunning"];
            this.tbDefaultSpeed.Text = FENRATRA.LanguageService.Instance["StringDefaultSpeed"];
            this.tbSpeed.Text = FENRATRA.LanguageService.Instance["StringSpeed"];
            this.tbPrePositionerPosition.Text = FENRATRA.LanguageService.Instance["StringPrePositionerPosition"];
            this.tbPrePositionShoe.Text = FENRATRA.LanguageService.Instance["StringPrePositionShoe"];
            this.ButtonEdit.Content = FENRATRA.LanguageService.Instance["StringEditShoeDiverters"];
            this.tbSlats.Text = FENRATRA.LanguageService.Instance["StringSlats"];
            this.tbBase.Text = FENRATRA.LanguageService.Instance["StringBase"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // After the base handling, the binding part is made to run its own source-change
            // handling too.
            partBinding.ForceAfterSourceChange();
        }

        private void ButtonShoeDiverters_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing if the data context is not the shoe sorter view model.
            if (!(DataContext is ViewModelShoeSorter viewModel)) { return; }
            // Only the first selected entity is edited, and nothing happens unless it is a shoe
            // sorter.
            if (!(viewModel.SelectedEntities[0] is global::FENRATRA.Talnedor.Equipment.IShoeSorter shoeSorter)) { return; }

            if (viewModel.Editor is null) { return; }

            // tempList refers to the list the sorter returns, and the list editor below works on
            // it.
            List<global::FENRATRA.Talnedor.Equipment.IShoeDiverter> tempList = shoeSorter.ShoeDiverters;
            // Captures the property state before the list editor runs, as the "before" half of the
            // undo pair.
            IUndoableEdit uedit1 = ((IBaseEquipment)shoeSorter).MakeUndoableEdit(nameof(Talnedor.Equipment.IShoeSorter.ShoeDiverters), tempList);

            // The item type passed for new or listed entries is ShoeDiverter.
            var result = viewModel.Editor.ActionOpenListEditor(shoeSorter, tempList, nameof(Talnedor.Equipment.IShoeSorter.ShoeDiverters), typeof(ShoeDiverter));

            // Captures the state after editing, as the "after" half of the undo pair.
            IUndoableEdit? uedit2 = ((IBaseEquipment)shoeSorter).MakeUndoableEdit(nameof(Talnedor.Equipment.IShoeSorter.ShoeDiverters), tempList);
            // Assigns the edited list back through the property setter.
            shoeSorter.ShoeDiverters = tempList;

            // A cancelled edit, or one whose before and after values are equal, adds no undo
            // entry.
            if (result == global::FENRATRA.SAF.ExecuteActionResult.OK  && !uedit1.PropertyValue.Equals(uedit2.PropertyValue))
            {
                (shoeSorter as BaseObject)?.AddUndoableEdits(nameof(Talnedor.Equipment.IShoeSorter.ShoeDiverters), uedit1, uedit2);
                // Commits the pair as one named undo step.
                Undo.UndoManager.Instance.Commit("Changed shoe diverters collection");
            }
        }
    }
}
