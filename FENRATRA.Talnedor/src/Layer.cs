namespace FENRATRA.Talnedor
{
    using FENRATRA.Resources;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Layer object that keeps a numeric identifier and an optional sub-system Guid, and writes
    /// both to XML and reads them back.
    /// </summary>
    public class Layer : Sym3BaseObject, ILayer
    {
        /// <summary>
        /// Backing value shared by Identifier, which can be written, and LayerId, which is
        /// read-only. A value of 0 blocks delete and rename.
        /// </summary>
        private uint identifier;

        public Layer(FENRATRA.IBaseProject project) : base(project)
        {
        }

        public Layer(FENRATRA.IBaseProject project, string xml) : base(project, xml)
        {
        }

        public override string TypeName => nameof(Layer);
        public override int ImageOpenedIndex => 19;
        public override int ImageClosedIndex => 19;
        public override object Image16 => SharedResources.Talnedor_Layer_16;
        public override object Image32 => SharedResources.Talnedor_Layer_32;

        [Browsable(false)]
        public override bool IsCopyable => true;

        [Browsable(false)]
        public override bool IsCutable => true;

        /// <summary>
        /// A layer whose id is 0 is protected: LayerId 0 gives false, while 5 gives true.
        /// </summary>
        [Browsable(false)]
        public override bool IsDeletable => LayerId != 0;

        [Browsable(false)]
        public override bool IsRenamable => LayerId != 0;

        /// <summary>
        /// The base object's XML is nested first, then Identifier. SubSystem is written only when
        /// it has a value, so an unset Guid leaves no element.
        /// </summary>
        public override string ToXmlString()
        {
            var helper = new FENRATRA.ToolXmlFormatterHelper(TypeName);
            helper.AddString(base.ToXmlString());
            helper.AddElement("Identifier", identifier);
            if (SubSystemId.HasValue)
            {
                helper.AddElement("SubSystem", SubSystemId);
            }
            return helper.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            var helper = new FENRATRA.ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        /// <summary>
        /// Both the string overload and this one wrap their input in a helper and pass it to the
        /// helper overload, so parsing happens in one place.
        /// </summary>
        public override void FromXmlString(System.Xml.Linq.XElement rootElement)
        {
            var helper = new FENRATRA.ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        public override void FromXmlString(FENRATRA.IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);
            helper.GetUInteger("Identifier", ref identifier);
            // SubSystemId is assigned only when the element exists, so XML without it keeps the
            // current value rather than clearing it.
            if (helper.Exists("SubSystem"))
            {
                SubSystemId = helper.GetGuid("SubSystem");
            }
        }

        [Browsable(false)]
        public uint Identifier
        {
            get => identifier;
            set => identifier = value;
        }

        /// <summary>
        /// Shown in the property grid as a read-only view of the same field, while Identifier stays
        /// hidden.
        /// </summary>
        [Browsable(true), Category("General")]
        public uint LayerId => identifier;

        /// <inheritdoc/>
        [Browsable(true)]
        public Guid? SubSystemId { get; set; }

        /// <inheritdoc/>
        [Browsable(true), Category("General"), DisplayName("Sub-System")]
        public ISubSystem SubSystem
        {
            // Looks the Guid up through the project's sub-system manager. It yields null when no
            // id is set, the project or manager is null, or the match isn't an ISubSystem.
            get => SubSystemId.HasValue ? ((FENRATRA.IBaseManager)Sym3Project?.SubSystems)?.GetById(SubSystemId.Value) as ISubSystem : null;
            set
            {
                // Only the object's Id is stored, and null clears it. The change notice is raised
                // for SubSystem, not for SubSystemId.
                SubSystemId = (value == null) ? default(Guid?) : ((FENRATRA.IBaseObject)value).Id;
                NotifyPropertyChanged(nameof(SubSystem));
            }
        }
    }
}
