using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace FENRATRA
{
	/// <summary>
	/// The message dialog of TextManager: an icon for the message type, the text looked up by id
	/// (the id itself when there is no resource manager or no such text) formatted with the
	/// arguments, the buttons of the type and, when asked, a "Don't show this message again" box.
	/// </summary>
	public class FormMessage : Form
	{
		private readonly CheckBox checkBoxNotAgain;
		private readonly Label labelText;

		public FormMessage(ResourceManager manager, MessageType messType, bool hasShowNextTimeOption, string id, params object[] args)
		{
			string text = manager == null ? null : manager.GetString(id);
			if (text == null)
				text = id;
			text = ToolString.Format(text, args);
			MessageType = messType;

			Text = TextManager.Application != null ? TextManager.Application.ProductName : Application.ProductName;
			Name = "FormMessage";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(420, 150);

			var icon = new PictureBox { Location = new Point(12, 14), Size = new Size(32, 32), Image = IconOf(messType).ToBitmap(), Name = "pictureBoxIcon" };
			labelText = new Label { Location = new Point(56, 14), Size = new Size(352, 70), Text = text, Name = "labelText" };
			checkBoxNotAgain = new CheckBox { Location = new Point(56, 88), AutoSize = true, Text = "Don't show this message again", Visible = hasShowNextTimeOption, Name = "checkBoxNotAgain" };
			Controls.AddRange(new Control[] { icon, labelText, checkBoxNotAgain });

			if (IsYesNo(messType))
			{
				Button yes = AddButton("Yes", DialogResult.Yes, 240);
				Button no = AddButton("No", DialogResult.No, 330);
				AcceptButton = yes;
				CancelButton = no;
			}
			else
			{
				Button ok = AddButton("OK", DialogResult.OK, 330);
				AcceptButton = ok;
				CancelButton = ok;
			}
		}

		public MessageType MessageType { get; private set; }

		/// <summary>
		/// False once the user ticked "Don't show this message again".
		/// </summary>
		public bool ShowNextTime
		{
			get { return !checkBoxNotAgain.Checked; }
		}

		public string MessageText
		{
			get { return labelText.Text; }
		}

		private Button AddButton(string text, DialogResult result, int x)
		{
			var b = new Button { Text = text, DialogResult = result, Location = new Point(x, 116), Size = new Size(80, 24), Name = "button" + text };
			Controls.Add(b);
			return b;
		}

		private static bool IsYesNo(MessageType type)
		{
			return type == MessageType.Question || type == MessageType.Confirmation || type == MessageType.YesNo;
		}

		private static Icon IconOf(MessageType type)
		{
			switch (type)
			{
				case MessageType.Warning: return SystemIcons.Warning;
				case MessageType.Error:
				case MessageType.FatalError: return SystemIcons.Error;
				case MessageType.Question:
				case MessageType.Confirmation:
				case MessageType.YesNo: return SystemIcons.Question;
				default: return SystemIcons.Information;
			}
		}
	}

	/// <summary>
	/// Shows an exception: its message, and its full text (type, inner exceptions, stack) below.
	/// </summary>
	public class FormExceptionMessage : Form
	{
		public FormExceptionMessage(Exception exception)
		{
			Text = "Error";
			Name = "FormExceptionMessage";
			FormBorderStyle = FormBorderStyle.Sizable;
			ShowInTaskbar = false;
			ClientSize = new Size(560, 360);
			MinimizeBox = false;

			var message = new Label { Dock = DockStyle.Top, Height = 48, Padding = new Padding(8), Text = exception == null ? "" : exception.Message, Name = "labelMessage" };
			var details = new TextBox
			{
				Dock = DockStyle.Fill,
				Multiline = true,
				ReadOnly = true,
				ScrollBars = ScrollBars.Both,
				WordWrap = false,
				Text = exception == null ? "" : exception.ToString(),
				Name = "textBoxDetails",
			};
			var bottom = new Panel { Dock = DockStyle.Bottom, Height = 36 };
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right | AnchorStyles.Top, Location = new Point(470, 6), Size = new Size(80, 24) };
			bottom.Controls.Add(ok);
			Controls.Add(details);
			Controls.Add(message);
			Controls.Add(bottom);
			AcceptButton = ok;
			CancelButton = ok;
		}
	}
}
