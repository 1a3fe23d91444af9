namespace FENRATRA.Talnedor.ResourceManager
{
    using System.Drawing;
    using FENRATRA.Attributes;

    /// <summary>
    /// Placeholder image with zero size and null image, preview and extension; setters and
    /// UpdateFromFile do nothing.
    /// </summary>
    [Sym3ExplorableAttribute(false)]
    public class NullResourceImage : Sym3BaseObject, IResourceImage
    {
        #region Constructors

        public NullResourceImage(IBaseProject project)
            : base(project)
        {
        }

        #endregion Constructors

        #region Methods

        #endregion Methods

        #region Properties
        /// <summary>
        /// Gets the width of the image.
        /// </summary>
        public int Width => 0;

        /// <summary>
        /// Gets the height of the image.
        /// </summary>
        public int Height => 0;

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        /// <value>The image.</value>
        public Image Image
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Gets the preview image, used when shown in explorers etc.
        /// </summary>
        public Image PreviewImage => null;

        /// <summary>
        /// Gets the extension.
        /// </summary>
        /// <value>The extension.</value>
        public string Extension
        {
            get { return null; }
            set { }
        }
        #endregion Properties

        #region Events

        #endregion Events

        #region Methods

        #endregion Methods

        public void UpdateFromFile(string filePath)
        {

        }

    }
}
