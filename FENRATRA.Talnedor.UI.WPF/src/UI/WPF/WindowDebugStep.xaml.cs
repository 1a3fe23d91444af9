/*
 * Shows one stop of a Jint script debugger. Setting DebugInformation fills in the line number, the
 * statement text, the local variables and the call stack. Each button closes the window; Run
 * through and Next statement first call ScriptEditor to continue execution, so ScriptEditor must
 * be set before either is clicked.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Jint.Debugger;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// Interaction logic for WindowDebugStep.xaml
    /// </summary>
    public partial class WindowDebugStep : System.Windows.Window
    {
        public DebugInformation DebugInformation {
            set {
                this.tbLine.Text = "Line " + value.CurrentStatement.Source.Start.Line;
                this.tbStatement.Text = value.CurrentStatement.Source.Code;
                WriteVariables(value);
                WriteCallStack(value);
            }
        }

        private void WriteCallStack(DebugInformation debugInformation) {
            StringBuilder sb = new StringBuilder();
            foreach (var call in debugInformation.CallStack) {
                sb.AppendLine(call);
            }

            tbCallStack.Text = sb.ToString();
        }

        private void WriteVariables(DebugInformation debugInformation) {
            StringBuilder sb = new StringBuilder();

            foreach (var pair in debugInformation.Locals) {
                object type = pair.Value.GetType();

                // The NaN and Infinity globals are skipped.
                if (pair.Key == "NaN" || pair.Key == "Infinity") {
                    continue;
                }
                // Only JsObject locals with a non-null Value and a Type of "number" or "string"
                // are listed, with strings quoted, e.g. count = 3 and name = "abc"; every other
                // local is left out.
                if (pair.Value is Jint.Native.JsObject) {
                    Jint.Native.JsObject jobj = pair.Value as Jint.Native.JsObject;
                    if (jobj.Value != null) {
                        string var = null;
                        switch (jobj.Type) {
                            case "number": var = jobj.Value.ToString(); break;
                            case "string": var = "\"" + jobj.Value.ToString() + "\""; break;
                        }
                        if (var != null) {
                            sb.AppendLine(pair.Key + " = " + var);
                        }
                    }
                }
            }

            
            tbVariables.Text = sb.ToString();
        }

        public WindowDebugStep()
        {
            InitializeComponent();
        }

        private void buttonRunThrough_Click(object sender, RoutedEventArgs e) {
            ScriptEditor.RunThrough();
            
            Close();
        }

        private void buttonNextBreakPoint_Click(object sender, RoutedEventArgs e) {
            // Closes without calling ScriptEditor, unlike the other two buttons.
            Close();
        }

        private void buttonNextStatement_Click(object sender, RoutedEventArgs e) {
            ScriptEditor.Step();
            Close();                                   
        }

        /// <summary>
        /// Set by the code that opens this window; the RunThrough and Step handlers use it without
        /// a null check.
        /// </summary>
        public ViewScriptEditor ScriptEditor { get; set; }
    }
}
