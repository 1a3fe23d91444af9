using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// An alarm of the project: it is raised when its primary tag, compared through its operator
    /// with a threshold or with a secondary tag, meets the condition. It holds the values of the
    /// user properties defined for alarms.
    /// </summary>
    [Sym3Explorable(false)]
    public class AlarmDefinition : Sym3BaseObject, IAlarmDefinition
    {
        private string primaryTag = string.Empty;
        private AlarmCompareMode compareWith = AlarmCompareMode.Threshold;
        private AlarmOperator alarmOperator = AlarmOperator.Equal;
        private string threshold = string.Empty;
        private string secondaryTag = string.Empty;
        private Guid? priorityId;
        private Guid? audioId;
        private bool enabled = true;
        private bool displayed = true;
        private string message = string.Empty;
        private string equipmentName = string.Empty;
        private string equipmentType = string.Empty;
        private bool enableAlarmMessageMap;
        private readonly ObservableCollection<IUserPropertyInstance> userPropertyInstances = new ObservableCollection<IUserPropertyInstance>();

        public AlarmDefinition(IBaseProject project) : base(project)
        {
        }

        public override string TypeName => "Alarm";

        public override void Initialize()
        {
            base.Initialize();
            UpdateUserPropertyInstances();
        }

        #region IAlarmDefinition

        [Category("General"), DisplayName("Primary Tag")]
        public string PrimaryTag
        {
            get => primaryTag;
            set { primaryTag = value ?? string.Empty; NotifyPropertyChanged(nameof(PrimaryTag)); }
        }

        [Category("General"), DisplayName("Compare With")]
        public AlarmCompareMode CompareWith
        {
            get => compareWith;
            set
            {
                compareWith = value;
                NotifyPropertyChanged(nameof(CompareWith));
                NotifyPropertyChanged(nameof(IsCompareWithThreshold));
                NotifyPropertyChanged(nameof(IsCompareWithOtherTag));
            }
        }

        [Category("General"), DisplayName("Operator")]
        public AlarmOperator Operator
        {
            get => alarmOperator;
            set { alarmOperator = value; NotifyPropertyChanged(nameof(Operator)); }
        }

        [Category("General"), DisplayName("Threshold")]
        public string Threshold
        {
            get => threshold;
            set { threshold = value ?? string.Empty; NotifyPropertyChanged(nameof(Threshold)); }
        }

        [Category("General"), DisplayName("Secondary Tag")]
        public string SecondaryTag
        {
            get => secondaryTag;
            set { secondaryTag = value ?? string.Empty; NotifyPropertyChanged(nameof(SecondaryTag)); }
        }

        [Category("General"), DisplayName("Priority")]
        public IAlarmPriority Priority
        {
            get => priorityId.HasValue ? Sym3Project?.AlarmPriorities?.GetById(priorityId.Value) as IAlarmPriority : null;
            set { priorityId = value?.Id; NotifyPropertyChanged(nameof(Priority)); }
        }

        [Category("General"), DisplayName("Enabled")]
        public bool Enabled
        {
            get => enabled;
            set { enabled = value; NotifyPropertyChanged(nameof(Enabled)); }
        }

        [Category("General"), DisplayName("Displayed")]
        public bool Displayed
        {
            get => displayed;
            set { displayed = value; NotifyPropertyChanged(nameof(Displayed)); }
        }

        [Category("General"), DisplayName("Message")]
        public string Message
        {
            get => message;
            set { message = value ?? string.Empty; NotifyPropertyChanged(nameof(Message)); }
        }

        /// <summary>The equipment of that name (and type, when one is given), or null.</summary>
        [Browsable(false)]
        public IBaseEquipment Equipment
        {
            get
            {
                var manager = Sym3Project?.Equipment;
                if (manager == null || string.IsNullOrEmpty(equipmentName)) return null;
                return (string.IsNullOrEmpty(equipmentType) ? manager.Get(equipmentName) : manager.GetByType(equipmentType, equipmentName)) as IBaseEquipment;
            }
        }

        [Category("Equipment"), DisplayName("Equipment")]
        public string EquipmentName
        {
            get => equipmentName;
            set { equipmentName = value ?? string.Empty; NotifyPropertyChanged(nameof(EquipmentName)); }
        }

        [Category("Equipment"), DisplayName("Equipment Type")]
        public string EquipmentType
        {
            get => equipmentType;
            set { equipmentType = value ?? string.Empty; NotifyPropertyChanged(nameof(EquipmentType)); }
        }

        [Browsable(false)]
        public IAlarmMessageMap AlarmMessageMap { get; set; }

        [Category("General"), DisplayName("Message Map")]
        public bool EnableAlarmMessageMap
        {
            get => enableAlarmMessageMap;
            set { enableAlarmMessageMap = value; NotifyPropertyChanged(nameof(EnableAlarmMessageMap)); }
        }

        [Category("General"), DisplayName("Audio")]
        public IResourceAudio Audio
        {
            get => audioId.HasValue ? Sym3Project?.Audios?.GetById(audioId.Value) as IResourceAudio : null;
            set { audioId = value?.Id; NotifyPropertyChanged(nameof(Audio)); }
        }

        [Browsable(false)]
        public bool IsCompareWithOtherTag
        {
            get => compareWith == AlarmCompareMode.OtherTag;
            set => CompareWith = value ? AlarmCompareMode.OtherTag : AlarmCompareMode.Threshold;
        }

        [Browsable(false)]
        public bool IsCompareWithThreshold
        {
            get => compareWith == AlarmCompareMode.Threshold;
            set => CompareWith = value ? AlarmCompareMode.Threshold : AlarmCompareMode.OtherTag;
        }

        /// <summary>"Tag1 &gt; 10" or "Tag1 == Tag2".</summary>
        public string ConditionToString()
        {
            return string.Format("{0} {1} {2}", primaryTag, OperatorText(alarmOperator), IsCompareWithThreshold ? threshold : secondaryTag);
        }

        /// <summary>The message in every language of the text manager, with those of the message map when it is on.</summary>
        public IEnumerable<string> GetMessageTagValues(IResourceTextManager textManager)
        {
            var texts = new List<string>();
            if (textManager != null) texts.AddRange(textManager.ResolveAll(message));
            else texts.Add(message);
            if (enableAlarmMessageMap && AlarmMessageMap != null && AlarmMessageMap.Mapping != null)
            {
                foreach (IAlarmMessageMapItem item in AlarmMessageMap.Mapping)
                    texts.AddRange(textManager != null ? textManager.ResolveAll(item.Message) : new List<string> { item.Message });
            }
            return texts.Distinct().ToList();
        }

        #endregion

        #region User properties

        [Browsable(false)]
        public override ObservableCollection<IUserPropertyInstance> UserPropertyInstances => userPropertyInstances;

        /// <summary>Keeps one instance per user property defined for alarms, in their order.</summary>
        public void UpdateUserPropertyInstances()
        {
            var definitions = BaseProject?.UserProperties?.GetByOwnerTypeName(TypeName) ?? new List<IUserProperty>();
            foreach (var stale in userPropertyInstances.Where(i => !definitions.Contains(i.UserProperty)).ToList())
                userPropertyInstances.Remove(stale);
            foreach (var definition in definitions.Where(d => !userPropertyInstances.Any(i => i.UserProperty == d)))
                userPropertyInstances.Add(new UserPropertyInstance(definition, (definition as UserProperty)?.DefaultValue));
        }

        private static object ConvertUserPropertyValue(IUserPropertyInstance instance, string text)
        {
            var definition = instance.UserProperty as UserProperty;
            return definition != null ? definition.ConvertValue(text) : text;
        }

        private IUserPropertyInstance GetUserPropertyInstance(string name)
        {
            UpdateUserPropertyInstances();
            return userPropertyInstances.FirstOrDefault(i => i.Name == name);
        }

        #endregion

        #region XML

        public override string ToXmlString()
        {
            var helper = new ToolXmlFormatterHelper(TypeName);
            helper.AddString(base.ToXmlString());
            helper.AddElement("PrimaryTag", primaryTag);
            helper.AddElement("CompareWith", compareWith);
            helper.AddElement("Operator", alarmOperator);
            helper.AddElement("Threshold", threshold);
            helper.AddElement("SecondaryTag", secondaryTag);
            if (priorityId.HasValue) helper.AddElement("Priority", priorityId.Value);
            if (audioId.HasValue) helper.AddElement("Audio", audioId.Value);
            helper.AddElement("Enabled", enabled);
            helper.AddElement("Displayed", displayed);
            helper.AddElement("Message", message);
            helper.AddElement("EquipmentName", equipmentName);
            helper.AddElement("EquipmentType", equipmentType);
            helper.AddElement("EnableAlarmMessageMap", enableAlarmMessageMap);
            var values = new XElement("UserProperties", userPropertyInstances.Where(i => i.IsValid)
                .Select(i => new XElement("UserProperty", new XAttribute("Name", i.Name), Convert.ToString(i.Value, CultureInfo.InvariantCulture))));
            helper.AddString(values.ToString());
            return helper.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            FromXmlString(new ToolXmlToObjectHelper(xmlText));
        }

        public override void FromXmlString(XElement rootElement)
        {
            FromXmlString(new ToolXmlToObjectHelper(rootElement));
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);
            helper.GetString("PrimaryTag", ref primaryTag);
            helper.GetEnumeration("CompareWith", ref compareWith);
            helper.GetEnumeration("Operator", ref alarmOperator);
            helper.GetString("Threshold", ref threshold);
            helper.GetString("SecondaryTag", ref secondaryTag);
            if (helper.Exists("Priority")) priorityId = helper.GetGuid("Priority");
            if (helper.Exists("Audio")) audioId = helper.GetGuid("Audio");
            helper.GetBoolean("Enabled", ref enabled);
            helper.GetBoolean("Displayed", ref displayed);
            helper.GetString("Message", ref message);
            helper.GetString("EquipmentName", ref equipmentName);
            helper.GetString("EquipmentType", ref equipmentType);
            helper.GetBoolean("EnableAlarmMessageMap", ref enableAlarmMessageMap);
            XElement values = helper.RootElement.Element("UserProperties");
            if (values != null)
            {
                foreach (XElement value in values.Elements("UserProperty"))
                {
                    var instance = GetUserPropertyInstance((string)value.Attribute("Name"));
                    if (instance != null) instance.Value = ConvertUserPropertyValue(instance, value.Value);
                }
            }
        }

        #endregion

        #region CSV

        /// <summary>
        /// Reads the columns of the alarm CSV: Name, Primary Tag, Compare With, Operator, Threshold,
        /// Secondary Tag, Priority, Enabled, Displayed, Message, Equipment, Audio; then, as the
        /// project file writes them, Id and the user property values. A value that does not read
        /// is reported with its line, and the line gives no alarm.
        /// </summary>
        public override bool FromCSVString(string[] values, int lineIndex, ref List<string> errorList)
        {
            if (values == null || values.Length < 12)
            {
                errorList.Add(string.Format("Line {0}: an alarm needs 12 values, the line has {1}", lineIndex, values == null ? 0 : values.Length));
                return false;
            }
            if (string.IsNullOrWhiteSpace(values[0]))
            {
                errorList.Add(string.Format("Line {0}: the alarm has no name", lineIndex));
                return false;
            }
            AlarmCompareMode mode;
            AlarmOperator op;
            bool isEnabled, isDisplayed;
            if (!Enum.TryParse(values[2], true, out mode))
            {
                errorList.Add(string.Format("Line {0}: '{1}' is not a way to compare", lineIndex, values[2]));
                return false;
            }
            if (!Enum.TryParse(values[3], true, out op))
            {
                errorList.Add(string.Format("Line {0}: '{1}' is not an operator", lineIndex, values[3]));
                return false;
            }
            if (!bool.TryParse(values[7], out isEnabled) || !bool.TryParse(values[8], out isDisplayed))
            {
                errorList.Add(string.Format("Line {0}: Enabled and Displayed must be True or False", lineIndex));
                return false;
            }
            IAlarmPriority priority = null;
            if (!string.IsNullOrEmpty(values[6]))
            {
                priority = Sym3Project?.AlarmPriorities?.Get(values[6]) as IAlarmPriority;
                if (priority == null)
                {
                    errorList.Add(string.Format("Line {0}: there is no alarm priority '{1}'", lineIndex, values[6]));
                    return false;
                }
            }
            m_name = values[0];
            primaryTag = values[1];
            compareWith = mode;
            alarmOperator = op;
            threshold = values[4];
            secondaryTag = values[5];
            priorityId = priority?.Id;
            enabled = isEnabled;
            displayed = isDisplayed;
            message = values[9];
            equipmentName = values[10];
            audioId = string.IsNullOrEmpty(values[11]) ? null : (Sym3Project?.Audios?.Get(values[11]) as IBaseObject)?.Id;
            Guid id;
            if (values.Length > 12 && Guid.TryParse(values[12], out id)) m_id = id;
            UpdateUserPropertyInstances();
            for (int i = 13; i < values.Length && i - 13 < userPropertyInstances.Count; i++)
                userPropertyInstances[i - 13].Value = ConvertUserPropertyValue(userPropertyInstances[i - 13], values[i]);
            return true;
        }

        public override string ToCSVString(char splitter = ',')
        {
            return string.Join(splitter.ToString(), CsvValues().Take(12));
        }

        /// <summary>The line the project file keeps: the CSV columns, the Id and the user property values, commas escaped.</summary>
        public string exportAlarmInfoCSV()
        {
            UpdateUserPropertyInstances();
            var values = CsvValues().Concat(new[] { Id.ToString() })
                .Concat(userPropertyInstances.Select(i => Convert.ToString(i.Value, CultureInfo.InvariantCulture) ?? string.Empty));
            return string.Join(",", values.Select(v => (v ?? string.Empty).Replace(",", "&#44;")));
        }

        private IEnumerable<string> CsvValues()
        {
            return new[]
            {
                Name, primaryTag, compareWith.ToString(), alarmOperator.ToString(), threshold, secondaryTag,
                Priority?.Name ?? string.Empty, enabled.ToString(), displayed.ToString(), message, equipmentName,
                (Audio as IBaseObject)?.Name ?? string.Empty
            };
        }

        #endregion

        private static string OperatorText(AlarmOperator op)
        {
            switch (op)
            {
                case AlarmOperator.Equal: return "==";
                case AlarmOperator.NotEqual: return "!=";
                case AlarmOperator.Greater: return ">";
                case AlarmOperator.GreaterOrEqual: return ">=";
                case AlarmOperator.Less: return "<";
                case AlarmOperator.LessOrEqual: return "<=";
                default: return op.ToString();
            }
        }

        public override object Clone()
        {
            var copy = new AlarmDefinition(baseProject);
            copy.FromXmlString(ToXmlString());
            return copy;
        }
    }
}
