using System.Drawing;
using System;
using System.CodeDom.Compiler;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor.ResourceManager
{
    /// <summary>
    /// Placeholder colour that always reads as white with -1 alpha and OLE values; colour setters
    /// and event subscriptions are ignored.
    /// </summary>
    [Sym3ExplorableAttribute(false)]
    public class NullResourceColor : Sym3BaseObject, IResourceColor
    {
        #region Constructors


        public NullResourceColor(IBaseProject project)
            : base(project)
        {
        }

        #endregion Constructors

        #region Methods

        #endregion Methods

        #region Properties

        /// <summary>
        /// Gets or sets unique index used to represent the color in YMS, etc. 
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// Gets the primary color, always white.
        /// </summary>
        public Color PrimaryColor
        {
            get { return Color.White; }
            set { }
        }
        public Color SecondaryColor
        {
            get { return Color.White; }
            set { }
        }

        /// <summary>
        /// Gets or sets whether the color flashes.
        /// </summary>
        public bool Flash { get; set; }

        /// <summary>
        /// Gets or sets the flash rate.
        /// </summary>
        public uint FlashRate { get; set; }

        /// <summary>
        /// Gets or sets the transparency in percent.
        /// </summary>
        public int TransparencyPercent { get; set; }

        /// <summary>
        /// Gets the alpha value, always -1.
        /// </summary>
        public int Alpha => -1;

        /// <summary>
        /// Gets the active color, always none.
        /// </summary>
        public Color? ActiveColor { get => default(Color?); set { } }

        /// <summary>
        /// Gets the primary color as OLE value, always -1.
        /// </summary>
        public int PrimaryColorOle => -1;

        /// <summary>
        /// Gets the secondary color as OLE value, always -1.
        /// </summary>
        public int SecondaryColorOle => -1;

        #endregion Properties

        #region Events

        /// <summary>
        /// Is fired when colors starts/stops flashing.
        /// </summary>
        public event EventHandler OnColorFlash
        {
            // Subscriptions are discarded, so handlers are never called.
            add
            {
            }
            remove
            {
            }
        }

        #endregion Events

        #region IMimicObject Members

        public ISubSystem SubSystem
        {
            get
            {
                return default(ISubSystem);
            }
            set
            {
            }
        }
        #endregion IMimicObject Members
    }
}
