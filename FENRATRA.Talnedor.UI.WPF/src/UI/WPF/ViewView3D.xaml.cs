/*
 * Hosts the 3D view panel. The constructor builds a ViewModelView3D for the given editor, makes it
 * the DataContext and subscribes to its selection event, then sets the camera lock boxes'
 * visibility and the localized captions. When the selection changes, the grid is filled with the
 * camera transforms of the first selected object, if that object is an IView3D. Context menu
 * items, told apart by their numeric Tag, set or flip the checkbox inside each generated grid row.
 * Mouse-wheel input over the grid scrolls the enclosing ScrollViewer instead.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF
{
    public partial class ViewView3D : UserControlBase
    {
        private ViewModelView3D viewModelView3D;

        public ViewView3D(ISym3BaseEditor editor)
        {
            InitializeComponent();

            if (viewModelView3D != null)
            {
                viewModelView3D.OnSelectionChanged -= viewModel_OnSelectionChanged;
            }
            viewModelView3D = new ViewModelView3D(editor);
            DataContext = viewModelView3D;
            viewModelView3D.OnSelectionChanged += viewModel_OnSelectionChanged;

            UpdateVisibilty();
            UpdateUIText();
        }

        /// <summary>
        /// 更新UI文字家属国际化
        /// </summary>
        private void UpdateUIText()
        {
            // Captions are read only once, from the constructor, so a language change made later
            // is not shown unless this method runs again.
            ExpanderLayers.Header = LanguageService.Instance["StringLayers"];
            ExpanderGeneral.Header = LanguageService.Instance["StringGeneral"];
            ProjectionTxt.Text = LanguageService.Instance["StringProjection"];
            chkApplyTopView.Content = LanguageService.Instance["StringOnlyapplyintopview"];

            ShowAll.Header = LanguageService.Instance["StringShowAll"];
            HideAll.Header = LanguageService.Instance["StringHideAll"];
            ToggleAll.Header = LanguageService.Instance["StringToggleAll"];
            HideSelection.Header = LanguageService.Instance["StringHideSelection"];
            ShowSelection.Header = LanguageService.Instance["StringShowSelection"];
            ShowOlySelection.Header = LanguageService.Instance["StringShowOnlySelection"];

            cbBlockRotation.Content = LanguageService.Instance["StringBlockRotation"];
            cbBlockTranslation.Content = LanguageService.Instance["StringBlockTranslation"];
            cbBlockZoom.Content = LanguageService.Instance["StringBlockZoom"];
        }

        private void viewModel_OnSelectionChanged()
        {
            if (viewModelView3D == null)
            {
                return;
            }
            // Only the first selected object drives the grid; if it is not an IView3D, the grid
            // keeps its previous ItemsSource.
            var firstView3D = viewModelView3D.FirstObject as IView3D;
            if (firstView3D != null) dataGrid.ItemsSource = firstView3D.Camera.Transforms;
        }

        private void MenuItem_Clicked(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as MenuItem;

            if (menuItem != null)
            {
                int cat = 0;
                // A Tag that does not parse leaves cat at 0, which matches no case, so the click
                // does nothing.
                int.TryParse(menuItem.Tag.ToString(), out cat);

                // Tag 1 checks every row, 2 unchecks every row and 3 flips each row; 4 and 5
                // uncheck or check only the selected rows and do nothing when no row is selected.
                switch (cat)
                {
                    case 1:
                        CheckOrUncheck(true);
                        break;
                    case 2:
                        CheckOrUncheck(false);
                        break;
                    case 3:
                        Toggle();
                        break;
                    case 4:
                        if (dataGrid.SelectedItems.Count <= 0) break;
                        CheckOrUncheck(false, dataGrid.SelectedItems);
                        break;
                    case 5:
                        if (dataGrid.SelectedItems.Count <= 0) break;
                        CheckOrUncheck(true, dataGrid.SelectedItems);
                        break;
                    case 6:
                        if (dataGrid.SelectedItems.Count <= 0) break;
                        // Every row is cleared first and then the selected rows are checked; in
                        // the reverse order the selected rows would end up unchecked too.
                        CheckOrUncheck(false);
                        CheckOrUncheck(true, dataGrid.SelectedItems);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps each selected item to its row index and edits the checkbox in that row's generated
        /// container, so it changes the row's visual checkbox rather than the bound item itself.
        /// </summary>
        private void CheckOrUncheck(bool isChecked, IList selectedItems)
        {
            int index = 0;
            for (int i = 0; i < selectedItems.Count; i++)
            {
                // IndexOf returns -1 when the item is not among the grid's Items.
                index = dataGrid.Items.IndexOf(selectedItems[i]);
                var checkBox =
                    UIHelpers.FindChildByType<CheckBox>(
                        (DataGridRow) dataGrid.ItemContainerGenerator.ContainerFromIndex(index));

                if (checkBox != null) checkBox.IsChecked = isChecked;
            }
        }

        private void CheckOrUncheck(bool isChecked)
        {
            for (int i = 0; i < dataGrid.Items.Count; i++)
            {
                var checkBox =
                    UIHelpers.FindChildByType<CheckBox>(
                        (DataGridRow) dataGrid.ItemContainerGenerator.ContainerFromIndex(i));

                if (checkBox != null) checkBox.IsChecked = isChecked;
            }
        }

        private void Toggle()
        {
            for (int i = 0; i < dataGrid.Items.Count; i++)
            {
                var checkBox =
                    UIHelpers.FindChildByType<CheckBox>(
                        (DataGridRow) dataGrid.ItemContainerGenerator.ContainerFromIndex(i));

                // IsChecked is a nullable bool, so an indeterminate (null) state stays null when
                // it is negated.
                if (checkBox != null)
                    checkBox.IsChecked = !checkBox.IsChecked;
            }
        }

        private void dataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Passes the wheel to the nearest ScrollViewer above this control, so the panel keeps
            // scrolling while the pointer is over the grid. Delta is positive for wheel-up: for
            // example, an offset of 300 with a Delta of 120 becomes 180, which scrolls toward the
            // top.
            var parentScroll = UIHelpers.FindParent<ScrollViewer>(this);
            if (parentScroll != null)
                parentScroll.ScrollToVerticalOffset(parentScroll.VerticalOffset - e.Delta);
        }

        /// <summary>
        /// 更新显示或隐藏
        /// </summary>
        private void UpdateVisibilty()
        {
            // The camera lock boxes are hidden only when the product name equals "Talnedor Operator"
            // exactly.
            cbBlockRotation.Visibility = CurrentEditor.Application.ProductName == "Talnedor Operator" ? Visibility.Collapsed : Visibility.Visible;
            cbBlockTranslation.Visibility = CurrentEditor.Application.ProductName == "Talnedor Operator" ? Visibility.Collapsed : Visibility.Visible;
            cbBlockZoom.Visibility = CurrentEditor.Application.ProductName == "Talnedor Operator" ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
