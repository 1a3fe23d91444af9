using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FENRATRA.UI
{
	public enum AwesomePanelImageMode { None, Tile, Stretch, Center }

	public enum AwesomePanelGradient { Horizontal, Vertical, ForwardDiagonal, BackwardDiagonal }

	/// <summary>
	/// A panel painted as a rounded rectangle (corner Radius) filled with a gradient from
	/// FirstColor to SecondColor, with a border, an optional drop shadow and an optional
	/// background image.
	/// </summary>
	public class AwesomePanel : Panel
	{
		public AwesomePanel()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint, true);
		}

		public AwesomePanel(IContainer container) : this()
		{
			container?.Add(this);
		}

		public SmoothingMode Antialias { get; set; } = SmoothingMode.AntiAlias;
		public Image BackgroundImageEx { get; set; }
		public AwesomePanelImageMode BackgroundImageWrap { get; set; }
		public Color BorderColor { get; set; } = Color.Gray;
		public uint BorderWidth { get; set; } = 1;
		public Color FirstColor { get; set; } = Color.WhiteSmoke;
		public Color SecondColor { get; set; } = Color.White;
		public Color HatchColor { get; set; } = Color.White;
		public AwesomePanelGradient GradientMode { get; set; } = AwesomePanelGradient.Vertical;
		public uint Radius { get; set; }
		public Color ShadowColor { get; set; } = Color.Black;
		public uint ShadowDistance { get; set; }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			g.SmoothingMode = Antialias;
			var bounds = new Rectangle(0, 0, Width - 1 - (int)ShadowDistance, Height - 1 - (int)ShadowDistance);
			if (bounds.Width <= 0 || bounds.Height <= 0)
				return;
			if (ShadowDistance > 0)
				using (GraphicsPath shadow = RoundedRectangle(new Rectangle(bounds.X + (int)ShadowDistance, bounds.Y + (int)ShadowDistance, bounds.Width, bounds.Height)))
				using (var brush = new SolidBrush(Color.FromArgb(64, ShadowColor)))
					g.FillPath(brush, shadow);
			using (GraphicsPath path = RoundedRectangle(bounds))
			{
				using (var brush = new LinearGradientBrush(new Rectangle(0, 0, bounds.Width + 1, bounds.Height + 1), FirstColor, SecondColor, Mode()))
					g.FillPath(brush, path);
				if (BackgroundImageEx != null)
					DrawImage(g, path, bounds);
				if (BorderWidth > 0)
					using (var pen = new Pen(BorderColor, BorderWidth))
						g.DrawPath(pen, path);
			}
		}

		private void DrawImage(Graphics g, GraphicsPath clip, Rectangle bounds)
		{
			Region old = g.Clip;
			g.SetClip(clip);
			switch (BackgroundImageWrap)
			{
				case AwesomePanelImageMode.Tile:
					using (var brush = new TextureBrush(BackgroundImageEx))
						g.FillRectangle(brush, bounds);
					break;
				case AwesomePanelImageMode.Stretch:
					g.DrawImage(BackgroundImageEx, bounds);
					break;
				case AwesomePanelImageMode.Center:
					g.DrawImage(BackgroundImageEx, bounds.X + (bounds.Width - BackgroundImageEx.Width) / 2, bounds.Y + (bounds.Height - BackgroundImageEx.Height) / 2);
					break;
				default:
					g.DrawImage(BackgroundImageEx, bounds.Location);
					break;
			}
			g.Clip = old;
		}

		private LinearGradientMode Mode()
		{
			switch (GradientMode)
			{
				case AwesomePanelGradient.Horizontal: return LinearGradientMode.Horizontal;
				case AwesomePanelGradient.ForwardDiagonal: return LinearGradientMode.ForwardDiagonal;
				case AwesomePanelGradient.BackwardDiagonal: return LinearGradientMode.BackwardDiagonal;
				default: return LinearGradientMode.Vertical;
			}
		}

		private GraphicsPath RoundedRectangle(Rectangle r)
		{
			var path = new GraphicsPath();
			int d = (int)System.Math.Min(Radius * 2, (uint)System.Math.Min(r.Width, r.Height));
			if (d <= 0)
			{
				path.AddRectangle(r);
				return path;
			}
			path.AddArc(r.X, r.Y, d, d, 180, 90);
			path.AddArc(r.Right - d, r.Y, d, d, 270, 90);
			path.AddArc(r.Right - d, r.Bottom - d, d, d, 0, 90);
			path.AddArc(r.X, r.Bottom - d, d, d, 90, 90);
			path.CloseFigure();
			return path;
		}
	}
}
