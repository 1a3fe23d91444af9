using System.Drawing;
using System.Windows.Forms;

namespace FENRATRA.UI.Controls
{
	/// <summary>
	/// A button with a drop-down part on its right: a click there shows its context menu below the
	/// button, a click elsewhere is an ordinary click. The image shown follows the button's state
	/// (keys into its image list).
	/// </summary>
	public class SplitButton : Button
	{
		private const int SplitWidth = 18;
		private bool m_hover;
		private bool m_pressed;

		public string NormalImage { get; set; }
		public string HoverImage { get; set; }
		public string ClickedImage { get; set; }
		public string FocusedImage { get; set; }
		public string DisabledImage { get; set; }

		protected override void OnMouseEnter(System.EventArgs e)
		{
			m_hover = true;
			SetImage();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(System.EventArgs e)
		{
			m_hover = false;
			SetImage();
			base.OnMouseLeave(e);
		}

		protected override void OnMouseDown(MouseEventArgs mevent)
		{
			m_pressed = true;
			SetImage();
			if (ContextMenuStrip != null && mevent.Button == MouseButtons.Left && mevent.X >= Width - SplitWidth)
			{
				ContextMenuStrip.Show(this, new Point(0, Height));
				m_pressed = false;
				return;
			}
			base.OnMouseDown(mevent);
		}

		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			m_pressed = false;
			SetImage();
			base.OnMouseUp(mevent);
		}

		protected override void OnEnabledChanged(System.EventArgs e)
		{
			SetImage();
			base.OnEnabledChanged(e);
		}

		private void SetImage()
		{
			string key = !Enabled ? DisabledImage : m_pressed ? ClickedImage : m_hover ? HoverImage : Focused ? FocusedImage : NormalImage;
			if (!string.IsNullOrEmpty(key) && ImageList != null && ImageList.Images.ContainsKey(key))
				ImageKey = key;
		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			base.OnPaint(pevent);
			if (ContextMenuStrip == null)
				return;
			int x = Width - SplitWidth;
			pevent.Graphics.DrawLine(SystemPens.ButtonShadow, x, 4, x, Height - 4);
			var arrow = new[] { new Point(x + 5, Height / 2 - 1), new Point(x + 13, Height / 2 - 1), new Point(x + 9, Height / 2 + 3) };
			pevent.Graphics.FillPolygon(SystemBrushes.ControlText, arrow);
		}
	}
}
