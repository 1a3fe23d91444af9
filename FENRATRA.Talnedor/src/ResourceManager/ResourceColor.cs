/*
 * Models a project color resource with a primary and a secondary color, a transparency and an
 * optional flash mode. Initialize must run before flashing: it sets the active color to the
 * primary and wires a Windows Forms timer, whose ticks swap ActiveColor between the two colors and
 * raise the color-flash event. Setters that change a color or flash setting re-register the color
 * with the project renderer when one exists and raise a property-changed notification. ToXmlString
 * and FromXmlString round-trip the colors, flash settings, transparency, alphas and subsystem Id.
 * FromXmlString writes most fields directly, so it does not start the timer even when Flash is
 * true.
 */
using FENRATRA.Attributes;
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.ResourceManager
{
    /**
     *  MDI COMMAND CENTER
     *  ResourceColor.cs
     *  Purpose: Contains Color information like display color, flash color, flash rate etc
     */
    [Sym3ExplorableAttribute(true)]
    public class ResourceColor : Sym3BaseObject, IResourceColor
    {
        /// <summary>
        /// Color to display on .
        /// </summary>
        private Color? m_activeColor;

		#region fields

        private Color m_PrimaryColor = Color.Red;
        private Color m_SecondaryColor = Color.White;
        private bool m_Flash = false;
        /// <summary>
        /// This starts from the shared default. It reaches the timer only through the FlashRate
        /// setter or FromXmlString.
        /// </summary>
        private uint m_FlashRate = DefaultSettings.ColorFlashRate;
        private byte m_TransparencyPercent = DefaultSettings.ColorTransparencyPercent;
		#endregion fields

		#region constructors
		public ResourceColor(IBaseProject project) : base(project) { }

		public ResourceColor(IBaseProject project, string xml) : base(project, xml) { }
        #endregion

        #region methods
        public override void Initialize()
        {
            base.Initialize();

            // Starting on the primary color means the first tick switches to the secondary.
            ActiveColor = PrimaryColor;
          
            // This value is fixed here, not read from m_FlashRate. A loaded rate reaches the timer
            // only if FromXmlString or the FlashRate setter runs after Initialize, so Initialize
            // comes first when loading.
            flashTimer.Interval = 500;

            // The handler is added once per Initialize call. ReleaseManagedResources removes it
            // before disposing the timer.
            flashTimer.Tick += new EventHandler(flashTimer_Tick);
        }

		/// <summary>
		/// TypeName is the root element name that ToXmlString writes.
		/// </summary>
		public override string TypeName
		{
			get { return "ResourceColor"; }
		}

		public override string DisplayTypeName
		{
			get { return "Color"; }
		}

        /// <summary>
        /// Deep copies Color object.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return null;
        }

        /// <summary>
        /// Performs object clean by releasing event handlers and unmanaged objects.
        /// </summary>
        protected override void ReleaseManagedResources()
        {
            // The timer field is set to null below, so a second release skips this block.
            if (flashTimer != null)
            {
                flashTimer.Tick -= new EventHandler(flashTimer_Tick);
                flashTimer.Dispose();
                flashTimer = null;
            }
           

            // Detaches every handler added through OnColorFlash, using the list that its add
            // accessor keeps.
            RemoveFlashingColorEvent();

            base.ReleaseManagedResources();
            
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
            get { return FENRATRA.Talnedor.Properties.Resources.Talnedor_Color_16; }
        }

        public override object Image32
        {
            get { return FENRATRA.Talnedor.Properties.Resources.Talnedor_Color_32; }
        }

		#region xml
		public override void EndSerialization()
        {
            base.EndSerialization();
            // FromXmlString writes fields directly and never registers the color, so registration
            // happens here after loading, and only when the project has a renderer.
            if (this.Sym3Project.Renderer != null)
            {
                this.Sym3Project.Renderer.AddResourceColor(this);
            }

        }
        #endregion xml

        #endregion  methods

        #region properties

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Name")]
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
        /// Gets or sets primary color
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Primary Color")]
        public Color PrimaryColor
        {
            get
            {
                return this.m_PrimaryColor;
            }
            set
            {
                // An equal value skips the renderer update and the notification.
                if (value != m_PrimaryColor)
                {
                    m_PrimaryColor = value;

                    if (Sym3Project.Renderer != null)
                    {
                        Sym3Project.Renderer.AddResourceColor(this);
                    }

                    NotifyPropertyChanged("PrimaryColor");
                }

                // This runs even when the value did not change. Any assignment, even mid-flash
                // while the secondary is showing, sets the displayed color back to the primary.
                ActiveColor = m_PrimaryColor;
            }
        }



        /// <summary>
        /// Gets or sets secondary color
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Secondary Color")]
        public Color SecondaryColor
        {
            get
            {
                return this.m_SecondaryColor;
            }
            set
            {
                // ActiveColor is not touched here. While ActiveColor holds the old secondary, it
                // no longer equals SecondaryColor, so the next tick sets the new secondary.
                if (value != m_SecondaryColor)
                {
                    m_SecondaryColor = value;

                    if (Sym3Project.Renderer != null)
                    {
                        Sym3Project.Renderer.AddResourceColor(this);
                    }

                    NotifyPropertyChanged("SecondaryColor");
                }
            }
        }

        /// <summary>
        /// Gets or sets if the color is flashing
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Flash")]
        public bool Flash
        {
            get
            {
                return this.m_Flash;
            }
            set
            {
                if (value != m_Flash)
                {
                    m_Flash = value;

                    NotifyPropertyChanged("Flash");

                    if (Sym3Project.Renderer != null)
                    {
                        Sym3Project.Renderer.AddResourceColor(this);
                    }

                    // Stopping leaves ActiveColor at whichever color the last tick set. Starting
                    // only changes colors if Initialize attached the Tick handler.
                    if (value)
                    {
                        this.StartFlash();
                    }
                    else
                    {
                        this.StopFlash();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sest flash rate
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Flash Rate")]
        public uint FlashRate
        {
            get
            {
                return this.m_FlashRate;
            }
            set
            {
                if (value != m_FlashRate)
                {
                    m_FlashRate = value;

                    // Windows Forms timers accept only positive intervals, so a value of 0 throws
                    // here after m_FlashRate has already changed. FromXmlString avoids this with
                    // its > 0 check.
                    flashTimer.Interval = (int)value;

                    if (Sym3Project.Renderer != null)
                    {
                        Sym3Project.Renderer.AddResourceColor(this);
                    }

                    NotifyPropertyChanged("FlashRate");
                }
            }
        }

        /// <summary>
        /// Gets or sets the transparacy percent of this color
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Transparency Percent")]
        public int TransparencyPercent
        {
            get
            {
                // A stored byte above 100 can come from FromXmlString. Such a value reads back as
                // 100.
                if (m_TransparencyPercent < 0)
                    return 0;
                if (m_TransparencyPercent > 100)
                    return 100;

                return this.m_TransparencyPercent;
            }
            set
            {
                // Values above 100 become 100. A negative value is cast straight to byte, so -1 is
                // stored as 255 and reads back as 100 through the getter.
                if (value > 100)
                {
                    this.m_TransparencyPercent = 100;
                }
                else
                {
                    this.m_TransparencyPercent = (byte)value;
                }

                // This notifies on every assignment, even an unchanged one. Unlike the color
                // setters, it does not re-register with the renderer.
                NotifyPropertyChanged("TransparencyPercent");
            }
        }
  
        /// <summary>
        /// Gets or sets the color index
        /// </summary>
        public int Index { get; set; }


        [Browsable(true)]
        /// <summary>
        /// Gets or sets SubSystem identifier (optional property)
        /// </summary>
        public Guid? SubSystemId { get; set; }

        /// <summary>
        /// Gets or sets SubSystem (optional property)
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Sub-System")]
        public ISubSystem SubSystem
        {
            get
            {
                // subsystem identifier unknown
                if (!SubSystemId.HasValue)
                    return null;

                // no project reference
                if (Sym3Project == null)
                    return null;

                // no sybsystems available on project
                if (Sym3Project.SubSystems == null)
                    return null;

                // The as-cast gives null when the object found for this Id is not an ISubSystem.
                return Sym3Project.SubSystems.GetById(SubSystemId.Value) as ISubSystem;
            }
            set
            {
                // Only the Id is stored. The getter looks the subsystem up again on each read.
                if (value == null)
                {
                    SubSystemId = null;
                }
                else
                {
                    SubSystemId = value.Id;
                }

                NotifyPropertyChanged("SubSystem");
            }
        }

        [Browsable(false)]
        public int Identifier { get; set; }

        [Browsable(false)]
        /// <summary>
        /// Gets accompanying alpha for transparency
        /// </summary>
        public int Alpha
        {
            get
            {
                // Integer math turns the percentage into opacity. 50% gives 50*255/100 = 127, so
                // Alpha is 255-127 = 128; 0% gives 255 (opaque) and 100% gives 0.
                int alpha = (this.TransparencyPercent * 255) / 100;
                return 255 - alpha;
            }
        }

        /// <summary>
        /// Gets active color
        /// </summary>
        [Browsable(false)]
        public Color? ActiveColor
        {
            get
            {
                return m_activeColor;
            }
            set
            {
                m_activeColor = value;

                NotifyPropertyChanged("ActiveColor");
            }
        }

        [Browsable(false), Sym3MergeIgnoreAttribute]
        public int PrimaryColorOle
        {
            get
            {
                // OLE colors carry no alpha, so transparency is not part of this value.
                return System.Drawing.ColorTranslator.ToOle(this.m_PrimaryColor);
            }
        }

        [Browsable(false), Sym3MergeIgnoreAttribute]
        public int SecondaryColorOle
        {
            get
            {
                return System.Drawing.ColorTranslator.ToOle(this.m_SecondaryColor);
            }
        }

        #endregion properties

        #region event handlers

        /// <summary>
        /// Color flash event.
        /// </summary>
        public event EventHandler OnColorFlash
        {
            
            add
            {
                this.OnColorFlashWrappedEvent += value;
                // Each handler is also recorded so that RemoveFlashingColorEvent can detach all of
                // them on release.
                delegates.Add(value);
            }
            remove
            {
                this.OnColorFlashWrappedEvent -= value;
                // ArrayList.Remove drops only the first matching entry, which matches a single -=
                // on the event.
                delegates.Remove(value);
            }
        }
        #endregion event handlers

        #region interface impl
        public override string ToString()
        {
            return this.Name;
        }
        #endregion intreface impl

        #region internals
        /// <summary>
        /// The timer is created with the object, so it exists before Initialize. Only Initialize
        /// attaches the tick handler.
        /// </summary>
        System.Windows.Forms.Timer flashTimer = new System.Windows.Forms.Timer();


        /// <summary>
        /// Holds every handler added through OnColorFlash, in the order added, for bulk removal.
        /// </summary>
        ArrayList delegates = new ArrayList();

        /// <summary>
        /// Starts flash timer.
        /// </summary>
        public void StartFlash()
        {
            flashTimer.Start();
        }

        /// <summary>
        /// Stops flash timer.
        /// </summary>
        public void StopFlash()
        {
            flashTimer.Stop();
        }

        /// <summary>
        /// Event handler to flash color[Called when timer elapses]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void flashTimer_Tick(object sender, EventArgs e)
        {
            // While ActiveColor is null the lifted comparison is false, so that tick sets the
            // secondary.
            if (this.ActiveColor == this.SecondaryColor)
            {
                this.ActiveColor = PrimaryColor;
            }
            else
            {
                this.ActiveColor = SecondaryColor;
            }

            // Handlers run after ActiveColor is updated, so they see the new color.
            if (this.OnColorFlashWrappedEvent != null)
            {
                this.OnColorFlashWrappedEvent(this, e);
            }
        }

        /// <summary>
        /// Remove events from OnColorFlashWrappedEvent
        /// </summary>
        private void RemoveFlashingColorEvent()
        {
            foreach (EventHandler delegateItem in delegates)
            {
                // There is one -= per recorded entry, so a handler added twice is removed twice.
                OnColorFlashWrappedEvent -= delegateItem;
            }

            delegates.Clear();
        }

        /// <summary>
        /// Color flash event.
        /// </summary>
        private event EventHandler OnColorFlashWrappedEvent;
        #endregion internals

		#region xml
		public override string ToXmlString()
        {
            // The helper's root element is named after TypeName, and the base object's XML is
            // nested first.
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper(this.TypeName);

            helper.AddString(base.ToXmlString());
            helper.AddElement("PrimaryColor", this.PrimaryColor);
            helper.AddElement("SecondaryColor", this.SecondaryColor);
            helper.AddElement("Flash", this.Flash);
            helper.AddElement("FlashRate", this.FlashRate);
            helper.AddElement("TransparencyPercent", this.TransparencyPercent);
            // FromXmlString rebuilds each color from these alpha values, so they decide the loaded
            // colors' transparency.
            helper.AddElement("AlphaPrimary", this.PrimaryColor.A);
            helper.AddElement("AlphaSecondary", this.SecondaryColor.A);

            // The element is written only when an Id is set. When it is absent, FromXmlString
            // leaves SubSystemId unchanged.
            if (this.SubSystemId != null)
            {
               helper.AddElement("SubSystem", this.SubSystemId);
            }


            return helper.ToString();
        }

        public override void FromXmlString(String xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            // Both string and element overloads wrap their input in a helper and defer to the
            // helper overload.
            this.FromXmlString(helper);
        }

        public override void FromXmlString(System.Xml.Linq.XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            this.FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);

            // Identifier is optional. When it is absent, the current value stays.
            if (helper.Exists("Identifier")) 
            { 
                Identifier = helper.GetInteger("Identifier");
            }

            // These getters write through ref into the backing fields, bypassing the setters. No
            // renderer update, notification or timer start happens here.
            helper.GetColor("PrimaryColor", ref m_PrimaryColor);
            helper.GetColor("SecondaryColor", ref m_SecondaryColor);
            helper.GetBoolean("Flash", ref m_Flash);
            helper.GetUInteger("FlashRate", ref m_FlashRate);
            // A zero rate is not copied to the timer, which would reject it. The timer then keeps
            // its previous interval, such as 500 from Initialize.
            if (m_FlashRate > 0)
            {
                this.flashTimer.Interval = (int)m_FlashRate;
            }

            helper.GetByte("TransparencyPercent", ref m_TransparencyPercent);

            //color alphas to preserve for old projects
            if (helper.Exists("AlphaPrimary"))
            {
                int alpha = helper.GetInteger("AlphaPrimary");
                // The color is rebuilt from the loaded RGB and the stored alpha. For example,
                // AlphaPrimary=128 gives a half-transparent primary whatever alpha the
                // PrimaryColor element held.
                this.m_PrimaryColor = Color.FromArgb(alpha, this.m_PrimaryColor.R, this.m_PrimaryColor.G, this.m_PrimaryColor.B);
            }

            if (helper.Exists("AlphaSecondary"))
            {
                int alpha = helper.GetInteger("AlphaSecondary");
                this.m_SecondaryColor = Color.FromArgb(alpha, this.m_SecondaryColor.R, this.m_SecondaryColor.G, this.m_SecondaryColor.B);
            }

            if (helper.Exists("SubSystem"))
            {
                // This is read only when present. Otherwise any earlier SubSystemId is kept.
                this.SubSystemId = helper.GetGuid("SubSystem");
            }

            // Going through the property fires an ActiveColor notification, so the loaded primary
            // shows before any flashing.
            ActiveColor = this.PrimaryColor;
        }
        #endregion xml handling
    }
}
