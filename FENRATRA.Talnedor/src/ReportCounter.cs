/*
 * Base for report counters that record a series of numeric values taken from watched project data.
 * The watch list and stroke style are persisted as XML. StartRecording resolves each watched
 * item's unmanaged name, subscribes it through the project's PropertyChangeManager and gives the
 * subclass a starting value through Init. PropertyChange callbacks then append (time, value) pairs
 * and notify value-change subscribers at their chosen frequency. StopRecording unsubscribes
 * everything and clears the subscribers, subscriptions and values. Warp-speed changes reach
 * OnWarpSpeedChange between Initialize and the release of managed resources.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Reports;

using System.Collections.ObjectModel;
using System.Drawing;

namespace FENRATRA.Talnedor
{
    public abstract class ReportCounter : Sym3BaseObject, IReportCounter, IPropertyChangeSubscriber
    {
        /// <summary>
        /// StartRecording calls this once per watched item. It passes the starting value converted
        /// to double, or 0 when none can be read, and the recording start time.
        /// </summary>
        protected abstract void Init(double value, DateTime time);

        protected IReport m_parentReport;

        protected Color strokeColor = Color.Red;
        protected int strokeThickness = 1;

        protected DateTime m_currentValueTimeStamp;

        /// <summary>
        /// m_WatchedDataList holds what to watch and is persisted. m_SubscribedData maps each
        /// subscriber id from the PropertyChangeManager to its watched item; several ids can map to
        /// the same item. It is filled by StartRecording and emptied by StopRecording.
        /// </summary>
        protected List<IWatchableData> m_WatchedDataList = new List<IWatchableData>();
        protected Dictionary<int, IWatchableData> m_SubscribedData = new Dictionary<int, IWatchableData>();

        /// <summary>
        /// Each entry pairs a frequency mask with a callback. KeyValuePair equality compares both
        /// parts, so RemoveSubscriber removes an entry only when the frequency and the callback
        /// both match.
        /// </summary>
        private List<KeyValuePair<FENRATRA.Talnedor.Reports.UpdateFrequency, CounterValueChange>> m_ValueChangeSubscribers = new List<KeyValuePair<FENRATRA.Talnedor.Reports.UpdateFrequency, CounterValueChange>>();

        /// <summary>
        /// m_Values keeps (time, value) pairs in arrival order, and CurrentValue reads the last
        /// one. m_UpdateCount cycles from 1 to 1024 and decides which frequencies are notified on
        /// each append.
        /// </summary>
        private List<KeyValuePair<long, double>> m_Values;
        private long m_UpdateCount;
        private bool isRecording;

        public ReportCounter(IBaseProject project, IReport report) : base(project)
        {
            m_parentReport = report;
            m_Values = new List<KeyValuePair<long, double>>();

            isRecording = false;
        }

        /// <summary>
        /// The handler is hooked here and unhooked in ReleaseManagedResources, so the subscription
        /// lives exactly between the two. Both steps are skipped when there is no project.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if (Sym3Project != null)
            {
                Sym3Project.OnSimultionWarpSpeedChange += OnWarpSpeedChange;
            }
        }

        protected override void ReleaseManagedResources()
        {
            if (Sym3Project != null)
            {
                Sym3Project.OnSimultionWarpSpeedChange -= OnWarpSpeedChange;
            }
        }

        #region general methods and properties

        public override string TypeName
        {
            get { return "ReportCounter"; }
        }

        /// <summary>
        /// Clone returns null, so counters cannot be copied through it.
        /// </summary>
        public override Object Clone()
        {
            return null;
        }

        #region TreeviewImage handling
        public override int ImageOpenedIndex
        {
            get { return (int)ToolTreeImageIndices.GenericItemMaximized; }
        }

        public override int ImageClosedIndex
        {
            get { return (int)ToolTreeImageIndices.GenericItemMaximized; }
        }
        #endregion 

        #endregion

        #region persistence

        /// <summary>
        /// Writes the base object XML, then the stroke colour, the thickness and the watch list
        /// under "Watchables". Recorded values are not written.
        /// </summary>
        public override String ToXmlString()
        {
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();

            helper.AddString(base.ToXmlString());

            helper.AddElement("StrokeColor", strokeColor);
            helper.AddElement("StrokeThickness", strokeThickness);
            helper.AddList("Watchables", m_WatchedDataList);

            return helper.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper xmlHelper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(xmlHelper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper xmlHelper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(xmlHelper);
        }

        /// <summary>
        /// Every WatchableData element found anywhere under Watchables is added through
        /// AddWatchedDataObject, so two items with the same object id and property name collapse
        /// into the last one read. The list is not cleared first, so entries already present
        /// remain.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);

            helper.GetColor("StrokeColor", ref strokeColor);
            helper.GetInteger("StrokeThickness", ref strokeThickness);

            var watchablesElement = helper.GetXElement("Watchables");
            if (watchablesElement != null)
            {
                var elementList =
                                    from c in watchablesElement.Descendants("WatchableData")
                                    select c;

                foreach (var e in elementList)
                {
                    IWatchableData data = Factory.CreateWatchableDataObject(baseProject);
                    data.FromXmlString(e);

                    AddWatchedDataObject(data);
                }
            }
        }

        #endregion

        [Browsable(true)]
        public ReadOnlyCollection<IWatchableData> WatchedDataList
        {
            // The wrapper reads the live list, so later additions and removals show through it.
            get { return new ReadOnlyCollection<IWatchableData>(m_WatchedDataList); }
        }

        /// <summary>
        /// Null values are ignored. Any other value is converted by GetValueAsDouble, where an
        /// unconvertible value becomes 0, and appended with the reported time, which also notifies
        /// value subscribers. The subscriber and component ids are not used here.
        /// </summary>
        public virtual void PropertyChange(int subscriberId, long componentId, object value, long time)
        {
            if (value != null)
            {
                double output = GetValueAsDouble(value);
                AddValueToArray(new KeyValuePair<long, double>(time, output));
            }
        }

        #region Data binding parameters
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Name")]
        public override string Name { get { return base.Name; } set { base.Name = value; } }        
        #endregion

        #region Subscription methods
        public void AddSubscriber(CounterValueChange callback, UpdateFrequency frequency)
        {
            m_ValueChangeSubscribers.Add(new KeyValuePair<UpdateFrequency, CounterValueChange>(frequency, callback));
        }

        public void RemoveSubscriber(CounterValueChange callback, UpdateFrequency frequency)
        {
            m_ValueChangeSubscribers.Remove(new KeyValuePair<UpdateFrequency, CounterValueChange>(frequency, callback));
        }
        #endregion

        /// <summary>
        /// Pausing and unpausing do nothing at this level; subclasses can override them.
        /// </summary>
        public virtual void PauseRecording()
        {

        }

        public virtual void UnPauseRecording()
        {

        }
        public virtual void StartRecording(DateTime time)
        {
            // The component id and inherited type name come from the watched object when it is an
            // IBaseEquipment; otherwise they are 0 and "".
            foreach(var W in m_WatchedDataList)
            {
                IBaseEquipment equipment = W.WatchedObject as IBaseEquipment;

                string instanceTypeName = "";
                long compId = 0;

                if (equipment != null)
                {
                    compId = equipment.Identifier;
                    instanceTypeName = equipment.InheritedTypeName;
                }

                // Every type except these three gets its unmanaged name from the project's
                // watchable field of the same name on the equipment, or "" when there is no
                // equipment or no match. The three listed types use the property name itself.
                if ((W.WatchedType != FENRATRA.Attributes.Sym3WatchableType.UserProperty) &&
                            (W.WatchedType != FENRATRA.Attributes.Sym3WatchableType.Command) &&
                            (W.WatchedType != FENRATRA.Attributes.Sym3WatchableType.CalculatedDecisionBinaryNetworkMsg))
                {
                    W.UnmanagedName = GetUnmanagedName(equipment, W.WatchedPropertyName);
                }
                else
                {
                    W.UnmanagedName = W.WatchedPropertyName;
                }

                // A SimpleGetter name may list several names separated by commas, and each is
                // subscribed separately. For example "a,b" subscribes "a" and "b", while the empty
                // second part of "a," is skipped.
                string[] propertyNames = (W.WatchedType == FENRATRA.Attributes.Sym3WatchableType.SimpleGetter) ? W.UnmanagedName.Split(',') : new string[] {W.UnmanagedName};
                
                foreach(var propName in propertyNames)
                {
                    if (!String.IsNullOrEmpty(propName))
                    {
                        int subscriberId = Sym3Project.PropertyChangeManager.SubscribeToPropertyChange(this, compId, instanceTypeName, propName, W.WatchedType);

                        // Only positive ids are tracked. A subscription returning 0 or less is
                        // never stored, so StopRecording never unsubscribes it.
                        if (subscriberId > 0)
                        {
                            m_SubscribedData[subscriberId] = W;
                        }                        
                    }

                }

                // SimpleProperty and SimpleGetter read the starting value by reflection using the
                // managed property name, and UserProperty reads the equipment's user property. All
                // other types, and objects that are not equipment, start at 0. Init runs once per
                // watched item, not once per subscribed name.
                if (equipment != null)
                {
                    if ((W.WatchedType == FENRATRA.Attributes.Sym3WatchableType.SimpleProperty) ||
                        (W.WatchedType == FENRATRA.Attributes.Sym3WatchableType.SimpleGetter))
                    {
                        FENRATRA.ReflectionSupport refectionSupport = new FENRATRA.ReflectionSupport(equipment);
                        this.Init(GetValueAsDouble(refectionSupport.GetPropertyValue(W.WatchedPropertyName)), time);
                            
                    }
                    else if (W.WatchedType == FENRATRA.Attributes.Sym3WatchableType.UserProperty)
                    {
                        this.Init(GetValueAsDouble(equipment.GetUserPropertyValue(W.WatchedPropertyName)), time);
                    }
                    else
                    {
                        this.Init(0, time);
                    }
                }
                else
                {
                    this.Init(0, time);
                }
            }

            // Set only after every watched item has been subscribed and initialised.
            isRecording = true;
        }

        public virtual void StopRecording()
        {
            // Value-change subscribers and recorded values are cleared as well, so callers must
            // add subscribers again after the next start, and the recorded history is lost.
            isRecording = false;

            foreach (var watchable in m_SubscribedData)
            {
                Sym3Project.PropertyChangeManager.UnsubscribeToPropertyChange(watchable.Key, watchable.Value.WatchedType);
            }

            m_ValueChangeSubscribers.Clear();
            m_SubscribedData.Clear();
            m_Values.Clear();

        }

        public bool IsRecording
        {
            get { return isRecording; }
        }

        #region Watch list methods
        /// <summary>
        /// Items are matched by WatchedObjectId and property name, so adding a duplicate replaces
        /// the old entry and moves it to the end. The unmanaged name and object id are refreshed
        /// only when the object is set and the project returns a watchable field list. Command
        /// items always use the property name as their unmanaged name.
        /// </summary>
        public void AddWatchedDataObject(IWatchableData data)
        {
            IWatchableData existingData = m_WatchedDataList.Find(e => {return ((e.WatchedObjectId == data.WatchedObjectId) && (e.WatchedPropertyName == data.WatchedPropertyName));});
            if (existingData != null)
            {
                m_WatchedDataList.Remove(existingData);
            }

            if (data.WatchedObject != null)
            {
                var watchables = Sym3Project.Types.GetWatchableFields(data.WatchedObject);
                if (watchables != null)
                {
                    var watchable = watchables.Find(e => { return e.Name == data.WatchedPropertyName;});
                    if (watchable != null)
                    {
                        data.UnmanagedName = watchable.UnmanagedName;
                    }

                    if (data.WatchedObject != null)
                    {
                        data.WatchedObjectId = data.WatchedObject.Id;
                    }
                }
            }

            if (data.WatchedType == FENRATRA.Attributes.Sym3WatchableType.Command)
            {
                data.UnmanagedName = data.WatchedPropertyName;
            }

            m_WatchedDataList.Add(data);
        }

      
        public void RemoveWatchedDataObject(IWatchableData data)
        {
            // Matching uses WatchedObject reference equality, unlike the id-based match in
            // AddWatchedDataObject.
            IWatchableData existingData = m_WatchedDataList.Find(e => { return e.WatchedObject == data.WatchedObject && e.WatchedPropertyName == data.WatchedPropertyName; });

            if (existingData != null)
            {
                m_WatchedDataList.Remove(existingData);
            }
        }

        public void RemoveAllWatchedDataObjects()
        {
            // Each pass removes one matching entry, so the count drops every time and the loop
            // ends with the list empty.
            while (m_WatchedDataList.Count > 0)
            {
                RemoveWatchedDataObject(m_WatchedDataList.Last());
            }
        }

        #endregion

        #region data structure access methods and properties
        public IReport ParentReport
        {
            get
            {
                return m_parentReport;            
            }
        }

        public KeyValuePair<long,double> CurrentValue
        {
            get
            {
                // An empty series gives (0, 0) instead of throwing.
                if (m_Values.Count == 0)
                {
                    return new KeyValuePair<long,double>(0,0);
                }
                return m_Values[m_Values.Count - 1];
            }
        }

        /// <summary>
        /// Returns the live list itself, which StopRecording clears.
        /// </summary>
        public List<KeyValuePair<long, double>> Values
        {
            get { return m_Values; }
        }

        #endregion data structure access methods and properties

        #region graphical properties and methods


        /// <summary>
        /// Change notifications are raised as "Color" and "Width", not under the property names, so
        /// listeners must watch for those names.
        /// </summary>
        [Browsable(true)]
        [Category("Style")]
        [DisplayName("Stroke Color")]
        public Color StrokeColor { get { return strokeColor; } set { strokeColor = value; NotifyPropertyChanged("Color"); } }

        [Browsable(true)]
        [Category("Style")]
        [DisplayName("Stroke Thickness")]
        public int StrokeThickness { get { return strokeThickness; } set { strokeThickness = value; NotifyPropertyChanged("Width"); } }
        #endregion

        public virtual string ToDisplayString()
        {
            return "";
        }

        public virtual bool DuplicateLastValue
        {
            get { return false; }
        }

        #region internal methods and properties

        protected void AddValueToArray(KeyValuePair<long, double> pair)
        {
            m_Values.Add(pair);
            UpdateSubscribers();
        }

        /// <summary>
        /// Format and invalid-cast failures give 0. For example the string "abc" becomes 0, and the
        /// integer 3 becomes 3.0.
        /// </summary>
        protected double GetValueAsDouble(object value)
        {
            if (value != null)
            {
                try
                {
                    return Convert.ToDouble(value);
                }         
                catch (FormatException)
                {
                }
                catch (InvalidCastException)
                {
                }
            }

            return 0;  // return 0 on error.
        }

        /// <summary>
        /// Returns "" for a null component or when no watchable field has the given name.
        /// </summary>
        private string GetUnmanagedName(IBaseEquipment component, string name)
        {
            if (component == null)
            {
                return "";        
            }
            
            var watchables = Sym3Project.Types.GetWatchableFields(component);
            if (watchables != null)
            {
                var watchable = watchables.Find(e => { return e.Name == name;});
                if (watchable != null)
                {
                    return watchable.UnmanagedName;
                }
            }
            
            return "";
        }        
        
        /// <summary>
        /// Reads the current value by reflection for the item behind a subscriber id. Unknown ids,
        /// or items without an object, give 0.
        /// </summary>
        protected double GetValueForSubscription (int subscriberId)
        {
            if (m_SubscribedData.ContainsKey(subscriberId))
            {
                IWatchableData data = m_SubscribedData[subscriberId];

                if (data.WatchedObject != null)
                {
                    FENRATRA.ReflectionSupport refectionSupport = new FENRATRA.ReflectionSupport(data.WatchedObject);
                    return GetValueAsDouble(refectionSupport.GetPropertyValue(data.WatchedPropertyName));
                }
            }

            return 0;                
        }

        protected virtual void OnWarpSpeedChange(ISym3Project sender, double value)
        {

        }

        /// <summary>
        /// Subscribers are called on some appends and not others, according to their frequency
        /// mask.
        /// </summary>
        private void UpdateSubscribers()
        {
            m_UpdateCount++;
            // The count wraps from 1024 back to 1, so the notification pattern repeats every 1024
            // appends.
            if (m_UpdateCount > 1024)
            {
                m_UpdateCount = 1;
            }

            // Subtraction binds tighter than XOR, so this is (n-1)^n: the lowest set bit of n and
            // every bit below it. For n=1 the mask is 1, for n=2 it is 3, for n=6 it is 3, for n=4
            // it is 7, and for n=1024 it is 2047.
            UpdateFrequency update = (UpdateFrequency)(m_UpdateCount - 1 ^ m_UpdateCount);

            // A subscriber fires when all its frequency bits fall inside the mask. A bit value of
            // 1 fires on every append, 2 on every second append, 4 on every fourth, and 0 always
            // fires. ToList takes a snapshot, so callbacks can add or remove subscribers during
            // notification.
            foreach (var updateSubscribers in m_ValueChangeSubscribers.Where(c => { return c.Key == (c.Key & update); }).ToList())
            {
                updateSubscribers.Value.Invoke(this);
            }

        }

        #endregion internal methods and properties
    }
}
