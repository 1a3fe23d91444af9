using System;
using System.Drawing;
using System.Windows.Forms;

namespace FENRATRA.UI.Forms
{
	/// <summary>
	/// Makes a form stick to the edges of the screen's working area: moved within a few pixels of
	/// an edge, it snaps onto it.
	/// </summary>
	public class StickyWindow
	{
		private const int Gap = 12;
		private readonly Form form;
		private bool moving;

		public StickyWindow(Form form)
		{
			this.form = form;
			form.Move += OnMove;
		}

		private void OnMove(object sender, EventArgs e)
		{
			if (moving || form.WindowState != FormWindowState.Normal)
				return;
			Rectangle area = Screen.FromControl(form).WorkingArea;
			Rectangle r = form.Bounds;
			int x = r.X, y = r.Y;
			if (Math.Abs(r.Left - area.Left) <= Gap) x = area.Left;
			else if (Math.Abs(r.Right - area.Right) <= Gap) x = area.Right - r.Width;
			if (Math.Abs(r.Top - area.Top) <= Gap) y = area.Top;
			else if (Math.Abs(r.Bottom - area.Bottom) <= Gap) y = area.Bottom - r.Height;
			if (x == r.X && y == r.Y)
				return;
			moving = true;
			try
			{
				form.Location = new Point(x, y);
			}
			finally
			{
				moving = false;
			}
		}
	}
}
