/*
 * Manages the project's color resources and numbers each new, duplicated or XML-created
 * ResourceColor from a running counter. Each add and remove is mirrored into the project's
 * renderer when one exists. A reserved block of indices stands for product, conveyor and sensor
 * states, and each of them has a default palette index. Flashing is started or stopped across all
 * colors in one call.
 */
namespace FENRATRA.Talnedor.ResourceManager
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using FENRATRA.Attributes;

	[Sym3ExplorableAttribute(true)]
    public class ResourceColorManager : Sym3BaseManagerCollection, IResourceColorManager
    {
        /// <summary>
        /// The state indices run from 65516 to 65535, so Max equals the first state constant and
        /// Min the last. All twenty keys of DefaultColors lie in this range.
        /// </summary>
        internal const int Sym3InternalDefaultColorIndxMax = 65535;
        internal const int Sym3ProductJammed = 65535;
        internal const int Sym3ProductIdentifiedClear = 65534;
        internal const int Sym3ProductUnidentifiedClear = 65533;
        internal const int Sym3ProductIdentifiedRejected = 65532;
        internal const int Sym3ProductUnidentifiedRejected = 65531;
        internal const int Sym3ProductIdentifiedUnknown = 65530;
        internal const int Sym3ProductUnidentifiedUnknown = 65529;
        internal const int Sym3ProductIdentifiedTimeout = 65528;
        internal const int Sym3ProductUnidentifiedTimeout = 65527;
        internal const int Sym3ProductNoReadDestination = 65526;
        internal const int Sym3ProductTrackingLost = 65525;
        internal const int Sym3ProductTrackingStray = 65524;
        internal const int Sym3ProductTrackingTwoUnits = 65523;
        internal const int Sym3ProductTrackingLengthError = 65522;
        internal const int Sym3ProductOther = 65521;
        internal const int Sym3ConveyorStopped = 65520;
        internal const int Sym3ConveyorRunningForward = 65519;
        internal const int Sym3ConveyorRunningBackward = 65518;
        internal const int Sym3PeSensorBlocked = 65517;
        internal const int Sym3PeSensorUnblocked = 65516;
        internal const int Sym3InternalDefaultColorIndxMin = 65516;
        /// <summary>
        /// These are the palette indices used as values in DefaultColors.
        /// </summary>
        internal const int Sym3BlueIndex = 2;
        internal const int Sym3GrayIndex = 3;
        internal const int Sym3GreenIndex = 4;
        internal const int Sym3OrangeIndex = 5;
        internal const int Sym3RedIndex = 6;
        internal const int Sym3IndexWhite = 8;
        internal const int Sym3YellowIndex = 9;

        /// <summary>
        /// Maps each state index to a palette index; for example Sym3ProductJammed (65535) maps to
        /// Sym3RedIndex (6). Several states share one color.
        /// </summary>
        internal static readonly Dictionary<int, int> DefaultColors = new Dictionary<int, int>
        {
            { Sym3ProductJammed, Sym3RedIndex },
            { Sym3ProductIdentifiedClear, Sym3GreenIndex },
            { Sym3ProductUnidentifiedClear, Sym3GreenIndex },
            { Sym3ProductIdentifiedRejected, Sym3RedIndex },
            { Sym3ProductUnidentifiedRejected, Sym3RedIndex },
            { Sym3ProductIdentifiedUnknown, Sym3OrangeIndex },
            { Sym3ProductUnidentifiedUnknown, Sym3OrangeIndex },
            { Sym3ProductIdentifiedTimeout, Sym3YellowIndex },
            { Sym3ProductUnidentifiedTimeout, Sym3YellowIndex },
            { Sym3ProductNoReadDestination, Sym3BlueIndex },
            { Sym3ProductTrackingLost, Sym3RedIndex },
            { Sym3ProductTrackingStray, Sym3IndexWhite },
            { Sym3ProductTrackingTwoUnits, Sym3YellowIndex },
            { Sym3ProductTrackingLengthError, Sym3OrangeIndex },
            { Sym3ProductOther, Sym3GrayIndex },
            { Sym3ConveyorStopped, Sym3RedIndex },
            { Sym3ConveyorRunningForward, Sym3GreenIndex },
            { Sym3ConveyorRunningBackward, Sym3BlueIndex },
            { Sym3PeSensorBlocked, Sym3RedIndex },
            { Sym3PeSensorUnblocked, Sym3GrayIndex },
        };
		
		public ResourceColorManager(IBaseProject project)
			: base(project)
		{
		}

        /// <summary>
        /// Keys 0 to 3 each get their own ConverterResourceColorsV2 instance, so each of these
        /// stored versions is read through the same converter type.
        /// </summary>
        protected override void InitConverters()
        {
            Converters.Add(0, new FENRATRA.Talnedor.Converters.ConverterResourceColorsV2());
            Converters.Add(1, new FENRATRA.Talnedor.Converters.ConverterResourceColorsV2());
            Converters.Add(2, new FENRATRA.Talnedor.Converters.ConverterResourceColorsV2());
            Converters.Add(3, new FENRATRA.Talnedor.Converters.ConverterResourceColorsV2());
        }

        public override string CompoundFilePath
        {
            get { return "Colors.xml"; }
        }

        public override string CompoundFileMainNode
        {
            get { return "Colors"; }
        }

		public override Type ManagedObjectType
		{
			get { return typeof(ResourceColor); }
		}

        public override string DisplayName
        {
            get { return "Colors"; }
        }

        public override string TypeName
        {
            get { return "Colors"; }
        }

        public override string ObjectBaseName
        {
            get { return "Color"; }
        }


        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        /// <summary>
        /// Next index to hand out. It starts at 1 and only grows, so the first three colors created
        /// get 1, 2 and 3, and indices of removed colors are not reused.
        /// </summary>
        int m_index = 1;

        protected override FENRATRA.IBaseObject NewObject()
        {
            var o = new ResourceColor(baseProject) { Index = m_index++ };
            o.Initialize();
            return o;      
        }

        protected override FENRATRA.IBaseObject Duplicate(string xml)
        {
            // The duplicate gets a fresh index from the counter instead of keeping the index of
            // its source.
            var o = base.Duplicate(xml) as ResourceColor;
            o.Index = m_index++;
            return o;
        }

        protected override FENRATRA.IBaseObject NewObjectFromXml(string xml)
        {
            // The initializer runs after the constructor, so the counter value replaces any index
            // read from the XML.
            var o = new ResourceColor(baseProject, xml) { Index = m_index++ };
            o.Initialize();
            return o;
        }

		/// <summary>
		/// The renderer is told only after the base collection accepts the color, and only when a
		/// renderer exists. A rejected add leaves the renderer untouched and returns false.
		/// </summary>
		protected override bool AddObject(FENRATRA.IBaseObject value)
		{
			if (base.AddObject(value))
			{
				if (Sym3Project.Renderer != null)
				{
					Sym3Project.Renderer.AddResourceColor((IResourceColor)value);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same order as AddObject: the color leaves the renderer only after the base collection
		/// has removed it.
		/// </summary>
		protected override bool RemoveObject(FENRATRA.IBaseObject value)
		{
			if (base.RemoveObject(value))
			{
                if (Sym3Project.Renderer != null)
                {
                    Sym3Project.Renderer.RemoveResourceColor((IResourceColor)value);
                }
                return true;
			}

			return false;
		}

        /// <summary>
        /// Starts only the colors whose Flash is set.
        /// </summary>
        public void StartAllFlashingColors()
        {
            foreach (ResourceColor color in this.Objects)
            {
                if (color.Flash)
                {
                    color.StartFlash();
                }
            }
        }

        /// <summary>
        /// Stops every color, whether it flashes or not.
        /// </summary>
        public void StopAllFlashingColors()
        {
            foreach (ResourceColor color in this.Objects)
            {
                color.StopFlash();
            }
        }
	}
}
