/*
 * Searches the open project for text on a BackgroundWorker and lists the found objects in a data
 * grid. Search() first copies the search box and checkbox values into properties on the UI thread,
 * disables the grid and command panel, and starts the worker. DoWork reads those properties and
 * stores the result of Searcher in Objects. RunWorkerCompleted then re-enables the controls, binds
 * Objects to the grid and shows a count. Picking a row opens the object's properties and, for
 * equipment, locates it in a 3D view chosen by product name; closing the project empties the
 * search box and the results.
 */
using FENRATRA;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.UI;
using FENRATRA.Talnedor.UI.WPF.Controls;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Addin.Extra.Panels
{
    public partial class UserControlSearch : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// A single worker is reused for every search; its handlers are attached once in the
        /// constructor.
        /// </summary>
        private BackgroundWorker worker;
        private ISym3BaseEditor _Editor;
        public ISym3BaseEditor Editor
        {
            get { return _Editor; }
            set
            {
                _Editor = value;
                // The handler is attached to each editor assigned here.
                if (_Editor != null)
                    _Editor.OnProjectClosed += (s, e) =>
                    {
                        this.tbSearch.Text = "";
                        Clear();
                    };
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<IBaseObject> Objects { get; set; }
        /// <summary>
        /// SearchText, MatchWholeWord and MatchCase are snapshots of the controls, because DoWork
        /// runs off the UI thread and reads these properties instead of the controls.
        /// </summary>
        public string SearchText { get; set; }
        public bool MatchWholeWord { get; set; }
        public bool MatchCase { get; set; }

        public UserControlSearch()
        {
            InitializeComponent();

            this.worker = new BackgroundWorker();
            this.worker.DoWork += (s, e) =>
            {
                Search(this.SearchText, this.MatchCase, this.MatchWholeWord);
            };
            this.worker.RunWorkerCompleted += (s, e) =>
            {
                SearchCompleted();
            };
            // Makes XAML bindings resolve against this control's own properties.
            this.DataContext = this;
        }

        private void dataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var obj = this.dataGrid.SelectedItem as IBaseObject;
            if (obj == null)
                return;

            // A listed result may have been deleted since the search ran; only objects still
            // present in the project are edited or located.
            // (the editor contract has no BaseProject: its Project is the project)
            if (this.Editor.Project.GetObjectById(obj.Id) == null)
                return;

            this.Editor.ActionEditProperties(obj);
            // Only equipment is located in 3D, and any exception while locating is swallowed, so
            // the property edit above still stands.
            if (obj is IBaseEquipment)
            {
                try
                {
                    FENRATRA.Talnedor.IView3D v3d = null;
                    // The "Talnedor Operator" product uses the operator editor's design 3D view;
                    // every other product uses the first project view.
                    if (Editor.Application.ProductName == "Talnedor Operator")
                    { v3d = GetOperator3DDesignView(); }
                    else v3d = Get3DView();

                    if (v3d != null)
                        v3d.Locate((IBaseEquipment)obj);
                }
                catch (Exception) { }
            }
        }

        private void buttonSearch_Click(object sender, RoutedEventArgs e)
        {
            this.Search();
        }

        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            this.tbSearch.Text = "";
            this.Clear();
        }

        private void Search()
        {
            // Clearing first keeps old results from showing while the new search runs.
            this.Clear();
            this.SearchText = this.tbSearch.Text;
            this.MatchCase = this.cbMatchCase.IsChecked.Value;
            this.MatchWholeWord = this.cbMatchWholeWord.IsChecked.Value;
            this.progress.Visibility = Visibility.Visible;
            // These stay disabled until SearchCompleted turns them back on.
            this.dataGrid.IsEnabled = false;  
            this.commandPanel.IsEnabled = false;
            this.worker.RunWorkerAsync();
        }

        private void Clear()
        {
            this.tbStatus.Text = "";
            this.dataGrid.ItemsSource = null;
        }

        /// <summary>
        /// Runs on the worker thread; with no editor or project it returns early and leaves Objects
        /// unchanged.
        /// </summary>
        private void Search(string text, bool matchCase, bool matchWholeWord)
        {
            if (this.Editor == null)
                return;
            if (this.Editor.Project == null)
                return;

            this.Objects = Searcher.Search(this.Editor.Project, text, matchCase, matchWholeWord);
        }

        private void SearchCompleted()
        {
            // Controls are re-enabled before the editor checks, so the panel does not stay
            // disabled when there is no project.
            this.progress.Visibility = Visibility.Collapsed;
            this.dataGrid.IsEnabled = true;
            this.commandPanel.IsEnabled = true;

            if (this.Editor == null)
                return;
            if (this.Editor.Project == null)
                return;

            this.dataGrid.ItemsSource = this.Objects;
            // Picks the wording from the count: 1 gives "1 object", 5 gives "5 objects".
            if (this.Objects.Count == 0)
                this.tbStatus.Text = "No result";
            else if (this.Objects.Count == 1)
                this.tbStatus.Text = this.Objects.Count + " object";
            else
                this.tbStatus.Text = this.Objects.Count + " objects";
        }

        private IView3D Get3DView()
        {
            if (this.Editor == null)
                return null;
            if (this.Editor.Project == null)
                return null;
            return (IView3D)this.Editor.Project.Views[0];
        }

        private IView3D GetOperator3DDesignView()
        {
            if (this.Editor == null)
                return null;
            if (this.Editor.Project == null)
                return null;

            // (the operator editor's contract ISym3OperatorEditor has Design3DView)
            var e = this.Editor as ISym3OperatorEditor;
            return e.Design3DView;
        }

        private void tbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and Return start a search; Escape only empties the box and leaves the listed
            // results in place.
            if (e.Key == Key.Return || e.Key == Key.Enter)
            {
                this.Search();
                return;
            }

            if (e.Key == Key.Escape)
                this.tbSearch.Text = "";
        }

        /// <summary>
        /// Toggling a match option runs the search again with the new setting.
        /// </summary>
        private void combo_Checked(object sender, RoutedEventArgs e)
        {
            this.Search();
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var obj = this.dataGrid.SelectedItem as IBaseObject;
            if (obj == null)
                return;

            // Selecting in the project explorer needs the concrete editor type, since the panel is
            // reached through it.
            var editor = this.Editor as FENRATRA.Talnedor.UI.Sym3BaseEditor;

            editor.PanelProjectExplorer.ProjectExplorer.Select(obj);
        }
    }
}
