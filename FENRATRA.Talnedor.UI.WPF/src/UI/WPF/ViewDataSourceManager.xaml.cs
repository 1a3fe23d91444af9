/*
 * Shows a project's data sources in a data grid and lets the user search, add and delete them, or
 * create OPC DA and OPC UA data sources from a server browser dialog. The shared list behaviour
 * comes from the base manager class. This class supplies the collection through Manager, the grid
 * through ItemsControl, and a per-column comparer for sorting. Manager stays null until a project
 * is attached, so adding does nothing before then.
 */
namespace FENRATRA.Talnedor.UI.WPF
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using FENRATRA;
    using FENRATRA.Talnedor.Core;
    using FENRATRA.UI;
    using FENRATRA.Talnedor.UI.WPF.Controls;
    using FENRATRA.Talnedor.Interfaces;
    using System.Windows.Interop;

    /// <summary>
    /// Interaction logic for ViewDataSourceManager.xaml
    /// </summary>
    public partial class ViewDataSourceManager : UserControlBaseManager
    {
        /// <summary>
        /// Create a new ViewDataSourceManager.
        /// </summary>
        public ViewDataSourceManager()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it uses the named controls that call
            // creates.
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            this.tbSearch.WatermarkText = LanguageService.Instance["StringSearch"] + "...";
            this.buttonAdd.ToolTip = LanguageService.Instance["StringAddanewdatasource"] + "...";
            this.buttonDelete.ToolTip = LanguageService.Instance["StringDeleteselecteddatasources"];
            this.buttonBrowseOPC.ToolTip = LanguageService.Instance["StringBrowseOPCServer"] + "...";
            // Headers are picked by display position 0 to 2, so the grid needs at least three
            // columns, or ColumnFromDisplayIndex throws.
            dataGrid.ColumnFromDisplayIndex(0).Header = LanguageService.Instance["StringName"];
            dataGrid.ColumnFromDisplayIndex(1).Header = LanguageService.Instance["StringType2"];
            dataGrid.ColumnFromDisplayIndex(2).Header = LanguageService.Instance["StringComment"];
        }

        /// <summary>
        /// Handle the click event for the add button.
        /// </summary>
        /// <param name="sender">The object that sent this event.</param>
        /// <param name="e">Additional routed event information.</param>
        private void buttonAdd_Click(
            object sender, 
            RoutedEventArgs e)
        {
            if (this.Manager == null)
            {
                return;
            }

            // Selecting the new object in the grid highlights it for editing. A null result leaves
            // the current selection as it was.
            IBaseObject baseObject = this.Manager.New();

            if (baseObject != null)
            {
                this.dataGrid.SelectedItem = baseObject;
            }
        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            this.DeleteSelection();
        }

        private void buttonBrowse_Click(object sender, RoutedEventArgs e)
        {
            // Setting the owner handle before ShowDialog ties this WPF dialog to the host main
            // form's window.
            var dlg = new DialogDataSourceBrowser(((Sym3BaseProject)sym3Project).SimulationContext);
            var wih = new System.Windows.Interop.WindowInteropHelper(dlg);
            wih.Owner = this.Editor.Application.MainForm.Handle;
            if (dlg.ShowDialog() == true)
            {
                if (dlg.DataSourceType == DataSourceTypeEnum.OPCDA
                    && !String.IsNullOrEmpty(dlg.ServerId)
                    && !String.IsNullOrEmpty(dlg.MachineName))
                {
                    // Errors from naming or creating the OPC DA source are shown in a message box
                    // instead of propagating. The OPC UA branch below has no such guard.
                    try
                    {
                        string serverName;
                        // The name comes from the text before the first slash, so "Srv.1/x" gives
                        // "Srv.1". With no slash, or a slash at index 0, the whole server id is
                        // used.
                        var index = dlg.ServerId.IndexOf('/');
                        if (index > 0)
                        {
                            serverName = ValidateName(dlg.ServerId.Substring(0, index));
                        }
                        else
                        {
                            serverName = ValidateName(dlg.ServerId);
                        }

                        IDataSource ds = ((IBaseManagerCollection)sym3Project.DataSources).New(serverName) as IDataSource;
                        ds.DataSourceType = DataSourceTypeEnum.OPCDA;
                        ds.HostName = dlg.MachineName;
                        ds.ServerId = dlg.ServerId;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }

                // Checked separately from the OPC DA case, but the dialog reports one type, so at
                // most one branch creates a source.
                if (dlg.DataSourceType == DataSourceTypeEnum.OPCUA && dlg.ServerEndpoint != null)
                {
                    string name = ValidateName(dlg.ServerEndpoint.Server.ApplicationName);
                    IDataSource ds = ((IBaseManagerCollection)sym3Project.DataSources).New(name) as IDataSource;
                    ds.DataSourceType = DataSourceTypeEnum.OPCUA;
                    ds.ServerEndpointUrl = dlg.ServerEndpoint.ServerEndpointUrl;
                    ds.SecurityMode = dlg.ServerEndpoint.SecurityMode;
                    ds.SecurityPolicy = dlg.ServerEndpoint.SecurityPolicy;
                    ds.MessageEncoding = dlg.ServerEndpoint.MessageEncoding;
                    ds.TransportProtocol = dlg.ServerEndpoint.TransportProtocol;
                    // Only the endpoint's first user token type is kept. An empty list leaves the
                    // new source's default.
                    if (dlg.ServerEndpoint.UserTokenTypes.Count > 0)
                    {
                        ds.UserIdentityTokenType = dlg.ServerEndpoint.UserTokenTypes[0];
                    }
                }
            }
        }

        /// <summary>
        /// Repeats until Naming.ValidateName returns 'A', taking each other result as an offending
        /// character. '@' becomes "at" and any other character becomes '_', and every occurrence is
        /// replaced each pass. For example, if "a@b" reports '@', the name becomes "aatb" and is
        /// checked again.
        /// </summary>
        private string ValidateName(string name)
        {
            var c = Naming.ValidateName(name);
            while (c != 'A')
            {
                if (c == '@')
                {
                    name = name.Replace("@", "at");
                }
                else
                {
                    name = name.Replace(c, '_');
                }
                c = Naming.ValidateName(name);
            }

            return name;
        }

        protected override void ItemsSource_SelectionChanged(
            object sender, 
            SelectionChangedEventArgs e)
        {
            // The delete button is enabled only while something is selected, and it is updated
            // before the base handling runs.
            this.buttonDelete.IsEnabled = this.SelectedItems.Count > 0;
            base.ItemsSource_SelectionChanged(sender, e);
        }

        public override IBaseManagerCollection Manager
        {
            get
            {
                if (this.sym3Project == null)
                {
                    return null;
                }

                return sym3Project.DataSources;
            }
        }

        protected override ItemsControl ItemsControl
        {
            get
            {
                return this.dataGrid;
            }
        }

        protected override IComparer CreateComparer(DataGridColumn column)
        {
            // Each sorted column gets its own DataSourceComparer for that column.
            return new DataSourceComparer(column);
        }

        public override Boolean DetachProject()
        {
            // Clears the search box before detaching, so the next attached project starts with an
            // empty search.
            this.tbSearch.SearchText = "";
            return base.DetachProject();
        }
    }
}
