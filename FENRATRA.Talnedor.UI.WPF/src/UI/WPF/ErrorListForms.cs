using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FENRATRA.UI.Forms
{
    /// <summary>A dialog listing the errors a check found, one a line, with an OK button.</summary>
    public class FormErrorList : Form
    {
        protected readonly ListBox list = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true };

        public FormErrorList()
        {
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(list);
            Controls.Add(ok);
            AcceptButton = ok;
            ClientSize = new Size(500, 300);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
        }

        /// <summary>The dialog's caption.</summary>
        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public void SetErrorList(List<string> errors)
        {
            list.Items.Clear();
            foreach (var error in errors)
            {
                list.Items.Add(error);
            }
        }
    }

    /// <summary>A dialog listing the errors and then the warnings a check found.</summary>
    public class FormErrorAndWarningList : FormErrorList
    {
        public void SetErrorList(List<string> errors, List<string> warnings)
        {
            list.Items.Clear();
            foreach (var error in errors)
            {
                list.Items.Add("Error: " + error);
            }
            foreach (var warning in warnings)
            {
                list.Items.Add("Warning: " + warning);
            }
        }
    }
}
