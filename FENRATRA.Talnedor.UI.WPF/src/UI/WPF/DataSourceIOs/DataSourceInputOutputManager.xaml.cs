/*
 * A WPF control that lists a project's data source I/O entries in a grid. Its add, delete, import,
 * export and validate buttons hand the work to the editor passed to the constructor. AttachProject
 * makes the project's DataSourceIOs the DataContext and subscribes to its collection changes,
 * which turn the export button on or off and refresh ObjectsCount; DetachProject undoes this. The
 * grid's default collection view is fetched once and cached, then used both for name filtering
 * driven by FilterText and for the custom sort that replaces the grid's built-in sorting.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Microsoft.Win32;

using FENRATRA;
using FENRATRA.UI;
using FENRATRA.Talnedor.UI.WPF.Controls;

namespace FENRATRA.Talnedor.UI.WPF.DataSourceIOs
{
    /// <summary>
    /// Interaction logic for DataSourceInputOutputManager.xaml
    /// </summary>
    public partial class DataSourceInputOutputManager : UserControl, IProjectable, System.ComponentModel.INotifyPropertyChanged
    {
		#region Ctor

		/// <summary>
		/// The editor is stored for the button handlers. InitializeComponent must run before
		/// UpdateUIText, because UpdateUIText reads the named buttons and grid columns that it
		/// creates.
		/// </summary>
		public DataSourceInputOutputManager ( ISym3BaseEditor editor )
        {
            InitializeComponent();

            this.editor = editor;

            UpdateUIText();

            this.UseLayoutRounding = true;
        }

        /// <summary>
        /// Headers are set by display index 0 to 6, so the grid must have at least seven columns at
        /// this point; DataGrid.ColumnFromDisplayIndex throws for an index out of range.
        /// </summary>
        private void UpdateUIText ()
        {
            buttonAdd.ToolTip = LanguageService.Instance[ "StringAddIOTooltip" ];
            buttonDelete.ToolTip = LanguageService.Instance[ "StringDeleteIOTooltip" ];
            buttonImport.ToolTip = LanguageService.Instance[ "StringImportIOTooltip" ];
            buttonExport.ToolTip = LanguageService.Instance[ "StringExportIOTooltip" ];

            this.dataGrid.ColumnFromDisplayIndex( 0 ).Header = LanguageService.Instance[ "StringEquipmentName" ];
            this.dataGrid.ColumnFromDisplayIndex( 1 ).Header = LanguageService.Instance[ "StringEquipmentType" ];
            this.dataGrid.ColumnFromDisplayIndex( 2 ).Header = LanguageService.Instance[ "StringIdentifierProperty" ];
            this.dataGrid.ColumnFromDisplayIndex( 3 ).Header = LanguageService.Instance[ "StringScriptHandler" ];
            this.dataGrid.ColumnFromDisplayIndex( 4 ).Header = LanguageService.Instance[ "StringDatasource" ];
            this.dataGrid.ColumnFromDisplayIndex( 5 ).Header = LanguageService.Instance[ "StringAddress" ];
            this.dataGrid.ColumnFromDisplayIndex( 6 ).Header = LanguageService.Instance[ "StringType2" ];
        }

        #endregion

        #region ObservableCollection<IBaseObject> Model

        /// <summary>
        /// AttachProject sets this to the project's DataSources collection. Until then, every
        /// instance shares the single default collection in the metadata, because a WPF default
        /// value is created once per property.
        /// </summary>
        public ObservableCollection<IBaseObject> DataSources
        {
            get
            {
                return (ObservableCollection<IBaseObject>)GetValue( DataSourcesProperty );
            }
            set
            {
                SetValue( DataSourcesProperty, value );
            }
        }
        // Using a DependencyProperty as the backing store for Datasources.This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DataSourcesProperty =
            DependencyProperty.Register("DataSources", typeof(ObservableCollection<IBaseObject>), typeof(DataSourceInputOutputManager), new UIPropertyMetadata(new ObservableCollection<IBaseObject>()));

        #endregion

        #region IProject

        /// <summary>
        /// Returns false only for a null project. Otherwise the project is used as an ISym3Project
        /// for its DataSourceIOs and DataSources.
        /// </summary>
        public bool AttachProject ( IBaseProject project )
        {
            if (project == null)
                return false;

            this.project = project as ISym3Project;

            this.DataContext = this.project.DataSourceIOs;

            // The handler is removed again in DetachProject. Calling Attach twice without a Detach
            // in between would subscribe it twice.
            this.project.DataSourceIOs.Objects.CollectionChanged += Objects_CollectionChanged;
            // Runs the handler once by hand, because no change event is raised for items already
            // present. This sets the export button and the count right away.
            Objects_CollectionChanged( this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs( System.Collections.Specialized.NotifyCollectionChangedAction.Add, this.project.DataSourceIOs.Objects ) );

            this.DataSources = this.project.DataSources.Objects;

            return true;
        }

        /// <summary>
        /// Ignores the event arguments and recomputes the state from the current total. For
        /// example, removing the last entry gives a count of 0 and turns export off.
        /// </summary>
        private void Objects_CollectionChanged ( object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e )
        {
            this.buttonExport.IsEnabled = this.project.DataSourceIOs.Count > 0;
            this.NotifyPropertyChanged( "ObjectsCount" );
        }

        /// <summary>
        /// Expects a project to be attached. Clearing collectionView makes the next CollectionView
        /// access fetch the default view again for whatever the grid is bound to then.
        /// </summary>
        public bool DetachProject ()
        {
            project.DataSourceIOs.Objects.CollectionChanged -= Objects_CollectionChanged;

            project = null;

            this.DataContext = null;
            this.collectionView = null;

            return true;
        }

        public IBaseProject BaseProject
        {
            get { return project; }
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Does nothing when no project or I/O collection is attached. The new entry comes from the
        /// collection itself.
        /// </summary>
        private void buttonAdd_Click ( object sender, RoutedEventArgs e )
        {
            if (this.project == null)
                return;

            if (this.project.DataSourceIOs == null)
                return;

            this.project.DataSourceIOs.New();
        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            if ( this.project == null )
                return;

            if ( this.project.DataSourceIOs == null )
                return;

            // Items are converted with "as", so a selected item that is not an IBaseObject becomes
            // a null entry. The editor, not this control, removes them.
            List<IBaseObject> objectsToDelete = new List<IBaseObject>();
            foreach (var selectedItem in dataGrid.SelectedItems)
                objectsToDelete.Add(selectedItem as IBaseObject);

            editor.ActionDeleteDataSourceIOs( objectsToDelete );
        }

        /// <summary>
        /// Cancelling the dialog does nothing; otherwise the chosen path goes to the editor. The
        /// export handler follows the same pattern.
        /// </summary>
        private void buttonImport_Click ( object sender, RoutedEventArgs e )
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".csv";
            openFileDialog.Title = "Import";
            openFileDialog.Filter = "CSV documents (.csv)|*.csv";

            if (openFileDialog.ShowDialog() == true)
            {
                string csvFileName = openFileDialog.FileName;
                editor.ActionDataSourceIOImport( csvFileName );
            }
        }

        private void buttonExport_Click ( object sender, RoutedEventArgs e )
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = ".csv";
            saveFileDialog.Title = "Export";
            saveFileDialog.Filter = "CSV documents (.csv)|*.csv";

            if (saveFileDialog.ShowDialog() == true)
            {
                string csvFileName = saveFileDialog.FileName;
                editor.ActionDataSourceIOExport( csvFileName );
            }
        }

        private void buttonValidate_Click ( object sender, RoutedEventArgs e )
        {
            List<string> errors;
            List<string> warns;

            // Either list may come back null, so each is checked before use.
            editor.ActionValidateDeviceIOConfig( out errors, out warns );

            // The success message appears only when both lists are null or empty. For example, no
            // errors and one warning posts just that warning.
            if (( errors != null && errors.Count > 0 ) ||
                ( warns != null && warns.Count > 0 ))
            {
                if (errors != null)
                {
                    foreach (var msg in errors)
                        editor.ActionAddUserMessage( FENRATRA.LogType.Error, msg );
                }

                if (warns != null)
                {
                    foreach (var msg in warns)
                        editor.ActionAddUserMessage( FENRATRA.LogType.Warn, msg );
                }
            }
            else
            {
                editor.ActionAddUserMessage( FENRATRA.LogType.Information, "DataSource I/O Validation Success" );
            }
        }

        /// <summary>
        /// One stopwatch is reused and reset for each sort. When useCustomSort is set, marking the
        /// event handled stops the DataGrid's own sort, and the time taken is written to the
        /// console.
        /// </summary>
        private void dataGrid_Sorting ( object sender, DataGridSortingEventArgs e )
        {
            if (stopwatch == null)
            {
                stopwatch = new Stopwatch();
            }
            else
            {
                stopwatch.Reset();
            }

            stopwatch.Start();

            if (this.useCustomSort)
            {
                e.Handled = true;

                PerformCustomSort( e.Column );

                stopwatch.Stop();
                Console.WriteLine( "Custom Sort: " + stopwatch.ElapsedMilliseconds.ToString() + " msec" );
            }
        }

        /// <summary>
        /// Delete is enabled only while at least one row is selected.
        /// </summary>
        private void ItemsSource_SelectionChanged ( object sender, SelectionChangedEventArgs e )
        {
            this.buttonDelete.IsEnabled = dataGrid.SelectedItems.Count > 0;
        }

        #endregion

        #region Private Function Methods

        private void PerformCustomSort ( DataGridColumn column )
        {
            // Toggles the direction. A column that is unsorted or descending becomes ascending,
            // and an ascending one becomes descending. Setting SortDirection updates the header's
            // arrow.
            System.ComponentModel.ListSortDirection direction = ( column.SortDirection != System.ComponentModel.ListSortDirection.Ascending ) ? System.ComponentModel.ListSortDirection.Ascending : System.ComponentModel.ListSortDirection.Descending;
            column.SortDirection = direction;

            // Assigning CustomSort makes the ListCollectionView re-sort with this comparer in
            // place of any SortDescriptions.
            this.CollectionView.CustomSort = new DataSourceIOsSort( direction, column );
        }

        #endregion

        #region Properties

        /// <summary>
        /// Fetches and caches the default view of the grid's ItemsSource on first use. The cast
        /// throws if that view is not a ListCollectionView.
        /// </summary>
        private ListCollectionView CollectionView
        {
            get
            {
                if (this.collectionView == null)
                {
                    this.collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(ItemsControl.ItemsSource);
                }

                return (ListCollectionView)this.collectionView;
            }
        }
        private ListCollectionView collectionView;

        public string FilterText
        {
            // The filter is applied before the count notice, because filtering changes
            // CollectionView.Count, which ObjectsCount reports.
            set
            {
                this.filterText = value;
                this.Filter();
                this.NotifyPropertyChanged( "ObjectsCount" );
            }

            get
            {
                return this.filterText;
            }
        }

        #endregion

        #region Filtering
        public void Filter()
        {
            // Assigning Filter makes the view test every item again. The predicate reads
            // FilterText at each call, so it always uses the latest text.
            CollectionView.Filter = new Predicate<object>(Filtering);
        }

        /// <summary>
        /// Matches a case-insensitive substring of Name. With the default empty filter text, every
        /// IBaseObject passes; nulls and other types are always hidden.
        /// </summary>
        protected bool Filtering(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var item = obj as IBaseObject;
            if (item == null)
            {
                return false;
            }

            return item.Name.ToLower().Contains(FilterText.ToLower());
        }
        #endregion

        #region INotifyPropertyChanged Member
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when there are subscribers; bindings to ObjectsCount rely on
        /// it.
        /// </summary>
        protected void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
            }
        }
        #endregion

        #region UI Update

        /// <summary>
        /// CollectionView and GetListCollectionView read the grid through this virtual property, so
        /// a subclass can point them at another control.
        /// </summary>
        protected virtual ItemsControl ItemsControl
        {
            get
            {
                return dataGrid;
            }
        }
        /// <summary>
        /// Examples: with no filter and 3 visible items it returns "3 items", and with 0 it returns
        /// "No items". With a filter showing 1 of 5 it returns "1/5 item", and 0 of 5 gives "0/5
        /// items". The total comes from the project, so the filtered branch needs one attached.
        /// </summary>
        public virtual string ObjectsCount
        {
            get
            {
                if (this.CollectionView == null)
                {
                    return "";
                }

                string countString = "No items";
                if (!string.IsNullOrEmpty(this.filterText))
                {
                    if (this.CollectionView.Count == 1)
                    {
                        countString = "1/" + project.DataSourceIOs.Count + " item";
                    }
                    else
                    {
                        countString = this.CollectionView.Count + "/" + project.DataSourceIOs.Count + " items";
                    }
                }
                else
                {
                    if (this.CollectionView.Count == 1)
                    {
                        countString = "1 item";
                    }
                    else if (this.CollectionView.Count > 1)
                    {
                        countString = this.CollectionView.Count + " items";
                    }
                }

                return (countString);
            }
        }

        /// <summary>
        /// Unlike CollectionView, this fetches the default view each time without caching, and
        /// returns null when there is no items control.
        /// </summary>
        protected ListCollectionView GetListCollectionView()
        {
            if ( this.ItemsControl == null )
                return null;

            return ( (ListCollectionView)CollectionViewSource.GetDefaultView( this.ItemsControl.ItemsSource ) );
        }

        #endregion

        #region Property

        /// <summary>
        /// When true, dataGrid_Sorting takes over every column sort. filterText starts empty so
        /// that nothing is hidden at first.
        /// </summary>
        private bool useCustomSort = true;
        private Stopwatch stopwatch;
        protected string filterText = "";
        private ISym3BaseEditor editor;

        #endregion

        #region Member Variables
        private ISym3Project project;
        #endregion
    }
}
