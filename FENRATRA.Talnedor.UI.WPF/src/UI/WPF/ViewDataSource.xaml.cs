/*
 * Property panel for a data source object. The constructor fills the label texts, gives both MC
 * frame combo boxes a starting list and sets a new ViewModelDataSource as DataContext. When the
 * shown object changes, the panel subscribes to its PropertyChanged and shows only the expanders
 * for its DataSourceType. A later type change repeats that step. MCProfilingData changes are
 * copied into tbMCProfiling through the dispatcher.
 */
namespace FENRATRA.Talnedor.UI.WPF
{
    using FENRATRA.Talnedor.Core;
    using FENRATRA.Talnedor.Interfaces;
    using FENRATRA.Talnedor.Interop;
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ViewDataSource.xaml
    /// </summary>
    public partial class ViewDataSource : UserControlBase
    {
        /// <summary>
        /// The same view model instance that becomes DataContext.
        /// </summary>
        private ViewModelDataSource viewModelDataSource;

        // Constructors

        /// <summary>
        /// Create a new ViewDataSource.
        /// </summary>
        public ViewDataSource(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();
            UpdateSelectItemsForEFrames(editor);
            // DataContext is set last, so the label texts and frame lists are already in place
            // when bindings first resolve against the view model.
            // The view model is kept in a field as well as DataContext.
            viewModelDataSource = new ViewModelDataSource(editor);
            DataContext = viewModelDataSource;
        }
        /// <summary>
        /// Both frame combo boxes start with the same two strings. UpdateType replaces them with
        /// MCFrameTypeEnum values once a data source is shown.
        /// </summary>
        private void UpdateSelectItemsForEFrames(ISym3BaseEditor editor)
        {
            string[] eFrames = new[] { "4E", "3E" };
            cbMCFrame.ItemsSource = eFrames;
            cbMCEFrame.ItemsSource = eFrames;
        }

        // Properties
        private IDataSource DataSource => FirstObject as IDataSource;

        // Methods
        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            // Subscribing here lets a later type change re-run UpdateType for this source.
            if (DataSource != null) DataSource.PropertyChanged += DataSource_PropertyChanged;
            // Runs even when no data source is selected, so the protocol expanders are collapsed.
            UpdateType();
        }

