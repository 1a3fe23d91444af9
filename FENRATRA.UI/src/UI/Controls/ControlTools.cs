using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FENRATRA.UI.Controls
{
	/// <summary>
	/// A user control that edits settings: the options panel applies or resets it and asks whether
	/// it was changed.
	/// </summary>
	public class UserControlEx : UserControl
	{
		/// <summary>
		/// True when the user changed something not yet applied.
		/// </summary>
		public virtual bool Modified { get; set; }

		/// <summary>
		/// Stores the edited values; false when they cannot be stored.
		/// </summary>
		public virtual bool Apply()
		{
			Modified = false;
			return true;
		}

		/// <summary>
		/// Shows the stored values again, dropping the edits.
		/// </summary>
		public virtual void Reset()
		{
			Modified = false;
		}
	}

	/// <summary>
	/// The colours of one Office 2007 item state: a gradient from top to bottom and a border.
	/// </summary>
	public class Office2007ItemColors
	{
		public Office2007ItemColors(Color top, Color bottom, Color border)
		{
			Top = top;
			Bottom = bottom;
			Border = border;
		}

		public Color Top { get; private set; }
		public Color Bottom { get; private set; }
		public Color Border { get; private set; }
	}

	/// <summary>
	/// Drawing of Office 2007 style list items.
	/// </summary>
	public static class Office2007Helpers
	{
		public static readonly Office2007ItemColors _itemToolItemSelectedColors = new Office2007ItemColors(Color.FromArgb(255, 244, 204), Color.FromArgb(255, 214, 154), Color.FromArgb(219, 206, 153));
		public static readonly Office2007ItemColors _itemToolItemPressedColors = new Office2007ItemColors(Color.FromArgb(252, 151, 61), Color.FromArgb(255, 184, 94), Color.FromArgb(142, 129, 101));
		public static readonly Office2007ItemColors _itemToolItemCheckPressColors = new Office2007ItemColors(Color.FromArgb(255, 189, 105), Color.FromArgb(255, 231, 162), Color.FromArgb(194, 118, 43));

		/// <summary>
		/// Fills the rectangle with the vertical gradient of the colours and draws their border
		/// with rounded corners.
		/// </summary>
		public static void DrawGradientItem(Graphics g, Rectangle rect, Office2007ItemColors colors)
		{
			if (rect.Width < 2 || rect.Height < 2)
				return;
			using (GraphicsPath path = RoundedRectangle(new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1), 2))
			{
				using (var brush = new LinearGradientBrush(rect, colors.Top, colors.Bottom, LinearGradientMode.Vertical))
					g.FillPath(brush, path);
				using (var pen = new Pen(colors.Border))
					g.DrawPath(pen, path);
			}
		}

		private static GraphicsPath RoundedRectangle(Rectangle r, int radius)
		{
			var path = new GraphicsPath();
			int d = radius * 2;
			path.AddArc(r.X, r.Y, d, d, 180, 90);
			path.AddArc(r.Right - d, r.Y, d, d, 270, 90);
			path.AddArc(r.Right - d, r.Bottom - d, d, d, 0, 90);
			path.AddArc(r.X, r.Bottom - d, d, d, 90, 90);
			path.CloseFigure();
			return path;
		}
	}

	/// <summary>
	/// Icons of several sizes.
	/// </summary>
	public static class IconTools
	{
		private static readonly int[] Sizes = { 16, 24, 32, 48 };

		/// <summary>
		/// The images of an icon, one icon per size it holds.
		/// </summary>
		public static Icon[] SplitIcon(Icon icon)
		{
			var list = new List<Icon>();
			var seen = new HashSet<int>();
			foreach (int size in Sizes)
			{
				var sized = new Icon(icon, size, size);
				if (seen.Add(sized.Width))
					list.Add(sized);
				else
					sized.Dispose();
			}
			return list.ToArray();
		}

		/// <summary>
		/// The icon of the set with this width, or null.
		/// </summary>
		public static Icon GetIconBySize(Icon[] iconSet, int size)
		{
			if (iconSet == null)
				return null;
			foreach (Icon icon in iconSet)
				if (icon != null && icon.Width == size)
					return icon;
			return null;
		}
	}

	/// <summary>
	/// A button with a drop-down part on its right that opens its ContextMenuStrip; its image
	/// (from the ImageList) follows the state: normal, hover, focused, clicked, disabled.
	/// </summary>
	public class SplitButton : Button
	{
		private const int SplitWidth = 14;
		private bool hover;
		private bool pressed;

		public string NormalImage { get; set; }
		public string HoverImage { get; set; }
		public string FocusedImage { get; set; }
		public string ClickedImage { get; set; }
		public string DisabledImage { get; set; }

		private void UpdateImage()
		{
			string key = !Enabled ? DisabledImage : pressed ? ClickedImage : hover ? HoverImage : Focused ? FocusedImage : NormalImage;
			if (ImageList != null && !string.IsNullOrEmpty(key) && ImageList.Images.ContainsKey(key))
				ImageKey = key;
		}

		private bool OnSplit(Point p)
		{
			return p.X >= Width - SplitWidth;
		}

		protected override void OnMouseEnter(EventArgs e) { hover = true; UpdateImage(); base.OnMouseEnter(e); }
		protected override void OnMouseLeave(EventArgs e) { hover = false; pressed = false; UpdateImage(); base.OnMouseLeave(e); }
		protected override void OnGotFocus(EventArgs e) { UpdateImage(); base.OnGotFocus(e); }
		protected override void OnLostFocus(EventArgs e) { UpdateImage(); base.OnLostFocus(e); }
		protected override void OnEnabledChanged(EventArgs e) { UpdateImage(); base.OnEnabledChanged(e); }

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && OnSplit(e.Location) && ContextMenuStrip != null)
			{
				ContextMenuStrip.Show(this, new Point(0, Height));
				return;
			}
			pressed = true;
			UpdateImage();
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			pressed = false;
			UpdateImage();
			base.OnMouseUp(e);
		}

		protected override void OnClick(EventArgs e)
		{
			var me = e as MouseEventArgs;
			if (me != null && OnSplit(me.Location))
				return;
			base.OnClick(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int x = Width - SplitWidth / 2 - 3, y = Height / 2 - 1;
			e.Graphics.FillPolygon(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText, new[] { new Point(x, y), new Point(x + 7, y), new Point(x + 3, y + 4) });
			e.Graphics.DrawLine(SystemPens.ControlDark, Width - SplitWidth, 4, Width - SplitWidth, Height - 4);
		}
	}
}
