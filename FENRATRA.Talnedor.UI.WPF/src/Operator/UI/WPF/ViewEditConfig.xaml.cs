/*
 * Code-behind for a WPF dialog that edits a Model.ClientConfiguration, which is also the window's
 * DataContext so the XAML bindings write straight into it. The constructor keeps the original name
 * and calls Load before the controls are built. UpdateUIText then fills every label, tooltip and
 * layout-mode item from LanguageService. The two combo boxes write their choices back into the
 * configuration as they change. OK copies the name from its text box and calls Save; Cancel
 * restores the kept name and calls Load again.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using FENRATRA.Talnedor.UI.WPF.Controls;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    public partial class ViewEditConfig : Window
    {
        /// <summary>
        /// The object being edited; the handlers and UpdateUIText all read and write it directly
        /// rather than working on a copy.
        /// </summary>
        private Model.ClientConfiguration configuration = null;
        /// <summary>
        /// Name captured in the constructor so Cancel can put it back.
        /// </summary>
        private string backupName = "";

        /// <summary>
        /// The configuration must be assigned before InitializeComponent, because UpdateUIText
        /// reads OptionLayoutMode, and selection handlers raised while the XAML is built also write
        /// into configuration.
        /// </summary>
        public ViewEditConfig(Model.ClientConfiguration c)
        {
            backupName = c.Name;
            c.Load();
            configuration = c;
            InitializeComponent();

            DataContext = c;
            UpdateUIText();
        }

        /// <summary>
        /// Every visible string comes from LanguageService, and one key can feed several controls,
        /// e.g. StringHost labels all three host fields.
        /// </summary>
        private void UpdateUIText()
        {
            Title = LanguageService.Instance["StringEditConfig"];

            ButtonCancel.Content = LanguageService.Instance["StringCancel"];
            ButtonCancel.ToolTip = LanguageService.Instance["StringCancelTooltip"];
            ButtonOK.Content = LanguageService.Instance["StringOK"];
            ButtonOK.ToolTip = LanguageService.Instance["StringOKTooltip"];

            TextBlockName.Text = LanguageService.Instance["StringName"];
            tbName.ToolTip = LanguageService.Instance["StringNameTooltip"];

            tabConnections.Header = LanguageService.Instance["StringConnections"];

            TextBlockProject.Text = LanguageService.Instance["StringProjectFile"];
            comboProjectFile.ToolTip = LanguageService.Instance["StringComboProjectFileTooltip"];
            comboProjectFileContent1.Content = LanguageService.Instance["StringComboProjectFileContent1"];
            comboProjectFileContent2.Content = LanguageService.Instance["StringComboProjectFileContent2"];
            
            TextBlockHost.Text = LanguageService.Instance["StringHost"];

            TextBlockFile.Text = LanguageService.Instance["StringFile"];
            ButtonBrowseFile.ToolTip = LanguageService.Instance["StringFileBrowseTooltip"];
            TextBoxPath.ToolTip = LanguageService.Instance["StringPathTooltip"];

            TextBlockSym3OperatorServer.Text = LanguageService.Instance["StringSym3OperatorServer"];
            cbOperatorServer.Content = LanguageService.Instance["StringSym3OperatorServer"];
            cbOperatorServer.ToolTip = LanguageService.Instance["StringSym3OperatorServerTooltip"];
            TextBlockHost2.Text = LanguageService.Instance["StringHost"];
            TextBoxHost.ToolTip = LanguageService.Instance["StringHostTooltip"];
            TextBlockPort.Text = LanguageService.Instance["StringPort"];
            NumBoxPort.ToolTip = LanguageService.Instance["StringPortTooltip"];
            CheckBoxAutoSyncLbl.Text = LanguageService.Instance["StringAutoSync"];
            CheckBoxAutoSyncLbl.ToolTip = LanguageService.Instance["StringAutoSyncTooltip"];
            CheckBoxAutoSync.ToolTip = LanguageService.Instance["StringAutoSyncTooltip"];

            TextBlockSym3AlarmServer.Text = LanguageService.Instance["StringSym3AlarmServer"];
            cbAlarmServer.Content = LanguageService.Instance["StringSym3AlarmServer"];
            cbAlarmServer.ToolTip = LanguageService.Instance["StringSym3AlarmServerTooltip"];
            TextBlockHost3.Text = LanguageService.Instance["StringHost"];
            TextBoxHost3.ToolTip = LanguageService.Instance["StringHostTooltip2"];
            TextBlockPort2.Text = LanguageService.Instance["StringPort"];
            NumBoxPort2.ToolTip = LanguageService.Instance["StringPortTooltip2"];

            TextBlockSym3AuthenticationServer.Text = LanguageService.Instance["StringSym3AuthenticationServer"];
            TextBlockHost4.Text = LanguageService.Instance["StringHost"];
            TextBoxHost4.ToolTip = LanguageService.Instance["StringHostTooltip3"];
            TextBlockPort4.Text = LanguageService.Instance["StringPort"];
            NumBoxPort4.ToolTip = LanguageService.Instance["StringPortTooltip3"];

            tabOptions.Header = LanguageService.Instance["StringOptions"];

            cbOverrideLayout.Content = LanguageService.Instance["StringProjectLayout"];
            cbOverrideLayout.ToolTip = LanguageService.Instance["StringProjectLayoutTooltip"];

            TextBlockMonitor1.Text = LanguageService.Instance["StringMonitor1"];
            TextBoxMonitor1.ToolTip = LanguageService.Instance["StringMonitorTooltip1"];
            TextBlockMonitor2.Text = LanguageService.Instance["StringMonitor2"];
            TextBoxMonitor2.ToolTip = LanguageService.Instance["StringMonitorTooltip2"];
            TextBlockMonitor3.Text = LanguageService.Instance["StringMonitor3"];
            TextBoxMonitor3.ToolTip = LanguageService.Instance["StringMonitorTooltip3"];
            TextBlockMonitor4.Text = LanguageService.Instance["StringMonitor4"];
            TextBoxMonitor4.ToolTip = LanguageService.Instance["StringMonitorTooltip4"];

            TextBlockOptions.Text = LanguageService.Instance["StringOptions"];

            TextBlockLayoutMode.Text = LanguageService.Instance["StringLayoutMode"];
            ComboBoxLayoutMode.ToolTip = LanguageService.Instance["StringLayoutModeTooltip"];
            tbMaxAlarms.Text = LanguageService.Instance["StringMaxAlarms"];
            numboxMaxAlarms.ToolTip = LanguageService.Instance["StringMaxAlarmsTooltip"];
            tbLayout.Text = LanguageService.Instance["StringLayout"];
            tbMaxEvents.Text = LanguageService.Instance["StringMaxEvents"];
            numboxMaxEvents.ToolTip = LanguageService.Instance["StringMaxEventsTooltip"];
            // The layout items are rebuilt on each call, so their order must match the switch in
            // ComboBoxLayoutMode_SelectionChanged: Fullscreen, WindowFixed, WindowSizable, Frame.
            ComboBoxLayoutMode.Items.Clear();
            ComboBoxLayoutMode.Items.Add(LanguageService.Instance["StringLayoutModeFullscreen"]);
            ComboBoxLayoutMode.Items.Add(LanguageService.Instance["StringLayoutModeWindowFixed"]);
            ComboBoxLayoutMode.Items.Add(LanguageService.Instance["StringLayoutModeWindowSizable"]);
            ComboBoxLayoutMode.Items.Add(LanguageService.Instance["StringLayoutModeFrame"]);
            // The cast relies on LayoutMode's integer values matching the item positions above.
            // Setting the index raises SelectionChanged, which writes the same mode back.
            ComboBoxLayoutMode.SelectedIndex = (int)configuration.OptionLayoutMode;
        }

        /// <summary>
        /// Closing without setting DialogResult makes ShowDialog return false, and the
        /// configuration is reloaded under its original name.
        /// </summary>
        private void Button_Click_Cancel(object sender, RoutedEventArgs e)
        {
            configuration.Name = backupName;
            configuration.Load();
            this.Close();
        }

        /// <summary>
        /// The name is taken from tbName only here, on OK. If Save throws, the message is shown and
        /// the dialog stays open with DialogResult unset.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {            
            try
            {                
                configuration.Name = tbName.Text;
                configuration.Save();

                // Setting DialogResult to true makes the caller's ShowDialog return true.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, LanguageService.Instance["StringError"],
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }        

        /// <summary>
        /// Returns while either panel field is still null, which happens if the event fires during
        /// InitializeComponent before those elements exist.
        /// </summary>
        private void comboProjectFile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (blockUseDownloadServer is null)
                return;
            if (blockUseLocalFile is null)
                return;

            UpdateProjectUI();
        }

        /// <summary>
        /// Maps the stored flag to a combo index: UseLocalFile true selects 1, false selects 0. A
        /// change of index raises SelectionChanged, which leads to UpdateProjectUI.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (configuration.UseLocalFile)
                comboProjectFile.SelectedIndex = 1;
            else
                comboProjectFile.SelectedIndex = 0;
        }

        /// <summary>
        /// Only a confirmed dialog changes LocalProjectFile; if the user cancels, the old path is
        /// kept. The filter lists only .s3o files.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.DefaultExt = ".s3o";
            openFileDialog.Filter = "Talnedor Operator Project files (.s3o)|*.s3o";
            if (openFileDialog.ShowDialog() == true)
            {
                var path = openFileDialog.FileName;
                configuration.LocalProjectFile = path;
            }
        }

        /// <summary>
        /// Index 0 means download server, and every other index means local file. Both flags are
        /// written together so exactly one of them is true. Hidden keeps the hidden panel's layout
        /// space, so the dialog does not resize when switching.
        /// </summary>
        private void UpdateProjectUI()
        {
            if (comboProjectFile.SelectedIndex == 0)
            {
                configuration.HasDownloadServer = true;
                configuration.UseLocalFile = false;
                blockUseDownloadServer.Visibility = Visibility.Visible;
                blockUseLocalFile.Visibility = Visibility.Hidden;
            }
            else
            {
                configuration.HasDownloadServer = false;
                configuration.UseLocalFile = true;
                blockUseDownloadServer.Visibility = Visibility.Hidden;
                blockUseLocalFile.Visibility = Visibility.Visible;
            }
        }

        private void ComboBoxLayoutMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each index maps to a layout mode in the order the items were added. Any other index,
            // including -1 while Items.Clear empties the list, leaves OptionLayoutMode unchanged.
            switch(ComboBoxLayoutMode.SelectedIndex)
            {
                case 0:
                    configuration.OptionLayoutMode = Runtime.LayoutMode.Fullscreen;
                    break;
                case 1:
                    configuration.OptionLayoutMode = Runtime.LayoutMode.WindowFixed;
                    break;
                case 2:
                    configuration.OptionLayoutMode = Runtime.LayoutMode.WindowSizable;
                    break;
                case 3:
                    configuration.OptionLayoutMode = Runtime.LayoutMode.Frame;
                    break;
                default:
                    break;
            }
        }
    }
}
