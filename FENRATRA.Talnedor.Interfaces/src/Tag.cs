using FENRATRA.Talnedor.Equipment;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace FENRATRA.Talnedor
{
    public interface ITagValueUpdateCallback
    {
        /// <summary>
        /// quality is a raw ushort code. time is a long timestamp.
        /// </summary>
        void UpdateTagValue(int clientHandle, int subscribtionHandle, object value, ushort quality, long time);
    }

    public interface ITag : IBaseObject
    {
        IDataSource DataSource { get; set; }
        string Address { get; set; }
        TagDataType DataType { get; set; }
        int UpdateRate { get; set; }
        bool SimulateTag { get; set; }
        /// <summary>
        /// Primary and secondary bitword tags link one word tag to its bit tags.
        /// </summary>
        bool IsPrimaryBitWordTag { get; set; }          // set by  IT,  in Ops dist is calculated from V63 primary tags 
        bool IsSecondaryBitWordTag { get; }             // related to IsPrimaryBitWordTag  used in Operator: set, unset in Designer: get only
        int SecondaryTagOrder { get; }                  // # of this secondary in the order of it's primary
        ITag PrimaryBitWordTag { get; }                 // use in Operator,    return null if not set
        /// <summary>
        /// For a primary tag this returns null or a 3-item list, so check for null before indexing.
        /// </summary>
        ObservableCollection<ITag> SecondaryBitWordTags { get; }    // use in Operator,  return null or 3-item list. for primary tag.
        bool SimulateTagReadOnly { get; }               // This is a hack. The tag can virtually never be simulated (e.g. holding a port register), but the rt derived CS might be checking simulateTag == 1 or not to set up a timed simulation
        bool ShowTagInGrid { get; set; }                // a secondary bit-word tag is listed only while its primary shows it

        string CurrentValue { get; set; }
        string CurrentQuality { get; set; }
        void TestConnectivity();

        // Adding to prepare for building a tag
        IOPCTag OpcTag { get; set; }
        /// <summary>
        /// Index of this tag in the live value service.
        /// </summary>
        int LiveValueServiceTagIndex { get; set; }

        ITagEquipmentProperty EquipmentProperty { get; set; }

        /// <summary>
        /// Converts a raw value to its text form using this tag's DataType.
        /// </summary>
        string DataConversion(object value);

        bool IsEnabled { get; set; }
        string EquipmentName { get; set; }
        string EquipmentType { get; set; }
        string EquipmentPropertyName { get; set; }
        string ScriptHandler { get; set; }
        TagEquipmentIOType EquipmentIOType { get; set; }
        bool InvertedLogic { get; set; }
        string Comment { get; set; }
        bool SupportsSimulateTag { get; }
        bool SupportsUpdateRate { get; }
        bool OverrideTag { get; }
        string OverrideValue { get; }
        OperatorTagIOType OperatorBitwordIOType { get; set; }
        /// <summary>
        /// OverrideValue only applies while OverrideValueEnabled is true.
        /// </summary>
        bool OverrideValueEnabled { get; }
    }

    public interface ITagEquipmentProperty : IBaseObject
    {
        IBaseEquipment Equipment { get; set; }
        string EquipmentName { get; set; }
        string EquipmentType { get; set; }
        string EquipmentPropertyName { get; set; }
        string InternalName { get; }
        string ScriptHandler { get; set; }
        TagEquipmentIOType EquipmentIOType { get; set; }
        bool InvertedLogic { get; set; }
        string Comment { get; set; }
        /// <summary>
        /// Signed 64-bit id, so it can hold a signed time_t value sent by the server.
        /// </summary>
        long EquipmentID { get; } // use signed time_t from server

        /// <summary>
        /// LowBits and HighBits pick which half of a bitword the property maps to in Operator.
        /// </summary>
        bool LowBits { get; set; } //for bitword in operator
        bool HighBits { get; set; } //for bitword in operator
    }

    public interface ITagManager : IBaseManagerCollection
    {
        /// <summary>
        /// Returns false when the tag configuration is invalid. The out list holds the error
        /// messages.
        /// </summary>
        bool ValidateConfig(out List<string> error);
    }
}