        private void DataSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the type and profiling properties are handled. Other property changes are
            // ignored here.
            if (e.PropertyName == "DataSourceType")
            {
                UpdateType();
            }
            else if (e.PropertyName == "MCProfilingData")
            {
                // The text update is queued on the control's dispatcher so it runs on the UI
                // thread. The selected object is checked again when it runs, because the selection
                // may have changed in the meantime.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (FirstObject is IDataSource dataSource)
                        tbMCProfiling.Text = DataSource.MCProfilingData;
                }));
            }
        }

        /// <summary>
        /// Runs once from the constructor. Some keys are shared, for example StringHostName for
        /// both host name labels and StringFrame for both frame labels.
        /// </summary>
        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbComment.Text = LanguageService.Instance["StringComment"];
            tbServerID.Text = LanguageService.Instance["StringServerID"];
            tbHostName.Text = LanguageService.Instance["StringHostName"];
            expFINS.Header = LanguageService.Instance["StringFINS"];
            tbDeviceName.Text = LanguageService.Instance["StringDeviceName"];
            expMC.Header = LanguageService.Instance["MC"];
            tbMCHostName.Text = LanguageService.Instance["StringHostName"];
            tbMCFrame.Text = LanguageService.Instance["StringFrame"];
            tbMCEFrame.Text = LanguageService.Instance["StringFrame"];
            expOPCUAEndpoint.Header = LanguageService.Instance["StringOPCUAEndpoint"];
            tbServerEndpointUrl.Text = LanguageService.Instance["StringServerEndpointUrl"];
            tbSecurityMode.Text = LanguageService.Instance["StringSecurityMode"];
            tbSecurityPolicy.Text = LanguageService.Instance["StringSecurityPolicy"];
            tbMessageEncoding.Text = LanguageService.Instance["StringMessageEncoding"];
            expOPCUAAuthentication.Header = LanguageService.Instance["StringOPCUAAuthentication"];
            tbUserIdentityTokenType.Text = LanguageService.Instance["StringUserIdentity"];
            tbUserName.Text = LanguageService.Instance["StringOPCUAUserName"];
            tbUserPassword.Text = LanguageService.Instance["StringOPCUAUserPassword"];
            tbCIPAddress.Text = LanguageService.Instance["StringIPAddress"];
            tbCIPPath.Text = LanguageService.Instance["StringPath"];
            tbexCIPAddress.ToolTip = LanguageService.Instance["StringCIPHostNameHelp"];
            tbexCIPPath.ToolTip = LanguageService.Instance["StringCIPPathHelp"];
            tbAutoConnect.Text = LanguageService.Instance["StringAutoConnect"];
            tbAutoConnect.ToolTip = LanguageService.Instance["StringAutoConnectTooltip"];
            cbAutoConnect.ToolTip = LanguageService.Instance["StringAutoConnectTooltip"];
            expCCLINKConfiguration.Header = LanguageService.Instance["CCLink_Configuration"];
            tbChannelNumber.Text = LanguageService.Instance["CCLink_ChannelNumber"];
            tbNetworkNumber.Text = LanguageService.Instance["CCLink_NetworkNumber"];
            tbStationNumber.Text = LanguageService.Instance["CCLink_StationNumber"];
            tbRate.Text = LanguageService.Instance["CCLink_Rate"];
            tbForce32.Text = LanguageService.Instance["CCLink_Force32"];
            expCCLINKReadTarget.Header = LanguageService.Instance["CCLink_Read"];
            tbReadDeviceType.Text = LanguageService.Instance["CCLink_DeviceType"];
            tbReadDeviceStart.Text = LanguageService.Instance["CCLink_DeviceNumber"];
            tbReadSize.Text = LanguageService.Instance["CCLink_Size"];
            expCCLINKWriteTarget.Header = LanguageService.Instance["CCLink_Write"];
            tbWriteDeviceType.Text = LanguageService.Instance["CCLink_DeviceType"];
            tbWriteDeviceStart.Text = LanguageService.Instance["CCLink_DeviceNumber"];
            tbWriteSize.Text = LanguageService.Instance["CCLink_Size"];

            tbSessionTimeout.Text = LanguageService.Instance["StringSessionTimeout"];
            tbMaxKeepAliveCount.Text = LanguageService.Instance["StringMaxKeepAliveCount"];
            tbLifeTimeCount.Text = LanguageService.Instance["StringLifeTimeCount"];
        }

        private void UpdateType()
        {
            // With no data source, the protocol expanders listed here are set to Collapsed.
            if (!(this.FirstObject is IDataSource dataSource))
            {
                this.expOPCUAEndpoint.Visibility = expOPCUAAuthentication.Visibility = expOPCDA.Visibility = expCIP.Visibility = expMC.Visibility = expCIPReverse.Visibility = expMCReverse.Visibility = expFINS.Visibility = expCCLINKConfiguration.Visibility = expCCLINKReadTarget.Visibility = expCCLINKWriteTarget.Visibility = expEcho.Visibility = Visibility.Collapsed;
            }
            else
            {
                // BooleanToVisibilityConverter turns true into Visible and false into Collapsed.
                // For example, type MC shows expMC and hides the other expanders set below.
                var converter = new System.Windows.Controls.BooleanToVisibilityConverter();
                var v = dataSource.DataSourceType;
                this.expOPCUAEndpoint.Visibility =
                expOPCUAAuthentication.Visibility =
                    (Visibility)converter.Convert(DataSource.DataSourceType == DataSourceTypeEnum.OPCUA, null, null, null);
                this.expOPCDA.Visibility =
                    (Visibility)converter.Convert(DataSource.DataSourceType == DataSourceTypeEnum.OPCDA, null, null, null);
                this.expCIP.Visibility =
                    (Visibility)converter.Convert(DataSource.DataSourceType == DataSourceTypeEnum.EIP, null, null, null);
                this.expMC.Visibility =
                    (Visibility)converter.Convert(DataSource.DataSourceType == DataSourceTypeEnum.MC, null, null, null);
                this.expCIPReverse.Visibility =
                    (Visibility)converter.Convert(DataSource.DataSourceType == DataSourceTypeEnum.EIPR, null, null, null);
                this.expMCReverse.Visibility =
                    (Visibility)converter.Convert(DataSource.DataSourceType == DataSourceTypeEnum.MCR, null, null, null);
                this.expEcho.Visibility =
                    (Visibility)converter.Convert(DataSource.DataSourceType == DataSourceTypeEnum.ECHO, null, null, null);
                // CCLINKIE shows its configuration, read and write expanders together.
                this.expCCLINKConfiguration.Visibility =
                this.expCCLINKReadTarget.Visibility =
                this.expCCLINKWriteTarget.Visibility =
                    (Visibility)converter.Convert(DataSource.DataSourceType == DataSourceTypeEnum.CCLINKIE, null, null, null);
                // The FINS expander stays collapsed for every data source type.
                this.expFINS.Visibility = Visibility.Collapsed;
                this.expSNMP.Visibility =
                    (Visibility)converter.Convert(DataSource.DataSourceType == DataSourceTypeEnum.SNMP, null, null, null);
                // Both frame combo boxes get the MCFrameTypeEnum values each time the type is
                // updated.
                cbMCEFrame.ItemsSource = Enum.GetValues(typeof(MCFrameTypeEnum));
                cbMCFrame.ItemsSource = Enum.GetValues(typeof(MCFrameTypeEnum));
            }
        }
    }
}
