using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Types manager exposing ptagate type stuff.
    /// </summary>
    public interface ITypeManager : IDisposable
    {
        /// <summary>Builds the categories the component types are listed under.</summary>
        void InitComponentCategories();
        /// <summary>
        /// Project whose types this manager exposes.
        /// </summary>
        ISym3Project Project { get; }
        /// <summary>
        /// Standard, physics and user-built equipment types are held in three separate observable
        /// collections.
        /// </summary>
        ObservableCollection<IEquipmentTypeStandard> StandardEquipmentTypes { get; }
        ObservableCollection<IEquipmentTypePhysics> PhysicsEquipmentTypes { get; }
        ObservableCollection<ITypeMyEquipment> MyEquipmentTypes { get; }
        /// <summary>
        /// Lookup by internal type name; the next method looks up by the name shown to users.
        /// </summary>
        ITypeBase GetEquipmentTypeByTypeName(string equipmentTypeName);
        ITypeBase GetEquipmentTypeByDisplayName(string equipmentDisplayName);

        /// <summary>
        /// Control types are kept apart from equipment types and have their own lookups.
        /// </summary>
        ObservableCollection<ITypeBase> ControlTypes { get; }
        ITypeBase GetControlTypeByTypeName(string controlTypeName);
        ITypeBase GetControlTypeByDisplayName(string controlDisplayName);

        /// <summary>
        /// Checks if the component type with the requested name is in the list. The typeName parameter must be
        /// new (IE: BasicConveyor-physics)
        /// </summary>
        /// <param name="componentTypeName">The name of the component type to confirm is in this manager</param>
        /// <param name="propertyName">The name of the property to scan for. Not considered if null or empty</param>
        /// <returns>true if the component type is in the list, false otherwise</returns>
        bool ComponentTypeContainsProperty(string componentTypeName, string propertyName);

        /// <summary>
        /// Get all the true of the equipment types thay have the specified property name. The property
        /// name ignored if empty
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        List<ITypeEquipment> GetComponentTypesThatHoldProperty(string propertyName);
        /// <summary>
        /// Three overloads gather watchable fields for one object, for one equipment type, or with
        /// no filter at all.
        /// </summary>
        List<IWatchableProperty> GetWatchableFields(IBaseObject entity);
        List<IWatchableProperty> GetWatchableFields(ITypeEquipment equipmentType);
        List<IWatchableProperty> GetWatchableFields();
        /// <summary>
        /// Property queries keyed by type name. The CSV variant returns property names as strings.
        /// </summary>
        List<ISym3Property> GetPublicProperties(string type);
        List<string> GetPublicPropertiesCSV(string type);
        List<ISym3Property> GetScriptableProperties(string type);

        /// <summary>
        /// Save and Load take the compound file by ref. Load reports progress through the callback
        /// and appends problems to errorList instead of throwing.
        /// </summary>
        void Save(ref ICompoundFile compoundFile);
        int Load(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList);
        /// <summary>
        /// Finds an equipment type by its id rather than by name.
        /// </summary>
        ITypeBase GetEquipmentType(Guid id);

    }
}
