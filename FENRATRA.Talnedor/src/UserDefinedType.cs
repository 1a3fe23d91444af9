/*
 * Holds the ordered, observable list of fields for a data type and keeps the simulation back end
 * in step with it. Each add, remove and move in the list, and each property change of a field, is
 * forwarded to SimulationContext.DataTypeManager and keyed by this type's Id. While the project or
 * simulation context is missing, as during loading, nothing is forwarded and only a single added
 * field gets a property-change handler. Fields are replaced by copying them through XML, and they
 * are loaded from Item elements.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FENRATRA.Attributes;
using FENRATRA.Resources;
using System.Collections;
using System.ComponentModel;
using System.Collections.Specialized;


namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Defines the platform's fields that can be inputs and outputs of Component transitions, display values on Equipment Views and be forced to specific values in simulation.
    /// </summary>
    [Sym3ExplorableAttribute(true)]
    public class UserDefinedType : Sym3BaseObject, IUserDefinedType
    {
        /// <summary>
        /// The initializer runs before any base constructor, so the list already exists if base
        /// code loads fields. The Fields setter copies into this same instance, so it is never
        /// swapped for another one.
        /// </summary>
        private ObservableCollection<IUserDefinedTypeField> _Fields = new ObservableCollection<IUserDefinedTypeField>();

        public UserDefinedType(IBaseProject project)
            : base(project)
        {
            // This handler is what turns list edits into back-end calls, so both constructors
            // attach it.
            _Fields.CollectionChanged += new NotifyCollectionChangedEventHandler (CollectionChangedEvent);
        }

        public UserDefinedType(IBaseProject project, String xml)
            : base(project, xml)
        {
            _Fields.CollectionChanged += new NotifyCollectionChangedEventHandler (CollectionChangedEvent);

            // Fields that are present once the base constructor returns were added before the
            // collection handler was attached, so their property-change handlers are hooked here.
            foreach (INotifyPropertyChanged field in _Fields)
            {
                field.PropertyChanged += new PropertyChangedEventHandler(UserDefinedType_PropertyChanged);
            }
        }

        #region IDisposable
        public override void Initialize()
        {
            base.Initialize();

            if (Sym3Project != null)
            {
                ISimulationContext simulationContext = SimulationContext;
            }
        }

        protected override void ReleaseManagedResources()
        {
            if (_Fields != null)
            {
                // A new delegate instance removes the earlier one, because delegates compare equal
                // by target and method.
                _Fields.CollectionChanged -= new NotifyCollectionChangedEventHandler(CollectionChangedEvent);
            }
            
            base.ReleaseManagedResources();
        }


        private void CollectionChangedEvent(object sender, NotifyCollectionChangedEventArgs args)
        {
            // we may be initializing come from addin project data
            if (Sym3Project == null || SimulationContext == null)
            {
                // Without a context, only an Add of exactly one item subscribes that field.
                // Multi-item adds, removes and moves are not acted on, and the return skips every
                // back-end call.
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:

                        if (args.NewItems.Count == 1)
                        {
                            (args.NewItems[0] as INotifyPropertyChanged).PropertyChanged += new PropertyChangedEventHandler(UserDefinedType_PropertyChanged);
                        }

                        break;
                }
                return;
            }
            
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    // Each new field is subscribed so its later edits reach the back end, then it
                    // is registered with AddField at args.NewStartingIndex. For example, a field
                    // appended to a list of three is registered at index 3.
                    foreach (IUserDefinedTypeField item in args.NewItems)
                    {
                        (item as INotifyPropertyChanged).PropertyChanged += new PropertyChangedEventHandler(UserDefinedType_PropertyChanged);

                        if (SimulationContext.DataTypeManager != null)
                        {
                            SimulationContext.DataTypeManager.ModifyType(this.Id, this.Name, ModificationType.AddField, item.ID.Value, args.NewStartingIndex, item.FieldDataType, item.Name, (Int32)item.FieldSize);
                        }
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:

                    // The handler is removed first, so a removed field sends no more ModifyField
                    // calls. RemoveField carries the index the field was removed from.
                    foreach (IUserDefinedTypeField item in args.OldItems)
                    {
                        (item as INotifyPropertyChanged).PropertyChanged -= new PropertyChangedEventHandler(UserDefinedType_PropertyChanged);

                        if (SimulationContext.DataTypeManager != null)
                        {
                            SimulationContext.DataTypeManager.ModifyType(this.Id, this.Name, ModificationType.RemoveField, item.ID.Value, args.OldStartingIndex, item.FieldDataType, item.Name, (Int32)item.FieldSize);
                        }
                    }

                    break;

                // Reset passes nothing to the back end. This is why UpdateFields removes items one
                // at a time, so that each raises a Remove instead.
                case NotifyCollectionChangedAction.Reset:

                    break;


                case NotifyCollectionChangedAction.Move:

                    // MoveUp and MoveDown shift a field by one place, so the old and new index are
                    // neighbours and a swap matches the move.
                    if (SimulationContext.DataTypeManager != null)
                    {
                        SimulationContext.DataTypeManager.SwapIndices(this.Id, args.OldStartingIndex, args.NewStartingIndex);
                    }

                    break;
            }
        }

        private void UserDefinedType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // we may be initializing come from addin project data
            if (Sym3Project == null || SimulationContext == null)
            {
                return;
            }

            // The field is identified by ID, so -1 is passed instead of an index. Its type, name
            // and size are all sent, whichever property changed.
            IUserDefinedTypeField item = sender as IUserDefinedTypeField;

            if (SimulationContext.DataTypeManager != null)
            {
                SimulationContext.DataTypeManager.ModifyType(this.Id, this.Name, ModificationType.ModifyField, item.ID.Value, -1, item.FieldDataType, item.Name, (Int32)item.FieldSize);
            }
        }
        #endregion

        #region Fields
        [System.ComponentModel.Browsable(true)]
        public ObservableCollection<IUserDefinedTypeField> Fields
        {
            get { return _Fields; }
            // Assigning does not replace the collection. UpdateFields copies the given fields into
            // the existing one, so the attached handlers stay in place.
            set { UpdateFields(value); }
        }
        #endregion

        #region Methods

        #region MoveUp
        public void MoveUp(int index)
        {
            // Index 0 is already first. Index 2 moves to 1, trading places with the field above
            // it.
            if (index <= 0)
            {
                return;
            }

            Fields.Move(index, index - 1);
        }
        #endregion

        #region MoveDown
        public void MoveDown(int index)
        {
            // With three fields, index 1 moves to 2, while index 2 (the last) and -1 are ignored.
            if (index == -1 || index >= Fields.Count - 1)
            {
                return;
            }

            Fields.Move(index, index + 1);
        }
        #endregion

        #region NewField
        public IUserDefinedTypeField NewField()
        {
            IUserDefinedTypeField field = new UserDefinedTypeField();
            // Adding raises CollectionChanged, so when a context exists the back end registers the
            // field at once with its default values.
            Fields.Add(field);

            return field;
        }

        public IUserDefinedTypeField NewField(string name)
        {
            IUserDefinedTypeField field = NewField();
            // The name is set after the field has been added, so the back end first sees it
            // unnamed. The new name reaches it only through the field's property-change event.
            field.Name = name;

            return field;
        }
        #endregion

        #region RemoveField
        public void RemoveField(IUserDefinedTypeField fieldToRemove)
        {
            if (fieldToRemove == null)
            {
                return;
            }

            if (Fields.Contains(fieldToRemove))
            {
                Fields.Remove(fieldToRemove);
            }
        }

        public void RemoveFields(IEnumerable fieldsToRemove)
        {
            if (fieldsToRemove == null)
            {
                return;
            }

            // Each element is cast to IUserDefinedTypeField, so an element of any other type
            // throws. Fields that are not in the list are passed over, because Remove just returns
            // false for them.
            foreach (IUserDefinedTypeField field in fieldsToRemove)
            {
                Fields.Remove(field);
            }
        }
        #endregion

        #region UpdateFields
        /// <summary>
        /// Update our Field collection
        /// </summary>
        private void UpdateFields(ObservableCollection<IUserDefinedTypeField> fieldsToFill)
        {
            // A null argument leaves the current fields untouched.
            if (fieldsToFill == null)
            {
                return;
            }

            while (_Fields.Count > 0)
            {
                // Removing from the end one item at a time raises one Remove per field, each with
                // its own index, and the back end acts on those. A Reset would be ignored.
                _Fields.RemoveAt(_Fields.Count - 1);
            }

            // Each element must be a concrete UserDefinedTypeField. If the current Fields
            // collection itself is passed in, it is emptied before this loop and ends up with no
            // fields.
            foreach (UserDefinedTypeField field in fieldsToFill)
            {
                UserDefinedTypeField fieldCopy = new UserDefinedTypeField();

                // Round-tripping through XML makes a new, independent field, so the caller's field
                // objects are never placed in this list.
                fieldCopy.FromXmlString("<Field>" + field.ToXmlString() + "</Field >");
                Fields.Add((IUserDefinedTypeField)fieldCopy);
            }
        }
        #endregion
        #endregion

        #region BaseObject
        public override String TypeName
        {
            // Matches the DataType element name written by ToXmlString and the manager's
            // ObjectBaseName.
            get { return "DataType"; }
        }

        public override int ImageOpenedIndex
        {
            get { return 25; }
        }

        public override int ImageClosedIndex
        {
            get { return 25; }
        }

        public override String ToXmlString()
        {
            ToolXmlFormatterHelper formatter = new ToolXmlFormatterHelper("DataType");

            formatter.AddString(base.ToXmlString());
            formatter.AddList("Fields", _Fields);

            return formatter.ToString();
        }

        public override void FromXmlString(String xmlText)
        {
            IToolXmlToObjectHelper tool = new ToolXmlToObjectHelper(xmlText);

            FromXmlString(tool);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper tool = new ToolXmlToObjectHelper(rootElement);

            FromXmlString(tool);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);

            // Descendants finds Item elements at any depth. Existing fields are not cleared first,
            // so each field found is appended to the current list.
            foreach (var node in helper.RootElement.Descendants("Item").Select(c => c))
            {
                UserDefinedTypeField field = new UserDefinedTypeField();

                field.FromXmlString(node);
                // Each Add raises CollectionChanged, so fields loaded while a context is present
                // are also sent to the back end.
                Fields.Add((IUserDefinedTypeField)field);
            }
        }

        public override Object Image16
        {
            get { return SharedResources.Talnedor_PLC_16; }
        }

        public override Object Image32
        {
            get { return SharedResources.Talnedor_PLC_32; }
        }
        #endregion

    }
}
