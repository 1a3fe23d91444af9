using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.ResourceManager
{
    /**
     *  MDI COMMAND CENTER
     *  ResourceImage.cs
     *  Purpose: contains image content and defines necessary methods
     */
    [FENRATRA.Attributes.Sym3ExplorableAttribute(true)]
    public class ResourceImage : Sym3BaseObject, IResourceImage
    { 
        private ToolCompressedImage m_compressedImage = null;

        /// <summary>
        /// Created only in Initialize; until then UpdatePreview does nothing, so PreviewImage stays
        /// null.
        /// </summary>
        private BackgroundWorker worker;

        /// <summary>
        /// The preview image.
        /// </summary>
        private Image previewImage;
        /// <summary>
        /// Preview width in pixels. Height follows the aspect ratio, for example an 800x400 image
        /// gives a 200x100 preview.
        /// </summary>
        private int previewImageWidth = 200;

        #region constructors
        public ResourceImage(IBaseProject project) : base(project) {}


        /// <summary>
        /// Create object from file
        /// </summary>
        /// <param name="project"></param>
        /// <param name="filePath"></param>
        public ResourceImage(IBaseProject project, string filePath) : base(project)
        {
            this.Extension = Path.GetExtension(filePath);
            // The image is stored as compressed JPEG through the Image setter, so the source file
            // is not kept open after this call.
            using (Bitmap bitmap = new Bitmap(filePath))
            {
                this.Image = bitmap;
            }
            this.OriginalSourceFilePath = filePath;
        }

        /// <summary>
        /// Initializes object, initializes image preview built-in renderer.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            this.worker = new BackgroundWorker();
            // Runs on a worker thread and reads Image, which decompresses a fresh copy each time.
            // An image with zero height would divide by zero.
            this.worker.DoWork += (s, e) =>
            {
                //calculate width/height ratio
                double ratio = (double)this.Image.Width / (double)this.Image.Height;

                //apply ratio to preview image width to find resulting height
                int previewHeight = (int)(this.previewImageWidth / ratio);

               this.previewImage = this.ResizeImage(this.Image, this.previewImageWidth, previewHeight, true);

            };
            // The completion event is raised back on the thread that started the worker, so
            // binding updates for the preview happen there.
            this.worker.RunWorkerCompleted += (s, e) =>
            {
                if (e.Error != null || this.previewImage == null)
                    return;
                this.NotifyPropertyChanged("PreviewImage");
            };
        }
        #endregion constructors

        #region methods
        public override string ToString()
		{
            return this.Name;
        }

		public override string TypeName
		{
			get { return "ResourceImage"; }
		}

		public override string DisplayTypeName
		{
			get { return "Image"; }
		}

		/// <summary>
		/// Deep copies Image object.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			return null;
		}


		public override int ImageOpenedIndex
		{
			get { return 5; }
		}

		public override int ImageClosedIndex
		{
			get { return 4; }
		}

		public override object Image16
		{
			get { return FENRATRA.Talnedor.Properties.Resources.Talnedor_Image_16; }
		}

		public override object Image32
		{
			get { return FENRATRA.Talnedor.Properties.Resources.Talnedor_Image_32; }
		}

		#region xml
		public override string ToXmlString()
		{
			ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper(this.TypeName);

			helper.AddString(base.ToXmlString());
			helper.AddElement("Extension", this.Extension);
			helper.AddElement("OriginalSourceFilePath", this.OriginalSourceFilePath);


			return helper.ToString();
		}

		public override void FromXmlString(string xmlText)
		{
			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
			this.FromXmlString(helper);
		}

		public override void FromXmlString(XElement rootElement)
		{
			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
			this.FromXmlString(helper);
		}

		public override void FromXmlString(IToolXmlToObjectHelper helper)
		{
			base.FromXmlString(helper);

			if (helper.Exists("Identifier"))
			{
				this.Identifier = helper.GetInteger("Identifier");
			}
			if (helper.Exists("Extension"))
			{
				this.Extension = helper.GetString("Extension");
			}
			if (helper.Exists("OriginalSourceFilePath"))
			{
				this.OriginalSourceFilePath = helper.GetString("OriginalSourceFilePath");
			}
		}
		#endregion xml
		#endregion methods

		#region properties


		/// <summary>
		/// Gets or sets name of the image.
		/// </summary>
		[Browsable(true), Category("General"), DisplayName("Name")]
		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				base.Name = value;
			}
		}
		/// <summary>
		/// Gets or sets width of the image.
		/// </summary>
		[Browsable(true), Category("Geometry"), DisplayName("Width"),ReadOnly(true)]
		public int Width
		{
			get 
			{
				if (this.Image == null)
				{
					return 0;
				}
				return this.Image.Width; 
			}
		}
		/// <summary>
		/// Gets or sets height of the image.
		/// </summary>
		[Browsable(true), Category("Geometry"), DisplayName("Height"), ReadOnly(true)]
		public int Height
		{
			get 
			{
                if (this.Image == null)
                {
                    return 0;
                }
                return this.Image.Height;
			}
		}

		/// <summary>
		/// Gets or sets image identifier.
		/// </summary>
		public int Identifier { get; set; }


		/// <summary>
		/// Gets or sets image extension.
		/// </summary>
		public string Extension { get; set; }


		/// <summary>
		/// Gets or sets the original resource image file path.
		/// </summary>
		public string OriginalSourceFilePath { get; set; }
      

        /// <summary>
        /// Gets or sets Image.
        /// </summary>
        [Browsable(false)]
        public Image Image 
        {
            get
            {
                // With no image set yet, Width, Height and the preview all see null.
                if (m_compressedImage == null)
                    return null;

                // Each read decompresses a new Image instance, so repeated reads cost a decode and
                // produce separate objects.
                return this.m_compressedImage.GetDecompressedImage();
            }
            set
            {
                // Every image is re-encoded as JPEG, whatever its source format, so PNG
                // transparency is not kept in memory.
                m_compressedImage = new ToolCompressedImage(value, System.Drawing.Imaging.ImageFormat.Jpeg);

                NotifyPropertyChanged("Image");
                NotifyPropertyChanged("Height");
                NotifyPropertyChanged("Width");
                
            }
        }

        public Image PreviewImage
        {
            get
            {
                // The first read starts a background build and returns null; the preview appears
                // later through the PreviewImage change notification.
                if (this.previewImage == null)
                {
                    this.UpdatePreview();
                }

                return this.previewImage;
            }
        }
        #endregion properties

		#region internals

		/// <summary>
		/// Updates resource image with a new image file
		/// </summary>
		/// <param name="filePath"></param>
		public void UpdateFromFile(string filePath)
        {
            // A missing file is ignored silently and the current image stays.
            if (!File.Exists(filePath))
            {
                return;
            }

            this.Extension = Path.GetExtension(filePath);
            using (Bitmap bitmap = new Bitmap(filePath))
            {
                this.Image = bitmap;
            }
			
			//update image preview
			this.UpdatePreview();
		}

        /// <summary>
        /// Updates preview image in background if background worker is not currently busy.
        /// </summary>
        private void UpdatePreview()
        {
            if (this.worker == null)
                return;

            if (!this.worker.IsBusy)
            {
                this.worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Resizes preview image.
        /// </summary>
        /// <param name="FullsizeImage"></param>
        /// <param name="NewWidth"></param>
        /// <param name="MaxHeight"></param>
        /// <param name="OnlyResizeIfWider"></param>
        /// <returns></returns>
        private Image ResizeImage(Image FullsizeImage, int NewWidth, int MaxHeight, bool OnlyResizeIfWider)
        {
            FullsizeImage.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
            FullsizeImage.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);

            // Small images are not enlarged: an image 120 wide stays 120 wide.
            if (OnlyResizeIfWider)
            {
                if (FullsizeImage.Width <= NewWidth)
                {
                    NewWidth = FullsizeImage.Width;
                }
            }

            // Integer math, for example 800x400 at width 200 gives 400*200/800 = 100.
            int NewHeight = FullsizeImage.Height * NewWidth / FullsizeImage.Width;
            if (NewHeight > MaxHeight)
            {
                // Resize with height instead
                NewWidth = FullsizeImage.Width * MaxHeight / FullsizeImage.Height;
                NewHeight = MaxHeight;
            }

            return FullsizeImage.GetThumbnailImage(NewWidth, NewHeight, null, IntPtr.Zero);
        }
		#endregion internals
	}
}
