/*
 * Edits one host name in a dialog. Window_Loaded copies HostName into textBox1, each text change
 * writes the box back through HostName, and OK closes with DialogResult true, so a caller sets
 * HostName before showing the dialog and reads it afterwards.
 */
using System.Windows;

namespace FENRATRA.Talnedor.StatePlayer
{
    public partial class SettingsWindow : Window
    {
        string m_HostName;

        public SettingsWindow()
        {
            InitializeComponent();
        }

        public string HostName
        { 
            get { return m_HostName; }
            // The stored value never keeps leading or trailing whitespace, so " host " typed in
            // the box reads back as "host".
            set { m_HostName = value.Trim(); }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            textBox1.Text = HostName;
        }

        private void textBox1_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            HostName = textBox1.Text;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
