using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// The script text being edited or debugged (CodeText), with the debugger's choice of how a
    /// paused script goes on: Step stops again at the next statement, RunThrough runs it to the end.
    /// </summary>
    public class ViewScriptEditor : UserControl
    {
        private readonly TextBox text = new TextBox
        {
            AcceptsReturn = true,
            AcceptsTab = true,
            FontFamily = new FontFamily("Consolas, Courier New"),
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
        };

        public ViewScriptEditor()
        {
            Content = text;
        }

        /// <summary>The script's text.</summary>
        public string CodeText
        {
            get { return text.Text; }
            set { text.Text = value ?? string.Empty; }
        }

        /// <summary>True while the script is to stop at each statement.</summary>
        public bool Stepping { get; private set; }

        /// <summary>Goes on to the next statement and stops there.</summary>
        public void Step()
        {
            Stepping = true;
        }

        /// <summary>Goes on to the end of the script without stopping.</summary>
        public void RunThrough()
        {
            Stepping = false;
        }
    }
}
