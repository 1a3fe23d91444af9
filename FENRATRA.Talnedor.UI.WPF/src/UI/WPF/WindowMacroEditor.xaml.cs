/*
 * Dialog window for editing macro text: Macro reads and writes the hosted editor's CodeText, and
 * the two buttons set DialogResult before closing.
 */
using System.Windows;


namespace FENRATRA.Talnedor.UI.WPF
{
    public partial class WindowMacroEditor : Window
    {
        public string Macro
        {
            get { return this.editor.CodeText; }
            set { this.editor.CodeText = value; }
        }

        public WindowMacroEditor()
        {
            InitializeComponent();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        /// <summary>
        /// DialogResult true marks the text as accepted; Cancel sets false instead.
        /// </summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }
  
    }
}
