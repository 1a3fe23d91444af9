/*
 * Runs an editor window that can attach to another running process by its id and send edited
 * equipment back to it. Init creates the view model with a dialog service, initializes the control
 * uc with it, and then attaches at once if the id is nonzero. Attaching starts the communication
 * client, optionally pauses so a debugger can attach, informs the view model, stores the id and
 * watches the source process so this process ends when that one exits. Closing the window can be
 * vetoed, may commit changes over the client channel, and then shuts the client down; once closed,
 * the process kills itself.
 */
using System;
using System.Windows;

using FENRATRA.Talnedor.UI.WPF;
using System.IO;
using System.Diagnostics;
using System.Windows.Threading;
using FENRATRA.Talnedor.Communication;
using System.Configuration;

namespace FENRATRA.Talnedor.EquipmentEditor
{
    /// <summary>
    /// Interaction logic for EquipmentEditorWindow.xaml
    /// </summary>
    public partial class EquipmentEditorWindow : Window
    {
        /// <summary>
        /// Zero means not attached; it becomes positive only at the end of the attach sequence, and
        /// Window_Closing offers a commit only when it is positive.
        /// </summary>
        int sourceProcessId = 0;
        ViewModelEquipmentEditor mainViewModel;

        public EquipmentEditorWindow()
        {
            InitializeComponent();

            // Closing the allotment equipment editor would crash talnedor.exe, because the instance communicating with talnedor.exe were closed before the editor
            Closed += (s, e) => {
                this.uc.Close();
                // Kill ends this process immediately, so nothing after the window has closed gets
                // to run.
                Process.GetCurrentProcess().Kill();
            };
        }
        public void Init(int sourceProcessId)
        {
            IDialogService dlgService = new DialogService();
            mainViewModel = new ViewModelEquipmentEditor(dlgService);
            // Close is wired in only when the view model has no exit action of its own yet.
            if (mainViewModel.ExitAction == null)
            {
                mainViewModel.ExitAction = this.Close;
            }
            uc.Init(mainViewModel);
            // Attaches without the confirmation prompt that AttachToSym3Process shows.
            LocalAttachToSym3Process(sourceProcessId);
        }
        public void AttachToSym3Process(int sourceProcessId)
        {
            if (MessageBox.Show(this, "Do you want to attach to processId: " + sourceProcessId + "?", "Attach", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                LocalAttachToSym3Process(sourceProcessId);
            }
        }
        private void LocalAttachToSym3Process(int sourceProcessId)
        {
            // An id of zero means there is no source process, so the editor stays standalone.
            if (sourceProcessId == 0)
            {
                return;
            }
            MyEquipmentServiceCommunication.Instance.StartClient(sourceProcessId);

            // The pause happens only when the HoldForDebug setting equals "true", ignoring case; a
            // missing or different value skips it.
            string holdForDebug = ConfigurationManager.AppSettings.Get("HoldForDebug");
            if (string.IsNullOrEmpty(holdForDebug) == false && holdForDebug.ToLower() == "true")
            {
                MessageBox.Show("Hold on, now you have time to attach debugger to process...");
            }

            this.mainViewModel.AttachToProcess(sourceProcessId);
            this.sourceProcessId = sourceProcessId;

            // EnableRaisingEvents must be true, or Exited is never raised for this process object.
            var proc = Process.GetProcessById(sourceProcessId);
            proc.EnableRaisingEvents = true;
            proc.Exited += process_Exited;

        }

        void process_Exited(object sender, EventArgs e)
        {
            // Marshal to GUI thread
            Dispatcher.BeginInvoke(
                DispatcherPriority.Background,
                (Action)delegate
                {
                    // Still kill EquipmentEditor if Talnedor was disconnected                             
                    Process.GetCurrentProcess().Kill();                    
                });
        }
        private void Shutdown()
        {
            MyEquipmentServiceCommunication.Instance.CloseClient();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (mainViewModel.IsSimulationRunning)
            {
                MessageBox.Show("Cannot exit, simulation is running", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                e.Cancel = true;
                return;
            }
            if (sourceProcessId > 0)
            {
                // Cancel keeps the window open; No skips the commit but still shuts the client
                // down.
                MessageBoxResult result = MessageBox.Show("Do you want to commit changes to Talnedor?", "Apply", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (result == MessageBoxResult.Yes)
                {
                    mainViewModel.ApplyChanges();

                    var shouldCopyOutFileForSafety = true;
                    string fileCopy = null;
                    try
                    {
                        // If the temporary copy cannot be made, there is no rescue file, so the
                        // later message and delete are both skipped.
                        fileCopy = Path.GetTempFileName();
                        File.Copy(mainViewModel.SelectedPath, fileCopy, true);
                    }
                    catch (IOException)
                    {
                        shouldCopyOutFileForSafety = false;
                    }

                    try
                    {
                        MyEquipmentServiceCommunication.Instance.ClientChannel.SetMyEquipmentFromProjectFile(mainViewModel.SelectedPath);
                    }
                    catch (Exception)
                    {
                        // The rescue copy is deleted right after this message box closes, so the
                        // user must save it before dismissing it.
                        if (shouldCopyOutFileForSafety)
                            // Rescue copy was created.
                            MessageBox.Show($"Please make a copy of the file {fileCopy} before closing this message box and try " + 
                                  "importing it into talnedor to save your work. ");
                    }

                    // The copy is removed whether or not sending the file succeeded.
                    if (shouldCopyOutFileForSafety)
                        File.Delete(fileCopy);
                }
            }
            try
            {
                // Errors from closing the client are swallowed so that closing the window is not
                // blocked.
                Shutdown();
            }
            catch (Exception)
            {
            }
        }
    }
}
