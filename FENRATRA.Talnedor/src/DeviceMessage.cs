/*
 * DeviceMessage holds a message definition: a numeric ID, a user-defined data type referenced by
 * Guid, a handler function name and an input flag. Each setter mirrors the change to the
 * simulation's MessageManager through UpdateBackEnd; during XML loading this is suppressed and a
 * single update is sent at the end. MessageManager is the project collection stored in
 * Messages.xml; it creates DeviceMessage objects and sends adds and removes to the same back end.
 * ObjectAction is a read-only holder for a type, a display name and two icons.
 */
namespace FENRATRA.Talnedor
{
    using System;
    using System.Linq;
    using System.Xml.Linq;
    using FENRATRA;
    using FENRATRA.Attributes;
    using FENRATRA.Talnedor.Properties;

    /// <summary>
    /// DeviceMessage for communications
    /// </summary>
    public class DeviceMessage : Sym3BaseObject, IDeviceMessage
    {
        private int _DeviceMessageID;
        private Guid? _MessageTypeGuid;
        private bool _Input;
        /// <summary>
        /// Default handler name for new messages, which also stays in place when the XML has no
        /// HandlerFunction element.
        /// </summary>
        private string _HandlerFunction = "MessageCallBack";
        /// <summary>
        /// True while FromXmlString assigns properties, so the setters do not push partial state to
        /// the back end.
        /// </summary>
        private bool _SuppressBackEndUpdates;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="project"></param>
        public DeviceMessage(IBaseProject project)
            : base(project)
        {
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="project"></param>
        /// <param name="xml"></param>
        public DeviceMessage(IBaseProject project, string xml)
            : base(project, xml)
        {
        }

        /// <summary>
        /// DeviceMessageID
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public int DeviceMessageID
        {
            get
            {
                return _DeviceMessageID;
            }

            set
            {
                _DeviceMessageID = value;
                // The value is stored, pushed to the back end, and only then announced.
                this.UpdateBackEnd();
                NotifyPropertyChanged("DeviceMessageID");
            }
        }

        /// <summary>
        /// MessageType
        /// </summary>
        public IUserDefinedType MessageType
        {
            get
            {
                // The data type is searched by Guid on every read. If it is not found, or there is
                // no project, the stored Guid is cleared, so a read made before data types are
                // loaded drops the reference.
                if (_MessageTypeGuid != null && baseProject != null)
                {
                    var messages = (from c in (baseProject as Sym3BaseProject).DataTypes.Objects
                                    where c.Id == _MessageTypeGuid.Value
                                    select c);

                    if (messages.Count() > 0)
                    {
                        return messages.First() as IUserDefinedType;
                    }
                }

                _MessageTypeGuid = null;
                return null;
            }

            set
            {
                if (value == null)
                {
                    _MessageTypeGuid = null;
                }
                else
                {
                    _MessageTypeGuid = (value as IBaseObject).Id;
                }

                this.UpdateBackEnd();
                NotifyPropertyChanged("MessageType");
            }
        }

        /// <summary>
        /// HandlerFunction
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public string HandlerFunction
        {
            get
            {
                return _HandlerFunction;
            }

            set
            {
                _HandlerFunction = value;
                this.UpdateBackEnd();
                NotifyPropertyChanged("HandlerFunction");
            }
        }

        /// <summary>
        /// Input
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public bool Input
        {
            get
            {
                return _Input;
            }

            set
            {
                _Input = value;
                this.UpdateBackEnd();
                NotifyPropertyChanged("Input");
            }
        }

        /// <summary>
        /// TypeName
        /// </summary>
        public override string TypeName
        {
            get
            {
                return "DeviceMessage";
            }
        }

        ///<inheritdoc/>
        public override int ImageOpenedIndex
        {
            get
            {
                return 38;
            }
        }

        ///<inheritdoc/>
        public override int ImageClosedIndex
        {
            get
            {
                return 38;
            }
        }

        ///<inheritdoc/>
        public override string ToXmlString()
        {
            var helper = new ToolXmlFormatterHelper("DeviceMessage");

            helper.AddString(base.ToXmlString());

            // Default values are omitted: ID 0, no type, an empty handler and a false Input. On
            // load, absent elements leave the fields as they are, so an empty handler comes back
            // as "MessageCallBack".
            if (this.DeviceMessageID != 0)
            {
                helper.AddElement("DeviceMessageID", DeviceMessageID);
            }

            // Reading MessageType here also clears a Guid that does not resolve.
            if (MessageType != null)
            {
                helper.AddElement("MessageType", (MessageType as IBaseObject).Id);
            }

            if (!string.IsNullOrEmpty(this.HandlerFunction))
            {
                helper.AddElement("HandlerFunction", HandlerFunction);
            }

            if (this.Input)
            {
                helper.AddElement("Input", Input);
            }

            return helper.ToString();
        }

        ///<inheritdoc/>
        public override void FromXmlString(string xmlText)
        {
            var helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        ///<inheritdoc/>
        public override void FromXmlString(XElement rootElement)
        {
            var helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        ///<inheritdoc/>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);

            try
            {
                this._SuppressBackEndUpdates = true;
                if (helper.Exists("DeviceMessageID"))
                {
                    this.DeviceMessageID = helper.GetInteger("DeviceMessageID");
                }

                if (helper.Exists("MessageType"))
                {
                    // Written to the field directly, bypassing the setter and getter, so an
                    // unresolved type is still recorded.
                    this._MessageTypeGuid = helper.GetGuid("MessageType");
                }

                if (helper.Exists("HandlerFunction"))
                {
                    this.HandlerFunction = helper.GetString("HandlerFunction");
                }

                if (helper.Exists("Input"))
                {
                    this.Input = helper.GetBoolean("Input");
                }

                // The flag is cleared before the single back-end update. UpdateBackEnd reads
                // MessageType, which can null the Guid, so the loaded value is saved first.
                this._SuppressBackEndUpdates = false;
                var loadedTypeGuid = this._MessageTypeGuid;
                this.UpdateBackEnd();

                // The loaded GUID is kept even when the data types cannot resolve it yet.
                this._MessageTypeGuid = loadedTypeGuid;
            }
            catch
            {
                // Resets the flag so later setters sync again, then rethrows the original
                // exception.
                this._SuppressBackEndUpdates = false;
                throw;
            }
        }

        ///<inheritdoc/>
        public override object Image16
        {
            get
            {
                return Properties.Resources.MessageManager_16;
            }
        }

        ///<inheritdoc/>
        public override object Image32
        {
            get
            {
                return Properties.Resources.MessageManager_32;
            }
        }

        /// <summary>
        /// Name
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Name")]
        [System.ComponentModel.Category("General")]
        [Sym3MultipleSelectionBehavior(MultipleSelectionBehavior.Same)]
        public override string Name
        {
            get
            {
                return base.Name;
            }

            set
            {
                // The base setter runs first, so the back end receives the new name.
                base.Name = value;
                this.UpdateBackEnd();
            }
        }

        /// <summary>
        /// Skips when there is no simulation context, no message manager, or loading is in
        /// progress. It sends the Id as a string, the name, the ID, the type Guid as a string (or
        /// "" without a type), the handler and the input flag.
        /// </summary>
        private void UpdateBackEnd()
        {
            if (SimulationContext == null || SimulationContext.MessageManager == null || this._SuppressBackEndUpdates)
            {
                return;
            }

            var userdeftype = MessageType;
            var typeGuid = userdeftype == null ? "" : (userdeftype as IBaseObject).Id.ToString();

            this.SimulationContext.MessageManager.Update(this.Id.ToString(), this.Name, this._DeviceMessageID, typeGuid, this._HandlerFunction, this._Input);
        }
    }

    /// <summary>
    /// MessageManager class
    /// </summary>
    [Sym3ExplorableAttribute(true)]
    public class MessageManager : Sym3BaseManagerCollection, IMessageManager
    {
        /// <summary>
        /// Creates the default Messages
        /// </summary>
        /// <param name="project">The project</param>
        public MessageManager(IBaseProject project)
            : base(project)
        {
        }

        /// <summary>
        /// CompatibilityConverter
        /// </summary>
        protected override void InitConverters()
        {
            // Stored formats 1, 2 and 3 are all converted by the same ConverterMessagesV2.
            this.Converters.Add(1, new Converters.ConverterMessagesV2());
            this.Converters.Add(2, new Converters.ConverterMessagesV2());
            this.Converters.Add(3, new Converters.ConverterMessagesV2());
        }

        /// <summary>
        /// Name
        /// </summary>
        public override string Name  
        {
            get
            {
                // Always reports DisplayName ("Messages"), whatever was assigned.
                return this.DisplayName;
            }

            set
            {
                base.Name = value;
            }
        }

        ///<inheritdoc/>
        public override string CompoundFilePath
        {
            get
            {
                return "Messages.xml";
            }
        }

        ///<inheritdoc/>
        public override string CompoundFileMainNode
        {
            get
            {
                return "Messages";
            }
        }

        ///<inheritdoc/>
        public override Type ManagedObjectType
        {
            get
            {
                return typeof(DeviceMessage);
            }
        }

        ///<inheritdoc/>
        public override string DisplayName => "Messages";

        ///<inheritdoc/>
        public override string ObjectBaseName => "DeviceMessage";

        ///<inheritdoc/>
        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        ///<inheritdoc/>
        protected override IBaseObject NewObject()
        {
            return new DeviceMessage(this.baseProject);
        }

        ///<inheritdoc/>
        public override int ImageOpenedIndex
        {
            get
            {
                return 1;
            }
        }

        ///<inheritdoc/>
        public override int ImageClosedIndex
        {
            get
            {
                return 0;
            }
        }

        ///<inheritdoc/>
        public override void Add(IBaseObject value)
        {
            // The object is added to the collection before it is sent; it is cast to DeviceMessage
            // for the back-end update.
            base.Add(value);
            updateBackEnd(value as DeviceMessage);
        }

        ///<inheritdoc/>
        public override void Remove(IBaseObject value)
        {
            base.Remove(value);

            // The back-end entry is removed by the object's Id string, matching the key used by
            // Update.
            if (SimulationContext != null && SimulationContext.MessageManager != null)
            {
                SimulationContext.MessageManager.Remove(value.Id.ToString());
            }
        }

        /// <summary>
        /// Re-sends whichever DeviceMessage raised the change to the back end.
        /// </summary>
        private void value_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            updateBackEnd(sender as DeviceMessage);
        }

        /// <summary>
        /// Sends the same fields as DeviceMessage.UpdateBackEnd, but through the public properties
        /// and without checking the loading flag.
        /// </summary>
        private void updateBackEnd(DeviceMessage msg)
        {
            if (SimulationContext == null || SimulationContext.MessageManager == null)
            {
                return;
            }

            var userdeftype = msg.MessageType;
            var typeGuid = userdeftype == null ? "" : (userdeftype as IBaseObject).Id.ToString();

            this.SimulationContext.MessageManager.Update(msg.Id.ToString(), msg.Name, msg.DeviceMessageID, typeGuid, msg.HandlerFunction, msg.Input);
        }
    }

    /// <summary>
    /// ObjectAction
    /// </summary>
    public class ObjectAction : IObjectAction
    {
        /// <summary>
        /// All four fields are set once in the constructor and only exposed through getters.
        /// </summary>
        private Type objectType;
        private string actionDisplayName;
        private object actionIcon16;
        private object actionIcon32;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="type"></param>
        /// <param name="displayName"></param>
        /// <param name="icon16"></param>
        /// <param name="icon32"></param>
        public ObjectAction(Type type, string displayName, object icon16, object icon32)
        {
            this.objectType = type;
            this.actionDisplayName = displayName;
            this.actionIcon16 = icon16;
            this.actionIcon32 = icon32;
        }

        ///<inheritdoc/>
        public Type ObjectType 
        {
            get
            {
                return this.objectType;
            }
        }

        ///<inheritdoc/>
        public string ActionDisplayName
        {
            get
            {
                return this.actionDisplayName;
            }
        }

        ///<inheritdoc/>
        public object ActionIcon16 
        {
            get
            {
                return this.actionIcon16;
            }
        }

        ///<inheritdoc/>
        public object ActionIcon32 
        {
            get
            {
                return this.actionIcon32;
            }
        }
    }
}
