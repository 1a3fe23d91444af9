/*
 * Models a tag that links an address on a data source to a live value, with a display quality and
 * an optional override. A tag can also act as a 16-bit word that owns sixteen boolean bit tags. A
 * tag whose PrimaryBitWordTagId equals its own Id is a primary. A tag whose id points at another
 * tag is a secondary: most of its getters read through the primary, and its setters return without
 * storing. Setters raise change notifications, and a primary repeats them on each secondary so
 * bound views refresh. Live values come in through the OPC tag's change event and DataConversion,
 * overrides go out through WriteValue, and the same state is saved and loaded as line markup, XML
 * and CSV rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.Properties;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// The primary and secondary roles come only from comparing PrimaryBitWordTagId with Id, so
    /// changing either one moves the tag into a different branch of nearly every getter and setter
    /// below.
    /// </summary>
    [Sym3Explorable(false)]
    public class Tag : Sym3BaseObject, ITag
    {
        /// <summary>
        /// Used only by tags that are not secondaries. A secondary builds its address from its
        /// primary's address and its own bit order.
        /// </summary>
        private string _Address = "";
        /// <summary>
        /// Starts at 500 until it is set or loaded. The UpdateRate setter rejects negative values,
        /// but loading from XML and CSV writes this field directly.
        /// </summary>
        private int _UpdateRate = 500;
        /// <summary>
        /// Cached data source that pairs with _dataSourceId. The DataSourceId setter drops this
        /// reference whenever the id stops matching it.
        /// </summary>
        private IDataSource _DataSource;
        private TagDataType _DataType;
        private bool _SimulateTag;
        private bool _OverrideTag;
        /// <summary>
        /// Last value taken from the OPC tag or set directly. CurrentValue shows the override value
        /// instead while an override is active.
        /// </summary>
        private string _CurrentValue = "";
        private string _OverrideValue = "";
        private string _CurrentQuality = "";
        private bool _IsEnabled = true;
        /// <summary>
        /// The tag whose value-changed event feeds this object. The OpcTag setter moves the event
        /// subscription whenever this reference is replaced.
        /// </summary>
        private IOPCTag _OpcTag;

        /// <summary>
        /// Data source name read from a "DataSourceName" element on load. The first DataSource read
        /// turns it into an id and then clears it.
        /// </summary>
        private string _DataSourceName_Compatibilty;
        /// <summary>
        /// Created by the constructor only for projects with the Sym3Integrator flag, or later when
        /// XML has a TagEquipmentProperty element. Most equipment-related properties throw while it
        /// is null.
        /// </summary>
        private ITagEquipmentProperty _EquipmentProperty;
        private bool _isIntegrator = true;
        /// <summary>
        /// Used to resolve the primary tag by id, to remove secondaries and to register newly
        /// created secondaries.
        /// </summary>
        private ITagManager _tagManager;
        private ObservableCollection<ITag> _secondaryBitWordTags;
        /// <summary>
        /// Cached primary reference. Creation loops set it directly on each new secondary, so those
        /// secondaries never need a lookup through the tag manager.
        /// </summary>
        private ITag _primaryBitWordTag;
        /// <summary>
        /// Holds the tag's own Id for a primary, another tag's Id for a secondary, and null for a
        /// plain tag.
        /// </summary>
        private Guid? _primaryBitWordTagId;
        private Guid? _dataSourceId;
        /// <summary>
        /// Stored only on a primary. Secondaries read their primary's value, and plain tags report
        /// None.
        /// </summary>
        private OperatorTagIOType _operatorBitwordIOType;
        /// <summary>
        /// Only secondaries read this flag. It defaults to false, so secondaries are hidden from
        /// the grid until it is set.
        /// </summary>
        private bool _ShowTagInGrid;

        /// <summary>
        /// The constructor tests the product as a flag, so any product value whose Sym3Integrator
        /// bit is set gets an equipment property. The tag manager is kept for every later bit-word
        /// operation.
        /// </summary>
        public Tag(IBaseProject project, ITagManager tagManager) : base(project)
        {
            if ((project.Product & Sym3SuiteProduct.Sym3Integrator) == Sym3SuiteProduct.Sym3Integrator)
            {
                _EquipmentProperty = new TagEquipmentProperty(project);
                _isIntegrator = true;
            }
            _tagManager = tagManager;
        }


        public override string TypeName => "Tag";

        /// <summary>
        /// A secondary's name is built from its primary's name, so the base object is told it
        /// cannot be edited.
        /// </summary>
        public override bool IsNameReadOnly => IsSecondaryBitWordTag;

        public override object Clone()
        {
            return null;
        }
        #region Getters

        public override int ImageOpenedIndex
        {
            get { return 5; }
        }
        public override int ImageClosedIndex
        {
            get { return 4; }
        }

        public override object Image16 => Properties.Resources.Talnedor_Tag_16;

        public override object Image32 => Properties.Resources.Talnedor_Tag_32;

        public override string Name
        {
            // A secondary's name is the primary's name, a dot and its bit order. For example,
            // primary "Motor" with order 3 gives "Motor.3", and GetSecondaryTagOrder parses that
            // suffix back when a tag is loaded.
            get => IsSecondaryBitWordTag ? $"{((IBaseObject)PrimaryBitWordTag).Name}.{SecondaryTagOrder}" : base.Name;
            set
            {
                if (IsSecondaryBitWordTag)
                {
                    return;
                }
                base.Name = value;

                // Each secondary's name is derived from this one, so every secondary is told that
                // its Name changed too.
                if (IsPrimaryBitWordTag)
                {
                    foreach (var tag in SecondaryBitWordTags)
                    {
                        ((Tag)tag).NotifyPropertyChanged("Name");
                    }
                }
            }
        }

        /// <summary>
        /// Bit position from 0 to 15, assigned when the secondary is created. It forms the suffix
        /// of the secondary's Name and Address.
        /// </summary>
        public int SecondaryTagOrder { get; private set; }

        [Browsable(true)]
        public IDataSource DataSource
        {
            get
            {
                // A secondary has no data source of its own and returns whatever its primary
                // resolves.
                if (IsSecondaryBitWordTag)
                {
                    return PrimaryBitWordTag?.DataSource;
                }
                // One-time migration of a loaded data source name to an id. The name is dropped
                // even if no project object matches it, and the id is then left as it was.
                if (_DataSourceName_Compatibilty != null)
                {
                    var ds = baseProject.Get(_DataSourceName_Compatibilty) as IDataSource;
                    if (ds != null)
                    {
                        DataSourceId = ds.Id;
                    }
                    _DataSourceName_Compatibilty = null;
                }

                if (DataSourceId == null)
                {
                    return null;
                }

                // The source is looked up by id only once and then cached. Setting DataSourceId
                // to another id clears this cache, so the next read looks the new id up.
                if (_DataSource == null)
                {
                    // If GetById returns nothing, or an object that is not an IDataSource, the
                    // cache stays null and the next read repeats the lookup.
                    _DataSource = ((ISym3Project)baseProject).DataSources.GetById((Guid)DataSourceId) as IDataSource;
                }
                return _DataSource;
            }
            set
            {
                if (IsSecondaryBitWordTag)
                {
                    return;
                }
                // The cache is filled before the id is set, so the id setter sees matching ids and
                // keeps this reference instead of clearing it.
                _DataSource = value;
                if (value == null)
                {
                    DataSourceId = null;
                }
                else
                {
                    DataSourceId = value.Id;
                }
                // SimulateTagReadOnly, SupportsSimulateTag and SupportsUpdateRate all depend on
                // the data source type, so they are raised together with DataSource.
                NotifyPropertyChanged("DataSource");
                NotifyPropertyChanged("SimulateTagReadOnly");
                NotifyPropertyChanged("SupportsSimulateTag");
                NotifyPropertyChanged("SupportsUpdateRate");

                // Secondaries read the data source through this tag, so they receive the same four
                // notifications.
                if (IsPrimaryBitWordTag)
                {
                    foreach (var tag in SecondaryBitWordTags)
                    {
                        ((Tag)tag).NotifyPropertyChanged("DataSource");
                        ((Tag)tag).NotifyPropertyChanged("SimulateTagReadOnly");
                        ((Tag)tag).NotifyPropertyChanged("SupportsSimulateTag");
                        ((Tag)tag).NotifyPropertyChanged("SupportsUpdateRate");
                    }
                }
            }
        }

        /// <summary>
        /// This property raises no change notification of its own; the DataSource setter raises
        /// them.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Datasource")]
        [Sym3ExportImport]
        [Sym3MergeIgnore]
        public Guid? DataSourceId
        {
            get
            {
                if (IsSecondaryBitWordTag)
                {
                    // A secondary reports the id of its primary's resolved source, not its own
                    // field.
                    return PrimaryBitWordTag.DataSource?.Id;
                }

                return _dataSourceId;
            }
            set
            {
                if (IsSecondaryBitWordTag)
                {
                    return;
                }

                // For example, if the cache holds source A and the new id is B, the cache is
                // cleared and the next DataSource read looks up B. Assigning A's id again keeps
                // the cache.
                if (_DataSource?.Id != value)
                {
                    _DataSource = null;
                }
                _dataSourceId = value;
            }
        }


        [Browsable(true)]
        [DisplayName("Address")]
        [Sym3ExportImport]
        public string Address
        {
            // For example, a primary at address "DB1.W10" with a secondary of order 5 gives that
            // secondary the address "DB1.W10.5".
            get => IsSecondaryBitWordTag ? $"{PrimaryBitWordTag.Address}.{SecondaryTagOrder}" : _Address;
            set
            {
                if (IsSecondaryBitWordTag)
                {
                    return;
                }
                _Address = value;
                NotifyPropertyChanged("Address");

                if (IsPrimaryBitWordTag)
                {
                    foreach (var tag in SecondaryBitWordTags)
                    {
                        ((Tag)tag).NotifyPropertyChanged("Address");
                    }
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Data Type")]
        [Sym3ExportImport]
        public TagDataType DataType
        {
            get
            {
                // The role overrides the stored type. A primary always reports UInt16 and a
                // secondary always reports Bool, whatever _DataType holds.
                if (IsPrimaryBitWordTag)
                {
                    return TagDataType.UInt16;
                }

                if (IsSecondaryBitWordTag)
                {
                    return TagDataType.Bool;
                }

                return _DataType;
            }
            set
            {
                // The setter forces the field to the same role-based type, so a primary's stored
                // type stays UInt16 even if another value is assigned.
                if (IsPrimaryBitWordTag)
                {
                    _DataType = TagDataType.UInt16;
                }
                else if (IsSecondaryBitWordTag)
                {
                    _DataType = TagDataType.Bool;
                }
                else
                {
                    _DataType = value;
                }

                NotifyPropertyChanged("DataType");
                // OverrideValueEnabled depends on DataType, so it is raised along with it.
                NotifyPropertyChanged("OverrideValueEnabled");
            }
        }

        public Guid? PrimaryBitWordTagId
        {
            get => _primaryBitWordTagId;
            // Setting this id to the tag's own Id creates sixteen secondaries through the tag
            // manager. Any other value, including null, removes the current secondaries. The
            // creation loops set it on each new secondary with the primary's Id, so a secondary
            // runs the remove branch on its own empty collection.
            set
            {
                _primaryBitWordTagId = value;
                if (IsPrimaryBitWordTag)
                {
                    CreateAndAddSecondaryBitwordTags();
                }
                else
                {
                    RemoveSecondaryBitwordTags();
                }
            }
        }

        /// <summary>
        /// When an id is present, the primary is fetched once from the tag manager and cached. A
        /// lookup result that is not an ITag leaves the cache null, so the lookup is retried on the
        /// next read. Without an id, the cached reference is returned as it is.
        /// </summary>
        public ITag PrimaryBitWordTag => PrimaryBitWordTagId.HasValue
            ? _primaryBitWordTag ?? (_primaryBitWordTag = _tagManager.GetById(PrimaryBitWordTagId.Value) as ITag)
            : _primaryBitWordTag;

        public ObservableCollection<ITag> SecondaryBitWordTags
        {
            // The collection is created on first access, so callers never see null unless null is
            // assigned through the setter.
            get => _secondaryBitWordTags ?? (_secondaryBitWordTags = new ObservableCollection<ITag>());
            set => _secondaryBitWordTags = value;
        }

        [Browsable(true)]
        [DisplayName("Update Rate")]
        [Sym3ExportImport]
        public int UpdateRate
        {
            // Secondaries report an update rate of 0.
            get => IsSecondaryBitWordTag ? 0 : _UpdateRate;
            set
            {
                // The range check runs before the secondary check, so a negative value throws even
                // on a secondary.
                if (value < 0)
                {
                    throw new Exception("Update rate cannot be negative.");
                }
                if (IsSecondaryBitWordTag)
                {
                    return;
                }
                _UpdateRate = value;
                NotifyPropertyChanged("UpdateRate");
            }
        }

        [Browsable(true)]
        [DisplayName("Simulate Tag")]
        [Sym3ExportImport]
        public bool SimulateTag
        {
            // Bit-word tags never simulate. The setter ignores the value for them but still raises
            // the notification.
            get => IsBitWordTag ? false : _SimulateTag;
            set
            {
                if (!IsBitWordTag)
                {
                    _SimulateTag = value;
                }

                NotifyPropertyChanged("SimulateTag");

                if (IsPrimaryBitWordTag)
                {
                    foreach (var tag in SecondaryBitWordTags)
                    {
                        ((Tag)tag).NotifyPropertyChanged("SimulateTag");
                    }
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Is Primary Bit Word")]
        [Sym3ExportImport]
        public bool IsPrimaryBitWordTag
        {
            get => _primaryBitWordTagId == Id;
            set
            {
                // Unlike the PrimaryBitWordTagId setter, this setter writes the field directly and
                // creates secondaries only when none exist, so assigning true twice does not add a
                // second set.
                if (value)
                {
                    // The id is set before OperatorBitwordIOType is assigned so that its setter
                    // already sees a primary and stores Input.
                    _primaryBitWordTagId = Id;
                    if (SecondaryBitWordTags == null || SecondaryBitWordTags.Count == 0)
                    {
                        CreateAndAddSecondaryBitwordTags();
                    }

                    OperatorBitwordIOType = OperatorTagIOType.Input;
                }
                else
                {
                    // Once the id is cleared, the OperatorBitwordIOType setter ignores None and
                    // keeps the old field value, but its getter returns None for any tag that is
                    // not a bit word.
                    _primaryBitWordTagId = null;
                    RemoveSecondaryBitwordTags();
                    OperatorBitwordIOType = OperatorTagIOType.None;
                }

                NotifyPropertyChanged("IsPrimaryBitWordTag");
                NotifyPropertyChanged("IsBitWordTag");
                NotifyPropertyChanged("ShowTagInGrid");
                NotifyPropertyChanged("SupportsSimulateTag");
                NotifyPropertyChanged("SimulateTag");
                NotifyPropertyChanged("IsOperatorPrimaryBitword");
                
            }
        }

        [Browsable(true)]
        [DisplayName("Is Secondary Bit Word")]
        [Sym3ExportImport]
        public bool IsSecondaryBitWordTag => PrimaryBitWordTagId != null && PrimaryBitWordTagId != Id;

        public bool IsBitWordTag => IsPrimaryBitWordTag || IsSecondaryBitWordTag;

        public bool SimulateTagReadOnly
        {
            get
            {
                // Read-only is the default, including when there is no data source. Only Csv and
                // DatabaseLogix sources allow the simulate flag to be edited.
                bool rv = true;
                if (DataSource != null)
                {
                    if (DataSource.DataSourceType == DataSourceTypeEnum.Csv)
                    {
                        rv = false;
                    }
                    else if (DataSource.DataSourceType == DataSourceTypeEnum.DatabaseLogix)
                    {
                        rv = false;
                    }
                }
                return rv;
            }
        }

        public string CurrentValue
        {
            get
            {
                // The override is shown only while overriding is on and the override value is not
                // empty. The setter still updates the underlying value during an override, so that
                // value reappears as soon as the override is switched off.
                return (OverrideTag == true && !string.IsNullOrEmpty(OverrideValue)) ? OverrideValue : _CurrentValue;
            }
            set
            {
                _CurrentValue = value;
                NotifyPropertyChanged("CurrentValue");
            }
        }

        public string CurrentQuality
        {
            get { return _CurrentQuality; }
            set
            {
                _CurrentQuality = value;
                NotifyPropertyChanged("CurrentQuality");
            }
        }

        public string OverrideValue
        {
            get { return _OverrideValue; }
            set
            {
                // Nothing happens if the value is unchanged. A new value is written out at once
                // only while an override is active, and a primary then splits it into bits for its
                // secondaries.
                if (_OverrideValue != value)
                {
                    _OverrideValue = value;
                    NotifyPropertyChanged("OverrideValue");
                    NotifyPropertyChanged("CurrentValue");
                    if (_OverrideTag == true)
                    {
                        WriteValue(_OverrideValue);
                    }

                    if (IsPrimaryBitWordTag)
                    {
                        SetSecondaryTagOverrideValues();
                    }
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Override Tag")]
        public bool OverrideTag
        {
            get { return _OverrideTag; }
            set
            {
                // Switching the override off passes null to WriteValue. That skips the OPC write
                // but still clears the live-value override while an integrator simulation runs.
                // Switching it on with an empty value writes nothing.
                if (value == false)
                {
                    WriteValue(null);
                }
                else if (!string.IsNullOrEmpty(_OverrideValue))
                {
                    WriteValue(_OverrideValue);
                }

                // The field is updated after the write. WriteValue does not read _OverrideTag, so
                // this order does not affect the value that is written.
                _OverrideTag = value;
                NotifyPropertyChanged("OverrideTag");
                NotifyPropertyChanged("CurrentValue");
                NotifyPropertyChanged("OverrideValueEnabled");

                if (IsPrimaryBitWordTag)
                {
                    SetSecondaryTagOverrideValues();
                }
            }
        }

        private void SetSecondaryTagOverrideValues()
        {
            // Each secondary's OverrideValue setter writes its bit at once if that secondary's
            // override is already on. Secondaries are not primaries, so the split does not
            // recurse.
            if (IsPrimaryBitWordTag)
            {
                // An override value that is empty or not a number from 0 to 65535 gives no bits:
                // the secondaries keep their override values and only take the on/off state.
                bool isWord = UInt16.TryParse(_OverrideValue, out ushort word);
                for (int i = 0; i < SecondaryBitWordTags.Count; i++)
                {
                    ITag tag = SecondaryBitWordTags[i];

                    // Bit i of the parsed word goes to secondary i. For example, an override value
                    // of 5 gives "1" to secondaries 0 and 2 and "0" to all the others.
                    if (isWord)
                    {
                        // The shift i runs from 0 to 15, which covers the sixteen bits of the
                        // ushort.
                        int value = (word & (1 << i)) != 0 ? 1 : 0;
                        (tag as Tag).OverrideValue = value.ToString();
                    }
                    (tag as Tag).OverrideTag = OverrideTag;
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Equipment Property")]
        public ITagEquipmentProperty EquipmentProperty
        {
            get { return _EquipmentProperty; }
            set
            {
                _EquipmentProperty = value;
                NotifyPropertyChanged("EquipmentProperty");
            }
        }


        public bool IsEnabled
        {
            // A secondary follows its primary's enabled state. The setter notifies only when the
            // value changes, but a primary always re-notifies its secondaries.
            get => IsSecondaryBitWordTag ? PrimaryBitWordTag.IsEnabled : _IsEnabled;
            set
            {
                if (IsSecondaryBitWordTag)
                {
                    return;
                }
                if (value != _IsEnabled)
                {
                    _IsEnabled = value;
                    NotifyPropertyChanged("IsEnabled");
                }

                if (IsPrimaryBitWordTag)
                {
                    foreach (var tag in SecondaryBitWordTags)
                    {
                        ((Tag)tag).NotifyPropertyChanged("IsEnabled");
                    }
                }

            }
        }



        public string EquipmentName
        {
            get
            {
                // Like the other equipment wrappers, this throws when the tag has no equipment
                // property, which happens for tags built outside an integrator project with no
                // TagEquipmentProperty loaded.
                if (this.EquipmentProperty == null)
                {
                    throw new Exception("This property is Only for Integrator");
                }
                return EquipmentProperty.EquipmentName;
            }
            set
            {
                if (this.EquipmentProperty == null)
                {
                    throw new Exception("This property is Only for Integrator");
                }

                EquipmentProperty.EquipmentName = value;
                NotifyPropertyChanged("EquipmentName");

            }
        }
        public string EquipmentType
        {
            get
            {
                if (this.EquipmentProperty == null)
                {
                    throw new Exception("This property is Only for Integrator");
                }
                return EquipmentProperty.EquipmentType;
            }
            set
            {
                if (this.EquipmentProperty == null)
                {
                    throw new Exception("This property is Only for Integrator");
                }

                EquipmentProperty.EquipmentType = value;
                NotifyPropertyChanged("EquipmentType");
            }
        }

        public string EquipmentPropertyName
        {
            get
            {
                if (this.EquipmentProperty == null)
                {
                    throw new Exception("This property is Only for Integrator");
                }
                return EquipmentProperty.EquipmentPropertyName;
            }
            set
            {
                if (this.EquipmentProperty == null)
                {
                    throw new Exception("This property is Only for Integrator");
                }

                EquipmentProperty.EquipmentPropertyName = value;
                NotifyPropertyChanged("EquipmentPropertyName");
            }
        }
        public string ScriptHandler
        {
            get
            {
                if (this.EquipmentProperty == null)
                {
                    throw new Exception("This property is Only for Integrator");
                }
                return EquipmentProperty.ScriptHandler;
            }
            set
            {
                if (this.EquipmentProperty == null)
                {
                    throw new Exception("This property is Only for Integrator");
                }

                EquipmentProperty.ScriptHandler = value;
                NotifyPropertyChanged("ScriptHandler");
            }
        }


        public OperatorTagIOType OperatorBitwordIOType
        {
            // A primary returns its own field, a secondary returns its primary's value, and a
            // plain tag returns None.
            get => IsBitWordTag ? IsPrimaryBitWordTag? _operatorBitwordIOType : ( IsSecondaryBitWordTag? PrimaryBitWordTag.OperatorBitwordIOType:OperatorTagIOType.None) : OperatorTagIOType.None;

            set
            {
                // The value is stored only on a primary and only when it is not None.
                // Notifications are raised in every case, including on each secondary.
                if (IsPrimaryBitWordTag && value != OperatorTagIOType.None)
                {
                    _operatorBitwordIOType = value;
                }
                NotifyPropertyChanged("OperatorBitwordIOType");
                NotifyPropertyChanged("SupportsSimulateTag");
                foreach (var tag in SecondaryBitWordTags)
                {
                    (tag as Tag).NotifyPropertyChanged("OperatorBitwordIOType");
                    (tag as Tag).NotifyPropertyChanged("SupportsSimulateTag");
                }
            }
        }
        public TagEquipmentIOType EquipmentIOType
        {
            get
            {
                if (this.EquipmentProperty == null)
                {
                    throw new Exception("This property is Only for Integrator");
                }
                // A secondary reads its primary's IO type, but it still throws first if it has no
                // equipment property of its own.
                return IsSecondaryBitWordTag ? PrimaryBitWordTag.EquipmentIOType : EquipmentProperty.EquipmentIOType;
            }
            set
            {
                if (EquipmentProperty == null)
                {
                    throw new Exception("This property is Only for Integrator");
                }

                if (IsSecondaryBitWordTag)
                {
                    return;
                }
                else
                {
                    EquipmentProperty.EquipmentIOType = value;
                    NotifyPropertyChanged("EquipmentIOType");

                    if (IsPrimaryBitWordTag)
                    {
                        foreach (var tag in SecondaryBitWordTags)
                        {
                            // The value is also copied into each secondary's own equipment
                            // property, so a secondary's stored value matches what it reports.
                            tag.EquipmentProperty.EquipmentIOType = value;
                            (tag as Tag).NotifyPropertyChanged("EquipmentIOType");
                        }
                    }
                }
            }
        }

        public bool InvertedLogic
        {
            get
            {
                if (this.EquipmentProperty == null)
                {
                    throw new Exception("This property is Only for Integrator");
                }
                return EquipmentProperty.InvertedLogic;
            }
            set
            {
                if (this.EquipmentProperty == null)
                {
                    throw new Exception("This property is Only for Integrator");
                }

                EquipmentProperty.InvertedLogic = value;
                NotifyPropertyChanged("InvertedLogic");
            }
        }

        public string Comment
        {
            get
            {
                if (this.EquipmentProperty == null)
                {
                    throw new Exception("This property is Only for Integrator");
                }
                return EquipmentProperty.Comment;
            }
            set
            {
                if (this.EquipmentProperty == null)
                {
                    throw new Exception("This property is Only for Integrator");
                }

                EquipmentProperty.Comment = value;
                NotifyPropertyChanged("Comment");
            }
        }

        public bool SupportsSimulateTag
        {
            get
            {
                // Bit-word tags never support simulation. Tags with no data source do, and Moxa
                // sources do not.
                if (IsBitWordTag)
                {
                    return false;
                }

                if(DataSource == null)
                    return true;
                if(DataSource.DataSourceType == DataSourceTypeEnum.Moxa)
                    return false;
                return true;

            }
        }
        public bool SupportsUpdateRate
        {
            get
            {
                // A secondary follows its primary. Moxa sources do not support an update rate, and
                // tags with no data source do.
                if (IsSecondaryBitWordTag)
                {
                    return PrimaryBitWordTag.SupportsUpdateRate;
                }
                if (DataSource == null)
                    return true;
                if (DataSource.DataSourceType == DataSourceTypeEnum.Moxa)
                    return false;
                return true;
            }
        }

        public bool ShowTagInGrid
        {
            // Tags that are not secondaries always show in the grid. A secondary shows only once
            // its flag is set.
            get => !IsSecondaryBitWordTag || _ShowTagInGrid; 
            set
            {
                _ShowTagInGrid = value;
                NotifyPropertyChanged("ShowTagInGrid");
                // On a primary the stored flag does not change its own getter, so
                // IsDisplayingBitWordTags is raised for views bound to the bit list.
                if (IsPrimaryBitWordTag)
                {
                    NotifyPropertyChanged("ShowTagInGrid");
                    NotifyPropertyChanged("IsDisplayingBitWordTags");
                }
            }
        }

        public bool IsDisplayingBitWordTags
            => IsPrimaryBitWordTag && (SecondaryBitWordTags.FirstOrDefault() as Tag).ShowTagInGrid;

        /// <summary>
        /// True for a primary that has no equipment property.
        /// </summary>
        public bool IsOperatorPrimaryBitword => _EquipmentProperty == null && IsPrimaryBitWordTag;
        #endregion

        #region OpcTag & Value Changed Event

        public IOPCTag OpcTag
        {
            get { return _OpcTag; }
            set
            {
                // The handler is detached from the old tag before the replacement, so events from
                // the old tag stop updating this object.
                if (_OpcTag != null)
                {
                    _OpcTag.OnTagValueChanged -= OpcTag_OnTagValueChanged;
                }
                _OpcTag = value;
                if (_OpcTag != null)
                {
                    _OpcTag.OnTagValueChanged += OpcTag_OnTagValueChanged;
                    // The current value is read at once, so the tag shows data before the first
                    // change event. A null read or a null tag resets both value and quality to
                    // empty.
                    var currValue = _OpcTag.ReadValue();
                    if (currValue != null)
                    {
                        CurrentValue = (currValue.Value == null) ? "" : DataConversion(currValue.Value);
                        CurrentQuality = currValue.Quality.ToString();
                        return;
                    }
                }
                CurrentValue = "";
                CurrentQuality = "";
            }
        }


        public int LiveValueServiceTagIndex
        {
            get;
            set;
        }


        #endregion OpcTag & Value Changed Event

        public void TestConnectivity()
        {
        }


        public bool DisplayEquipmentIO { get { return _isIntegrator; } }

        public bool OverrideValueEnabled
        {
            // Array tags cannot take an override value, so editing is enabled only when overriding
            // is on and the type is not Array.
            get { return (OverrideTag == true && DataType != TagDataType.Array); }
        }

        public string DataConversion(object value)
        {
            try
            {
                // Array elements are converted one by one and joined with commas, recursing into
                // nested arrays. For example, a UInt16 tag reading {1, 2, 3} shows "1,2,3".
                if (value is Array)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (var v in (Array)value)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(",");
                        }
                        sb.Append(DataConversion(v));
                    }
                    return sb.ToString();
                }

                // The conversion is chosen by the stored field, not by the role-forced DataType
                // property.
                switch (_DataType)
                {
                    case TagDataType.Bool:
                        {
                            if (value is string)
                            {
                                // The string comparison ignores case against "true", and any other
                                // string gives "False". For example, a string "1" shows as False.
                                return (((string)value).ToLower() == "true" ? bool.TrueString : bool.FalseString);
                            }
                            else
                            {
                                bool data = Convert.ToBoolean(value);
                                return data.ToString();
                            }
                        }

                    case TagDataType.Byte:
                        {
                            // Any conversion failure falls to the catch and shows an empty string.
                            // For example, 300 on a Byte tag overflows and shows "".
                            byte data = Convert.ToByte(value);
                            return (data.ToString());
                        }

                    case TagDataType.UInt16:
                        {
                            UInt16 data = Convert.ToUInt16(value);
                            return (data.ToString());
                        }


                    case TagDataType.UInt32:
                        {
                            UInt32 data = Convert.ToUInt32(value);
                            return (data.ToString());
                        }
                    case TagDataType.Float:
                        {
                            float data = Convert.ToSingle(value);
                            return (data.ToString());
                        }
                    case TagDataType.Double:
                        {
                            double data = Convert.ToDouble(value);
                            return (data.ToString());
                        }
                    case TagDataType.Int16:
                        {
                            Int16 data = Convert.ToInt16(value);
                            return (data.ToString());
                        }


                    case TagDataType.Int32:
                        {
                            Int32 data = Convert.ToInt32(value);
                            return (data.ToString());
                        }
                    case TagDataType.Char:
                        {
                            // A non-empty string shows only its first character. For example,
                            // "ABC" gives "A".
                            if (value is string && !string.IsNullOrEmpty(value as string))
                            {
                                return ((string)value).Substring(0, 1);
                            }
                            else
                            {
                                char data = Convert.ToChar(value);
                                return (data.ToString());
                            }
                        }
                    case TagDataType.DateTime:
                        {
                            DateTime data = Convert.ToDateTime(value);
                            return (data.ToString());
                        }

                }
            }
            catch (Exception)
            {
                return (string.Empty);
            }

            // Reached for data types with no case above. A null value gives an empty string.
            return (value == null ? string.Empty : value.ToString());
        }

        void OpcTag_OnTagValueChanged(TagValue args)
        {
            // Each change event replaces both value and quality, and both notifications are raised
            // through the property setters.
            CurrentValue = DataConversion(args.Value);
            CurrentQuality = args.Quality.ToString();
        }

        private object DataConversionBack(string value)
        {
            if (value.IsNullOrEmpty())
            {
                return default(object);
            }
            else
            {
                try
                {
                    // This conversion is chosen by the DataType property, so a primary always
                    // parses its value as UInt16 and a secondary as Bool.
                    switch (DataType)
                    {
                        case TagDataType.Bool:
                            {
                                // "true" in any case, or "1", gives true. Any other text gives
                                // false, so "yes" becomes false.
                                if (value.ToLower() == "true" || value == "1")
                                    return true;
                                else
                                    return false;
                            }
                        case TagDataType.Byte:
                            {
                                // These parsers use the current culture, so "1.5" may fail on
                                // systems whose decimal separator is a comma. A failure returns
                                // null through the catch.
                                return Byte.Parse(value);
                            }
                        case TagDataType.SInt:
                            {
                                return SByte.Parse(value);
                            }
                        case TagDataType.UInt16:
                        case TagDataType.Word:
                            {
                                return UInt16.Parse(value);
                            }
                        case TagDataType.UInt32:
                        case TagDataType.DWord:
                            {
                                return UInt32.Parse(value);
                            }
                        case TagDataType.Float:
                        case TagDataType.Real:
                            {
                                return float.Parse(value);
                            }
                        case TagDataType.Double:
                        case TagDataType.LReal:
                            {
                                return double.Parse(value);
                            }
                        case TagDataType.Int16:
                        case TagDataType.Int:
                            {
                                return Int16.Parse(value);
                            }
                        case TagDataType.Int32:
                        case TagDataType.DInt:
                            {
                                return Int32.Parse(value);
                            }
                        case TagDataType.Char:
                            {
                                // Only the first character is kept. For example, "XY" gives 'X'.
                                return value[0];
                            }
                        case TagDataType.String:
                            {
                                return value;
                            }
                            case TagDataType.DateTime:
                            {
                                return DateTime.Parse(value);
                            }

                    }
                }
                catch (Exception)
                {
                    return default(object);
                }
            }
            // Reached for data types that have no case above, and returns null.
            return default(object);
        }

        private void WriteValue(string value)
        {
            if (_OpcTag != null)
            {
                if (value != null)
                {
                    // The handler is detached while the write runs, so a value-changed event
                    // raised during the write does not update CurrentValue. It is attached again
                    // afterward.
                    _OpcTag.OnTagValueChanged -= OpcTag_OnTagValueChanged;
                    var tagValue = new TagValue()
                    {
                        Value = DataConversionBack(value),
                        Quality = Quality.Good,
                        Timestamp = DateTime.Now
                    };
                    _OpcTag.WriteValue(tagValue);
                    _OpcTag.OnTagValueChanged += OpcTag_OnTagValueChanged;
                }
            }

            // During a running integrator simulation, the override goes to the live value service
            // by tag name, with or without an OPC tag. For a secondary this is the derived name,
            // such as "Motor.3".
            if (Sym3Project.IsIntegratorProject && Sym3Project.SimulationIsRunning)
            {
                (Sym3Project as Sym3IntegratorProject).ServerLiveValueService.SetTagOverrideValue(this.Name, value);
            }
        }

        #region Import/Export and merge

        public override void Store(StreamWriter writer)
        {
            // Writes one element per line with values concatenated as they are. The data source id
            // is written only when the source resolves, and the data type is written as its
            // integer value.
            writer.WriteLine("<Tag>");

            writer.WriteLine("<Id>" + Id + "</Id>");
            writer.WriteLine("<Name>" + Name + "</Name>");
            if (DataSource != null)
            {
                writer.WriteLine("<DataSourceId>" + DataSource.Id + "</DataSourceId>");
            }
            writer.WriteLine("<Address>" + Address + "</Address>");
            writer.WriteLine("<DataType>" + (int)DataType + "</DataType>");
            writer.WriteLine("<UpdateRate>" + UpdateRate + "</UpdateRate>");
            writer.WriteLine("<SimulateTag>" + SimulateTag + "</SimulateTag>");
            writer.WriteLine("<PrimaryBitWordTagId>" + PrimaryBitWordTagId + "</PrimaryBitWordTagId>");
            writer.WriteLine("<OperatorBitwordIOType>" + (int)OperatorBitwordIOType + "</OperatorBitwordIOType>");
            // Equipment data is appended only when this tag has an equipment property, and that
            // object writes its own part.
            if (_EquipmentProperty != null)
                _EquipmentProperty.Store(writer);


            writer.WriteLine("</Tag>");
        }

        public override string ToXmlString()
        {
            ToolXmlFormatterHelper writer = new ToolXmlFormatterHelper("Tag");

            // The base object's fields come first. DataSourceId is written even when it is null,
            // and IsEnabled is included here but not in Store.
            writer.AddString(base.ToXmlString());
            writer.AddElement("DataSourceId", DataSourceId);
            writer.AddElement("Address", Address);
            writer.AddElement("DataType", (int)DataType);
            writer.AddElement("UpdateRate", UpdateRate);
            writer.AddElement("SimulateTag", SimulateTag);
            writer.AddElement("PrimaryBitWordTagId", PrimaryBitWordTagId);
            writer.AddElement("IsEnabled", IsEnabled);
            writer.AddElement("OperatorBitwordIOType", (int)OperatorBitwordIOType);
            if (_EquipmentProperty != null)
            {
                // The equipment property is nested as its own XML string. FromXmlString reads it
                // back from the TagEquipmentProperty element.
                writer.AddElement("TagEquipmentProperty", _EquipmentProperty.ToXmlString());
            }

            return writer.ToString();
        }
        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            // Both string and element overloads build a helper and share the helper-based loader.
            FromXmlString(helper);
        }

        public override void FromXmlString(System.Xml.Linq.XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        private void RemoveSecondaryBitwordTags()
        {
            // Each secondary is first removed from the tag manager, and then the local list is
            // emptied.
            foreach (var tag in SecondaryBitWordTags)
            {
                _tagManager.Remove((tag));
            }
            SecondaryBitWordTags.Clear();
        }

        public void CreateAndAddSecondaryBitwordTags()
        {
            // On a primary this assignment stores UInt16 whatever value is given, matching what
            // secondaries expect to split.
            DataType = TagDataType.UInt16;
            List<ITag> tagsForSave = new List<ITag>();
            for (int i = 0; i < 16; i++)
            {
                Tag tag = new Tag(BaseProject, _tagManager);
                // The primary reference is set before the id, so the secondary never needs to look
                // its primary up through the tag manager.
                tag._primaryBitWordTag = this;
                tag.PrimaryBitWordTagId = Id;
                tag.SecondaryTagOrder = i;
                if (Sym3Project.IsIntegratorProject)
                {
                    // This relies on the new tag having received an equipment property from its
                    // constructor in an integrator project.
                    tag.EquipmentProperty.EquipmentIOType = EquipmentIOType;
                }
               
                tagsForSave.Add(tag);
            }

            (_tagManager as TagManager).AddSecondaryBitwords(this, tagsForSave);

        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // Older element names are read before the newer ones, so Address and UpdateRate win
            // when both forms are present. Fields are written directly to avoid setter side
            // effects such as notifications, secondary creation and OPC writes.
            base.FromXmlString(helper);
            if (helper.Exists("DataSourceAddress"))
            {
                _Address = helper.GetString("DataSourceAddress");
            }
            if (helper.Exists("DefaultUpdateRate"))
            {
                _UpdateRate = helper.GetInteger("DefaultUpdateRate");
            }
            if (helper.Exists("DataSourceName"))
            {
                _DataSourceName_Compatibilty = helper.GetString("DataSourceName");
            }
            if (helper.Exists("DataSourceId"))
            {
                DataSourceId = helper.GetGuid("DataSourceId");
            }
            if (helper.Exists("Address"))
            {
                _Address = helper.GetString("Address");
            }
            if (helper.Exists("DataType"))
            {
                _DataType = (TagDataType)helper.GetInteger("DataType");
            }
            if (helper.Exists("UpdateRate"))
            {
                _UpdateRate = helper.GetInteger("UpdateRate");
            }
            if (helper.Exists("SimulateTag"))
            {
                _SimulateTag = helper.GetBoolean("SimulateTag");
            }
            if (helper.Exists("IsEnabled"))
            {
                _IsEnabled = helper.GetBoolean("IsEnabled");
            }
            if (helper.Exists("PrimaryBitWordTagId"))
            {
                _primaryBitWordTagId = helper.GetGuid("PrimaryBitWordTagId");
            }
            // The IO type is read only when a bit-word id was loaded, so plain tags keep their
            // default.
            if (helper.Exists("OperatorBitwordIOType") && _primaryBitWordTagId != null)
            {
                _operatorBitwordIOType =(OperatorTagIOType) helper.GetInteger("OperatorBitwordIOType");
            }

            var tagEquipmentPropertyElement = helper.GetElement("TagEquipmentProperty");


            // A loaded primary builds its sixteen secondaries in its local collection only. Unlike
            // CreateAndAddSecondaryBitwordTags, nothing is passed to the tag manager.
            if (IsPrimaryBitWordTag)
            {
                DataType = TagDataType.UInt16;

                for (int i = 0; i < 16; i++)
                {
                    Tag tag = new Tag(baseProject, _tagManager);
                    tag._primaryBitWordTag = this;
                    tag.PrimaryBitWordTagId = Id;
                    tag.SecondaryTagOrder = i;
                    if (Sym3Project.IsIntegratorProject)
                    {
                        tag.EquipmentProperty.EquipmentIOType = EquipmentIOType;
                    }
                    else
                    {
                        // The OperatorBitwordIOType setter ignores this value on a secondary,
                        // which reads its primary's value anyway.
                        tag.OperatorBitwordIOType = OperatorBitwordIOType;
                    }
                    SecondaryBitWordTags.Add(tag);
                }
            }
            else if (IsSecondaryBitWordTag)
            {
                // The bit order comes from the stored name. For example, "Motor.3" gives 3.
                SecondaryTagOrder = GetSecondaryTagOrder(helper.GetString("Name"));
            }

            if (tagEquipmentPropertyElement != null)
            {
                // A loaded equipment element creates the property if it is missing, so the tag
                // gains equipment data even outside an integrator project.
                if (_EquipmentProperty == null)
                {
                    _EquipmentProperty = new TagEquipmentProperty(Sym3Project);
                }
                _EquipmentProperty.FromXmlString(tagEquipmentPropertyElement);
            }
        }

        private int GetSecondaryTagOrder(string v)
        {
            // With no dot, LastIndexOf returns -1 and the start becomes 0, so the whole string is
            // parsed. For example, "Motor.3" gives 3, "12" gives 12 and "Motor.x" gives 0.
            var indexOfDot = v.LastIndexOf(".")+1;
            if (int.TryParse(v.Substring(indexOfDot, v.Length - indexOfDot), out int rv))
            {
                return rv;
            }

            return 0;
        }

        public override string ToCSVString(char splitter = ',')
        {
            string dataSource = "";
            if (DataSource != null)
            {
                dataSource = DataSource.Name;
            }
            StringBuilder sb = new StringBuilder();
            if (Sym3Project.Product == Sym3SuiteProduct.Sym3Conversion)
            {

                // Sym3Conversion rows have eight fields: name, source name, address, type, rate,
                // and simulate as 0 or 1. Then come the primary's name (a primary's own name, or a
                // secondary's primary name) and the IO type, which is filled only for a primary.
                sb.Append(string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6}{0}{7}{0}{8}", splitter, Name, dataSource, Address, DataType.ToString(),
                UpdateRate, Convert.ToInt32(SimulateTag), 
                IsPrimaryBitWordTag?Name: IsSecondaryBitWordTag?PrimaryBitWordTag.Name:string.Empty, 
                  IsPrimaryBitWordTag? OperatorBitwordIOType.ToString() :"" ));
            }
            else if(EquipmentProperty!=null)
            {
                // Equipment rows have fourteen fields. Indices 6 to 12 hold equipment data and
                // index 13 holds the primary's name, which matches the layout FromCSVString_V1
                // reads. A tag with neither layout produces an empty string.
                sb.Append(string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6}{0}{7}{0}{8}{0}{9}{0}{10}{0}{11}{0}{12}{0}{13}{0}{14}", splitter, Name, dataSource, Address, DataType.ToString(),
                            UpdateRate, Convert.ToInt32(SimulateTag), EquipmentProperty.EquipmentName, EquipmentProperty.EquipmentType,
                            EquipmentProperty.EquipmentPropertyName, EquipmentProperty.ScriptHandler,
                            IsSecondaryBitWordTag?PrimaryBitWordTag.EquipmentIOType.ToString(): EquipmentProperty.EquipmentIOType.ToString(), Convert.ToInt32(EquipmentProperty.InvertedLogic),
                            EquipmentProperty.Comment,IsPrimaryBitWordTag? Name: IsSecondaryBitWordTag? PrimaryBitWordTag.Name : string.Empty));
            }

            return sb.ToString()??string.Empty;
        }


        public override bool FromCSVString(string[] values, int lineIndex, ref List<string> errorList)
        {
            return FromCSVString_V1(values, lineIndex, ref errorList);
        }

        protected bool FromCSVString_V1(string[] values, int lineIndex, ref List<string> errorList)
        {
            // Returns false without recording an error when there is no project. An empty row and
            // a short Sym3Conversion row are recorded as errors.
            if (Sym3Project == null)
                return false;

            if (values.Length == 0)
            {
                errorList.Add("Error: empty line");
                return false;
            }

            if (Sym3Project.Product == Sym3SuiteProduct.Sym3Conversion && values.Length < 7)
            {
                errorList.Add("Error: line doesn't contain 7 values");
                return false;
            }


            try
            {
                // The base field is set directly, so the Name setter and its notifications are
                // bypassed.
                m_name = values[0];


                string dsName = values[1];
                var ds = Sym3Project.DataSources.Get(dsName) as IDataSource;

                // A missing data source is only recorded as an error. Import continues with a null
                // source and can still return true.
                if (ds == null)
                {
                    errorList.Add(string.Format("Line {0}: Data source with name '{1}' not found for object '{2}'",
                        lineIndex, dsName, Name));
                }
                DataSource = ds;

                _Address = values[2];
                // The type name must match an enum member name, as written by ToCSVString.
                // Simulate is stored as 0 or 1 and converted through int, and any parse failure is
                // caught below.
                _DataType = (TagDataType)Enum.Parse(typeof(TagDataType), values[3]);
                _UpdateRate = Convert.ToInt32(values[4]);
                _SimulateTag = Convert.ToBoolean(Convert.ToInt32(values[5]));
                // primaryBitwordTag 
                if ((values.Length < 13 || Sym3Project.Product == Sym3SuiteProduct.Sym3OperatorEditor) && values.Length > 6 && values[6] == m_name)
                {
                    _primaryBitWordTagId = Id;
                    _operatorBitwordIOType = (OperatorTagIOType)Enum.Parse(typeof(OperatorTagIOType), values[7]);
                    CreateSecondaryTagsViaCSVImport();

                }

                // Long rows carry equipment data, which is applied only when this tag has an
                // equipment property.
                if (values.Length >= 13)
                {
                    if (EquipmentProperty != null)
                    {
                        EquipmentProperty.EquipmentName = values[6];
                        EquipmentProperty.EquipmentType = values[7];
                        EquipmentProperty.EquipmentPropertyName = values[8];
                        EquipmentProperty.ScriptHandler = values[9];
                        EquipmentProperty.EquipmentIOType = (TagEquipmentIOType)Enum.Parse(typeof(TagEquipmentIOType), values[10]);
                        EquipmentProperty.InvertedLogic = Convert.ToBoolean(Convert.ToInt32(values[11]));
                        EquipmentProperty.Comment = values[12];
                    }
                    // primaryBitwordTag 
                    if (values.Length > 13 && values[13] == m_name)
                    {
                        _primaryBitWordTagId = Id;
                        CreateSecondaryTagsViaCSVImport();

                    }


                }
            }
            catch (Exception ex)
            {
                // Fields assigned before the failing column keep their new values, and the row is
                // reported with the exception message.
                errorList.Add(string.Format("Line {0}: Parsing error: {1}", lineIndex, ex.Message));
                return false;
            }
            return true;
        }

        private void CreateSecondaryTagsViaCSVImport()
        {
            // Builds the sixteen secondaries in the local collection, as the XML loader does,
            // without registering them through the tag manager.
            DataType = TagDataType.UInt16;
            for (int i = 0; i < 16; i++)
            {
                Tag tag = new Tag(baseProject, _tagManager);
                tag._primaryBitWordTag = this;
                tag.PrimaryBitWordTagId = Id;
                tag.SecondaryTagOrder = i;
                if (Sym3Project.IsIntegratorProject)
                {
                    tag.EquipmentProperty.EquipmentIOType = EquipmentIOType;
                }
                else
                {
                    // The IO type copy is ignored by the secondary's setter. The secondary reads
                    // its primary's value instead.
                    tag.OperatorBitwordIOType = OperatorBitwordIOType;
                }
                SecondaryBitWordTags.Add(tag);
            }
        }
        #endregion

    }

}
