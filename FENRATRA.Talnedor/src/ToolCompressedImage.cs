using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace FENRATRA
{
	/// <summary>
	/// An image kept as the bytes of one encoded format; each read decodes a new image from them.
	/// </summary>
	public class ToolCompressedImage
	{
		private readonly byte[] data;

		public ToolCompressedImage(Image image, ImageFormat format)
		{
			if (image == null)
				return;
			using (MemoryStream stream = new MemoryStream())
			{
				image.Save(stream, format);
				data = stream.ToArray();
			}
		}

		public Image GetDecompressedImage()
		{
			if (data == null)
				return null;
			using (MemoryStream stream = new MemoryStream(data))
				return new Bitmap(Image.FromStream(stream));
		}
	}
}
