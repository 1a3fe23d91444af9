namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Represents an attached label for a 3D equipment in Symphony 3 project.
    /// </summary>
    public class AttachedLabel : IAttachedLabel
    {
        /// <summary>
        /// Each setter stores the value and pushes it to interopLabel at once. Getters return the
        /// stored value, not one read back from the renderer, so they hold type defaults until
        /// first set.
        /// </summary>
        private ISym3Project project;
        private IRenderer renderer;
        private ILabel3D interopLabel;
        private IBaseEquipment owner;

        private string text;
        private System.Drawing.Color fontColor;
        private System.Drawing.Color backDropColor;
        private AttachedLabelStyle style;
        private double fontSize;
        private bool isFixedSize;
        private bool isAlwaysOnTop;
        private bool isBillboard;
        private bool isVisible;
        private bool isSymbolVisible;
        private float symbolSize;
        private float charSize;
        private bool isFixedSizeInPixelsEnabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="AttachedLabel"/> class for a specified 3D equipment.
        /// </summary>
        /// <param name="equipment">The 3D equipment to attach the label to.</param>
        public AttachedLabel(IBaseEquipment equipment)
        {
            // A null equipment throws here. If BaseProject is not an ISym3Project, the as cast
            // gives null and the Renderer access below throws.
            owner = equipment;
            project = equipment.BaseProject as ISym3Project;
            renderer = project.Renderer;

            var componentID = equipment.ManagedComponent3D.ID;
            interopLabel = renderer.CreateComponentLabel(componentID);
        }

        /// <summary>
        /// Initializes a new instance of the AttachedLabel class.
        /// </summary>
        /// <param name="project">The Sym3Project object.</param>
        /// <param name="id">The ID of the component.</param>
        public AttachedLabel(ISym3Project project, long id)
        {
            // Labels built from a bare component ID leave owner null, so Owner returns null for
            // them.
            this.project = project;
            renderer = project.Renderer;

            interopLabel = renderer.CreateComponentLabel(id);
        }

        /// <summary>
        /// Gets the interop label.
        /// </summary>
        public ILabel3D InteropLabel => interopLabel;

        /// <summary>
        /// Gets the owner of the attached label.
        /// </summary>
        public IBaseEquipment Owner => owner;

        /// <summary>
        /// Gets or sets the text of the attached label.
        /// </summary>
        public string Text
        {
            get => text;
            set
            {
                text = value;
                interopLabel.SetText(value);
            }
        }

        /// <summary>
        /// Sets the position of the attached label.
        /// </summary>
        /// <param name="x">The X-coordinate of the position.</param>
        /// <param name="y">The Y-coordinate of the position.</param>
        /// <param name="z">The Z-coordinate of the position.</param>
        public void SetPosition(double x, double y, double z)
        {
            interopLabel.SetPosition(x, y, z);
        }

        /// <summary>
        /// Gets or sets the font color of the attached label.
        /// </summary>
        public System.Drawing.Color FontColor
        {
            get => fontColor;
            set
            {
                fontColor = value;
                // Channels are scaled from 0–255 bytes to 0–1 floats. For example, R 128 becomes
                // about 0.502 and A 255 becomes 1.0.
                interopLabel.SetFontColour(
                    (float)(value.R / 255.0),
                    (float)(value.G / 255.0),
                    (float)(value.B / 255.0),
                    (float)(value.A / 255.0));
            }
        }

        /// <summary>
        /// Gets or sets the back drop color of the attached label.
        /// </summary>
        public System.Drawing.Color BackDropColor
        {
            get => backDropColor;
            set
            {
                backDropColor = value;
                // Uses the same 0–1 scaling as FontColor.
                interopLabel.SetBackDropColour(
                    (float)(value.R / 255.0),
                    (float)(value.G / 255.0),
                    (float)(value.B / 255.0),
                    (float)(value.A / 255.0));
            }
        }

        /// <summary>
        /// Gets or sets the style of the attached label.
        /// </summary>
        public AttachedLabelStyle Style
        {
            get => style;
            set
            {
                style = value;
                // Any other value is stored but sends nothing, so the renderer keeps its previous
                // style.
                if (value == AttachedLabelStyle.SingleColorFontWithDropShadow)
                    interopLabel.SetLabelStyle(LabelStyle.SingleColorFontWithDropShadow);
                else if (value == AttachedLabelStyle.SingleColorFontWithOutline)
                    interopLabel.SetLabelStyle(LabelStyle.SingleColorFontWithOutline);
                else if (value == AttachedLabelStyle.SingleColorFont)
                    interopLabel.SetLabelStyle(LabelStyle.SingleColorFont);
            }
        }

        /// <summary>
        /// Gets or sets the font size of the attached label.
        /// </summary>
        public double FontSize
        {
            get => fontSize;
            set
            {
                fontSize = value;
                // Writes the same renderer setting as CharSize. Whichever is set last decides the
                // drawn size, and the other property's field does not follow.
                interopLabel.SetCharSize((float)value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the attached label has a fixed size.
        /// </summary>
        public bool IsFixedSize
        {
            get => isFixedSize;
            set
            {
                isFixedSize = value;
                // Drives the same renderer flag as IsFixedSizeInPixelsEnabled, and the two fields
                // can disagree the same way.
                interopLabel.SetFixedSizeInPixelsEnabled(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the attached label is always on top.
        /// </summary>
        public bool IsAlwaysOnTop
        {
            get => isAlwaysOnTop;
            set
            {
                isAlwaysOnTop = value;
                interopLabel.SetAlwaysOnTop(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the attached label is a billboard.
        /// </summary>
        public bool IsBillboard
        {
            get => isBillboard;
            set
            {
                isBillboard = value;
                interopLabel.SetAsBillboard(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the attached label is visible.
        /// </summary>
        public bool IsVisible
        {
            get => isVisible;
            set
            {
                isVisible = value;
                interopLabel.SetVisible(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the symbol is visible.
        /// </summary>
        public bool IsSymbolVisible
        {
            get => isSymbolVisible;
            set
            {
                isSymbolVisible = value;
                interopLabel.SetSymbolVisible(value);
            }
        }

        /// <summary>
        /// Sets the symbol for the attached label.
        /// </summary>
        /// <param name="index">The index of the symbol.</param>
        public void SetSymbol(uint index)
        {
            interopLabel.SetSymbol(index);
        }

        /// <summary>
        /// Gets or sets the size of the symbol for the attached label.
        /// </summary>
        public float SymbolSize
        {
            get => symbolSize;
            set
            {
                symbolSize = value;
                interopLabel.SetSymbolSize(value);
            }
        }

        /// <summary>
        /// Gets or sets the size of the character for the attached label.
        /// </summary>
        public float CharSize
        {
            get => charSize;
            set
            {
                charSize = value;
                interopLabel.SetCharSize(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether fixed size in pixels is enabled for the attached label.
        /// </summary>
        public bool IsFixedSizeInPixelsEnabled
        {
            get => isFixedSizeInPixelsEnabled;
            set
            {
                isFixedSizeInPixelsEnabled = value;
                interopLabel.SetFixedSizeInPixelsEnabled(value);
            }
        }
    }
}
