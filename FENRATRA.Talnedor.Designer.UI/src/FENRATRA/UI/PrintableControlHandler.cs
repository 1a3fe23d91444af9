using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace FENRATRA.UI
{
	/// <summary>
	/// Takes pictures of a control: to the clipboard, or to an image file the user names.
	/// </summary>
	public class PrintableControlHandler
	{
		private readonly Control m_control;
		private readonly bool m_withBorder;

		/// <summary>withBorder includes the control's parent frame (its whole bounds) in the picture.</summary>
		public PrintableControlHandler(Control control, bool withBorder)
		{
			m_control = control;
			m_withBorder = withBorder;
		}

		/// <summary>What the control shows, as a new bitmap.</summary>
		public Bitmap Capture()
		{
			Control source = m_withBorder && m_control.Parent != null ? m_control.Parent : m_control;
			var bitmap = new Bitmap(System.Math.Max(1, source.Width), System.Math.Max(1, source.Height));
			source.DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
			return bitmap;
		}

		public void ScreenshotToClipboard()
		{
			using (Bitmap bitmap = Capture())
				Clipboard.SetImage(bitmap);
		}

		public void ScreenshotToFile()
		{
			using (var dialog = new SaveFileDialog { Title = "Save Screenshot", Filter = "PNG image (*.png)|*.png|JPEG image (*.jpg)|*.jpg|Bitmap (*.bmp)|*.bmp", FileName = "Screenshot.png" })
				if (dialog.ShowDialog(m_control.FindForm()) == DialogResult.OK)
					ScreenshotToFile(dialog.FileName);
		}

		/// <summary>Writes the picture to the file, in the format its extension names.</summary>
		public void ScreenshotToFile(string fileName)
		{
			ImageFormat format = ImageFormat.Png;
			string extension = System.IO.Path.GetExtension(fileName).ToLowerInvariant();
			if (extension == ".jpg" || extension == ".jpeg")
				format = ImageFormat.Jpeg;
			else if (extension == ".bmp")
				format = ImageFormat.Bmp;
			using (Bitmap bitmap = Capture())
				bitmap.Save(fileName, format);
		}
	}
}
