using System;
using System.Drawing;
using System.Windows.Forms;
using FENRATRA.UI;

namespace FENRATRA.Talnedor.UI.Forms
{
	/// <summary>
	/// Saves the project to the file while telling the user so. The dialog ends with OK once the
	/// project is saved; a failure is shown and the dialog ends with Abort.
	/// </summary>
	public class FormSaving : Form
	{
		public FormSaving()
		{
			Text = "Saving";
			Name = "FormSaving";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(320, 60);
			Controls.Add(new Label { Name = "labelSaving", Text = "Saving the project, please wait...", AutoSize = true, Location = new Point(16, 22) });
		}

		/// <summary>The file to save to.</summary>
		public string File { get; set; }

		public ISym3Project Project { get; set; }

		/// <summary>The failure of the last save, or null.</summary>
		public Exception Error { get; private set; }

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			Refresh();
			DialogResult = Save() ? DialogResult.OK : DialogResult.Abort;
			if (Error != null)
				TextManager.Current.ShowExceptionMessage(Error);
		}

		/// <summary>Saves the project to File; false (with Error set) when that fails.</summary>
		public bool Save()
		{
			Error = null;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				Project.SaveAs(File);
				return true;
			}
			catch (Exception ex)
			{
				Error = ex is System.Reflection.TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
				return false;
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}
	}
}
