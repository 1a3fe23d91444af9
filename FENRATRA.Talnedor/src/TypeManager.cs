/*
 * Finds equipment and control types by reflecting over every assembly loaded in the current
 * AppDomain, sorts them into standard, physics and control collections, and answers lookups by
 * type name, display name or id. Init must come first: it stores the project and builds the lists,
 * and it creates MyEquipmentTypes and ControlTypes, which the lookups read.
 * InitComponentCategories then keeps MyEquipmentTypes in step with the project's user equipment
 * through add and remove events. Watchable fields combine properties found by reflection with the
 * project's user properties. Save and Load write and read standard types' metadata as XML entries
 * in a compound file.
 */
using Jint.Native;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.Interop;
using Jint;
using Jint.Runtime.Interop;

namespace FENRATRA.Talnedor
{
    #region Type Manager
    // this is the object that deals with the initialization and maintainance of all the type information in the system.

    public class TypeManager : 
        ITypeManager, IDisposable
    {
        /// <summary>
        /// Only the standard and physics collections exist after construction; MyEquipmentTypes and
        /// ControlTypes stay null until InitTypes runs, so the name, display name and id lookups
        /// that reach them throw a NullReferenceException before Init.
        /// </summary>
        public TypeManager()
        {
            StandardEquipmentTypes = new ObservableCollection<IEquipmentTypeStandard>();
            PhysicsEquipmentTypes = new ObservableCollection<IEquipmentTypePhysics>();
        }

        // Init the types available to the given project
        public void Init(ISym3Project project)
        {
            // Project is set before InitTypes because the factory calls and TypeControl
            // constructors inside it receive the project.
            Project = project;
            InitTypes();
        }

        #region Standard Equipment

        public ISym3Project Project { get; private set; }

        public ObservableCollection<IEquipmentTypeStandard> StandardEquipmentTypes { get; private set; }
        public ObservableCollection<IEquipmentTypePhysics> PhysicsEquipmentTypes { get; private set; }

        public ObservableCollection<ITypeMyEquipment> MyEquipmentTypes { get; private set; }

        // this function will simply iterate up over the equipment types identified above and try to find 
        // a type with the given (and matching) type name.
        public ITypeBase GetEquipmentTypeByTypeName(string equipmentTypeName)
        {
            // The search runs standard, then physics, then user types, and the first match wins.
            // Only the first two groups compare against the alias from MapTypeName, so "Barcode
            // Scanner" finds a standard type named "ATR". User types compare their raw Name with
            // no alias mapping.
            foreach (var type in StandardEquipmentTypes)
                if (type.ComponentTypeName == MapTypeName(equipmentTypeName))
                    return type;

            foreach (var type in PhysicsEquipmentTypes)
                if (type.ComponentTypeName == MapTypeName(equipmentTypeName))
                    return type;

            foreach (var type in MyEquipmentTypes)
                if (type.Name == equipmentTypeName)
                    return type;

            return null;
        }

        // Does the same as above, but with DisplayName instead of Name

        public ITypeBase GetEquipmentTypeByDisplayName(string equipmentDisplayName)
        {
            // Display names match exactly and case-sensitively, with no alias mapping, in the same
            // standard, physics, user order.
            foreach (var type in StandardEquipmentTypes)
                if (type.ComponentDisplayName == equipmentDisplayName)
                    return type;

            foreach (var type in PhysicsEquipmentTypes)
                if (type.ComponentDisplayName == equipmentDisplayName)
                    return type;
            foreach (var type in MyEquipmentTypes)
                if (type.ComponentDisplayName == equipmentDisplayName)
                    return type;
            return null;
        }
        #endregion

        #region Controls
        public ObservableCollection<ITypeBase> ControlTypes { get; private set; }

        // this function will simply iterate up over the control types identified in the step above and try to find 
        // a type with the given (and matching) control name.
        public ITypeBase GetControlTypeByTypeName(string controlTypeName)
        {
            // Returns the first control whose ComponentTypeName matches, or null when there is
            // none.
            foreach (var type in ControlTypes)
                if (type.ComponentTypeName == controlTypeName)
                    return type;
            return null;
        }

        // this function will simply iterate up over the control types identified in the step above and try to find 
        // a type with the given (and matching) control display name.
        public ITypeBase GetControlTypeByDisplayName(string controlDisplayName)
        {
            foreach (var type in ControlTypes)
                if (type.ComponentDisplayName == controlDisplayName)
                    return type;
            return null;
        }
        #endregion

        #region Watchable Fields
        /// <summary>
        /// Collects the fields of every standard type into one list with no duplicate names. When
        /// two types share a field name, the entry from the type listed first is kept. Physics and
        /// user types add nothing here.
        /// </summary>
        public List<IWatchableProperty> GetWatchableFields()
        {
            var fields = new List<IWatchableProperty>();
            foreach (var type in StandardEquipmentTypes)
            {
                var typeFields = GetWatchableFields(((IEquipmentTypeStandard)type).FullClassType, type.ComponentDisplayName, ((IEquipmentTypeStandard)type).ComponentAssembly);
                if (typeFields != null)
                {
                    foreach (var prop in typeFields)
                    {
                        // Names are deduplicated with an ordinal, case-sensitive Equals, so
                        // "Speed" and "speed" both stay.
                        if (fields.Find(e => e.Name.Equals(prop.Name)) == null)
                            fields.Add(prop);
                    }
                }
            }

            return fields;
        }

        // return the watchable fields for the given component type
        public List<IWatchableProperty> GetWatchableFields(IBaseObject entity)
        {
            // A null entity gives null rather than an empty list.
            if (entity == null) return null;

            // Simple type
            var entityType = entity.TypeName;
            // Complex type
            if (entity is IBaseEquipment)
                entityType = ((IBaseEquipment)entity).InheritedTypeName;

            // For equipment the lookup uses InheritedTypeName instead of TypeName. A physics or
            // user type fails the cast and gives null, so only standard types yield fields here.
            var entityTypeStd = GetEquipmentTypeByTypeName(entityType) as IEquipmentTypeStandard;
            if (entityTypeStd == null) return null;

            return GetWatchableFields(((IEquipmentTypeStandard)entityTypeStd).FullClassType, ((ITypeBase)entityTypeStd).ComponentTypeName, ((IEquipmentTypeStandard)entityTypeStd).ComponentAssembly);
        }

        public List<IWatchableProperty> GetWatchableFields(ITypeEquipment equipmentType)
        {
            // Standard types get reflected properties plus user properties. Shape-based user types
            // get user properties only. Any other equipment type returns null.
            if (equipmentType is IEquipmentTypeStandard)
            {
                return GetWatchableFields(((IEquipmentTypeStandard)equipmentType).FullClassType, ((ITypeBase)equipmentType).ComponentTypeName, ((IEquipmentTypeStandard)equipmentType).ComponentAssembly);
            }
            else if (equipmentType is ITypeMyEquipmentFromShape)
            {
                return GetWatchableFieldsCustomTypes(equipmentType as ITypeMyEquipmentFromShape);
            }

            return null;
        }

        // return the watchable fields for the given full class type
        private List<IWatchableProperty> GetWatchableFields(string type, string componentTypeName, Assembly assembly)
        {
            // Project must be set because user properties are read from it. Without it the result
            // is null even when reflection could resolve the type.
            if (Project == null) return null;

            // Adding the assembly's display name gives an assembly-qualified name, so Type.GetType
            // can find classes outside the calling assembly and mscorlib. For example
            // "Ns.Conveyor" becomes "Ns.Conveyor, Asm, Version=..., Culture=...,
            // PublicKeyToken=...". An unresolved name gives null rather than an exception.
            var typeName = assembly == null ? type : type + ", " + assembly.GetName();

            var reflectionType = System.Type.GetType(typeName);
            if (reflectionType == null) return null;

            // Standard fields
            var returnList = new List<IWatchableProperty>();
            returnList.AddRange(ToolSym3ReflectionSupport.GetWatchableProperties(reflectionType));

            // Custom fields
            foreach (IUserProperty userProperty in Project.UserProperties.Objects)
            {
                // If it belongs to the type add it
                if (userProperty.OwnerTypeName == componentTypeName && userProperty.PropertyType != UserPropertyType.Picture)
                {
                    // A user property is added only if its OwnerTypeName equals componentTypeName
                    // and it is not a Picture property. Each one becomes a watchable of kind
                    // UserProperty, placed after the reflected ones.
                    var watchableProperty = Factory.CreateWatchableProperty(userProperty, FENRATRA.Attributes.Sym3WatchableType.UserProperty);
                    returnList.Add(watchableProperty);
                }
            }

            return returnList;
        }

        // return the watchable fields for the given full class type
        private List<IWatchableProperty> GetWatchableFieldsCustomTypes(ITypeMyEquipmentFromShape type)
        {
            if (Project == null) return null;

            var returnList = new List<IWatchableProperty>();

            // Custom fields
            foreach (IUserProperty userProperty in Project.UserProperties.Objects)
            {
                // If it belongs to the type add it
                if (userProperty.OwnerTypeName == type.DisplayTypeName)
                {
                    // Shape-based types match user properties by DisplayTypeName, and Picture
                    // properties are not filtered out on this path.
                    var watchableProperty = Factory.CreateWatchableProperty(userProperty, FENRATRA.Attributes.Sym3WatchableType.UserProperty);
                    returnList.Add(watchableProperty);
                }
            }

            return returnList;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The string goes straight to Type.GetType, so a bare class name resolves only within the
        /// calling assembly or mscorlib. Other callers append the assembly name first, as at the
        /// lookup in GetComponentTypesThatHoldProperty. An unresolved type gives null, which
        /// differs from an empty list.
        /// </summary>
        public List<ISym3Property> GetPublicProperties(string type)
        {
            var reflectionType = System.Type.GetType(type);
            if (reflectionType == null) return null;

            return ReflectionSupport.GetPublicProperties(reflectionType);
        }

        public List<string> GetPublicPropertiesCSV(string type)
        {
            var reflectionType = System.Type.GetType(type);
            if (reflectionType == null) return null;

            return ReflectionSupport.GetPublicPropertiesCSV(reflectionType);
        }

        /// <summary>
        /// Keeps only the public properties flagged IsScriptable. The result is an empty list when
        /// none qualify and null when the type cannot be resolved.
        /// </summary>
        public List<ISym3Property> GetScriptableProperties(string type)
        {
            var reflectionType = System.Type.GetType(type);
            if (reflectionType == null) return null;

            var returnList = new List<ISym3Property>();
            foreach (var prop in ReflectionSupport.GetPublicProperties(reflectionType))
            {
                if (prop.IsScriptable)
                    returnList.Add(prop);
            }

            return returnList;
        }

        public bool ComponentTypeContainsProperty(string componentTypeName, string propertyName)
        {
            var equipmentType = GetEquipmentTypeByTypeName(componentTypeName) as IEquipmentTypeStandard;
            if (equipmentType == null) return false;

            // FullClassType is qualified with its assembly here, as in GetWatchableFields, so
            // types living in other assemblies resolve as well.
            var assembly = equipmentType.ComponentAssembly;
            var reflectionType = System.Type.GetType(assembly == null ? equipmentType.FullClassType : equipmentType.FullClassType + ", " + assembly.GetName());
            if (reflectionType == null) return false;

            // The match is case-insensitive because both names are lowercased. Only public
            // instance properties are checked, inherited ones included, so "speed" matches a Speed
            // property declared on a base class.
            foreach (var field in reflectionType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.Name.ToLower() == propertyName.ToLower())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike ComponentTypeContainsProperty, the name match here is case-sensitive and only
        /// standard types are checked. Types whose class cannot be resolved are silently skipped.
        /// </summary>
        public List<ITypeEquipment> GetComponentTypesThatHoldProperty(string propertyName)
        {
            var returnList = new List<ITypeEquipment>();
            foreach (var type in StandardEquipmentTypes)
            {
                var assembly = ((IEquipmentTypeStandard)type).ComponentAssembly;
                var fullClassType = ((IEquipmentTypeStandard)type).FullClassType;
                var properties = GetPublicProperties(assembly == null ? fullClassType : fullClassType + ", " + assembly.GetName());
                if (properties != null)
                {
                    if (properties.Find(e => e.Name.Equals(propertyName)) != null)
                        returnList.Add(type);
                }
            }

            return returnList;
        }
        #endregion

        // Load and save methods
        public virtual void Save(ref ICompoundFile compoundFile)
        {
            // A null compound file writes nothing. Only non-null types with HasMetadata are
            // stored, each as "EquipmentTypes/<Name>.xml". An exception from AddFile is swallowed,
            // so one failing type does not stop the rest from being saved.
            if (compoundFile == null) return;
            foreach (var type in StandardEquipmentTypes)
            {
                if (type == null) continue;
                if (!type.HasMetadata) continue;

                // Get full path
                var internalFilePath = "EquipmentTypes/" + type.Name + ".xml";

                try
                {
                    // Add item as a file to compound file
                    compoundFile.AddFile(internalFilePath, type.ToXmlString());
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// The return value counts items processed, not items loaded. A parse or apply failure
        /// still runs the callback and raises the count after its message goes to errorList. An
        /// item with null content skips to the next item before either happens, so it is neither
        /// counted nor reported to the callback.
        /// </summary>
        public virtual int Load(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            var loadedCount = 0;

            var items = compoundFile.GetItemsInPath("\\EquipmentTypes");
            foreach (var item in items)
            {
                // Get the item name without extensions
                var name = Path.GetFileNameWithoutExtension(item);

                try
                {
                    // Load the item content as string
                    var itemContent = compoundFile.GetFileContent(item);
                    if (itemContent == null) continue;

                    // Parse it as XML
                    var xElement = XElement.Parse(itemContent);

                    // The root element name picks which existing type to update:
                    // EquipmentTypeConveyor updates the type found as "Conveyor" and
                    // EquipmentTypeProduct updates "Product". XML with any other root is parsed
                    // and then ignored. If the lookup finds nothing or the cast fails, the
                    // null-conditional call skips the item without an error.
                    if (xElement.Name == "EquipmentTypeConveyor")
                    {
                        var standardType = GetEquipmentTypeByTypeName("Conveyor") as IEquipmentTypeConveyor;
                        standardType?.FromXmlString(xElement.ToString());
                    }
                    else if (xElement.Name == "EquipmentTypeProduct")
                    {
                        var standardType = GetEquipmentTypeByTypeName("Product") as IEquipmentTypeProduct;
                        standardType?.FromXmlString(xElement.ToString());
                    }
                }
                catch (Exception ex)
                {
                    var error = string.Format("Failed to load object '{0}'. Error: {1}", name, ex.Message);
                    errorList.Add(error);
                }

                callBack?.Invoke();

                // Increase loaded count
                loadedCount++;
            }

            return loadedCount;
        }

        // Private methods
        // this function takes a type as argument, determines if the type is a physics or a standard
        // equipment type and then adds it to the respective list.

        void AddEquipmentType(Type type, Assembly assembly)
        {
            // Classes marked with Sym3PhysicsEquipmentAttribute go to the physics list and all
            // others to the standard list.
            if (Attribute.GetCustomAttribute(type, typeof(Sym3PhysicsEquipmentAttribute)) == null) AddEquipmentTypeStandard(type, assembly);
            else AddEquipmentTypePhysics(type, assembly);
        }

        void AddEquipmentTypeStandard(Type type, Assembly assembly)
        {
            // Abstract classes and classes for which the factory returns null are left out of the
            // standard list.
            if (type.IsAbstract) return;

            var equipmentType = Factory.CreateEquipmentType(Project, type, assembly);
            if (equipmentType == null) return;

            StandardEquipmentTypes.Add(equipmentType);
        }

        void AddEquipmentTypePhysics(Type type, Assembly assembly)
        {
            // Unlike the standard path, there is no abstract check and no null check, so whatever
            // the factory returns is added.
            var equipmentType = Factory.CreatePhysicsEquipmentType(Project, type, assembly);

            PhysicsEquipmentTypes.Add(equipmentType);
        }

        int CompareType(ITypeBase l1, ITypeBase l2)
        {
            // The comparison is culture-sensitive on display names. It is negative when l1 sorts
            // before l2, zero when equal and positive otherwise.
            return string.Compare(l1.ComponentDisplayName, l2.ComponentDisplayName);
        }

        // this function takes a type as argument, determines if the type is a user control type
        // and then adds it to the respective list.
        void AddControlType(Type type)
        {
            // A control type is registered only when it is concrete and IsSym3ControlAvailable
            // accepts it.
            if (type.IsAbstract) return;

            if (!ToolSym3ReflectionSupport.IsSym3ControlAvailable(type)) return;

            var controlType = new TypeControl(Project, type);

            ControlTypes.Add(controlType);
        }

        // generate the object types reflect (from the existing assemblies).
        void InitTypes()
        {
            // standard types
            StandardEquipmentTypes.Clear();

            // control types
            MyEquipmentTypes = new ObservableCollection<ITypeMyEquipment>();
            // MyEquipmentTypes and ControlTypes are replaced with new instances rather than
            // cleared. Anyone still holding the earlier collections stops seeing changes, and
            // anything already mirrored into MyEquipmentTypes is dropped until new add events
            // arrive.
            ControlTypes = new ObservableCollection<ITypeBase>();

            // Any exception escaping discovery is swallowed, so Init returns with whatever types
            // were registered up to that point.
            try
            {
                var equipmentBase = typeof(IBaseEquipment);
                var control = typeof(IControlLogic);

                // discover the new types - load current assemblies and iterate over them to discover potential assemblies
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    // Under Mono the types that name WPF (not there) fail to load: the rest of the
                    // assembly's types are still registered.
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException ex)
                    {
                        // ReflectionTypeLoadException.Types holds null for each type that failed
                        // to load. Dropping the nulls keeps the loaded ones usable.
                        types = ex.Types.Where(t => t != null).ToArray();
                    }
                    try
                    {
                        foreach (var type in types)
                        {
                            try
                            {
                            // Equipment is checked first, so a class implementing both
                            // IBaseEquipment and IControlLogic is registered only as equipment.
                            if (equipmentBase.IsAssignableFrom(type))
                            {
                                AddEquipmentType(type, assembly);
                            }
                            else
                            {
                                if (control.IsAssignableFrom(type))
                                    AddControlType(type);
                            }
                            }
                            catch (TypeLoadException)
                            {
                            }
                        }
                    }
                    catch (ReflectionTypeLoadException ex)
                    {
                        var sb = new StringBuilder(ex.Message);
                        foreach (var exSub in ex.LoaderExceptions)
                        {
                            sb.Append("\n[" + exSub.Message + "]");
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Maps known spellings to one internal type name, for example "X-Ray Machine", "XRay
        /// Machine" and "X-RayMachine" all become "XRayMachine", and "Screening Operator Group"
        /// becomes "OperatorGroup". Any other string, including null, comes back unchanged.
        /// </summary>
        private string MapTypeName(string typename)
        {
            switch (typename)
            {
                case "BarcodeScanner":
                case "Barcode Scanner":
                    return "ATR";
                case "ScreeningOperatorGroup":
                case "Screening Operator Group":
                case "Operator Group":
                    return "OperatorGroup";
                case "X-RayMachine":
                case "X-Ray Machine":
                case "XRayMachine":
                case "XRay Machine":
                    return "XRayMachine";
                default:
                    return typename;
            }
        }

        #region Component Category Registration
        /// <summary>
        /// This must run after Init, because without a project the subscription returns silently.
        /// Each call adds another pair of handlers, so calling it twice adds every user type to
        /// MyEquipmentTypes twice.
        /// </summary>
        public void InitComponentCategories()
        {
            SubscribeUserEquipment();
        }

        private void SubscribeUserEquipment()
        {
            if (Project == null) return;
            if (Project.MyEquipmentTypes == null) return;

            Project.MyEquipmentTypes.OnObjectsAdded += UserEquipment_OnObjectsAdded;
            Project.MyEquipmentTypes.OnObjectsRemoved += UserEquipment_OnObjectsRemoved;
        }

        /// <summary>
        /// This removes the handlers attached by SubscribeUserEquipment. It only works while
        /// Project and its MyEquipmentTypes are the same objects that were subscribed to.
        /// </summary>
        private void UnSubscribeUserEquipment()
        {
            if (Project == null) return;
            if (Project.MyEquipmentTypes == null) return;

            Project.MyEquipmentTypes.OnObjectsAdded -= UserEquipment_OnObjectsAdded;
            Project.MyEquipmentTypes.OnObjectsRemoved -= UserEquipment_OnObjectsRemoved;
        }

        /// <summary>
        /// Each item is cast to ITypeMyEquipment, so an item of another type throws. Remove drops
        /// the first equal entry and does nothing when the type is absent.
        /// </summary>
        private void UserEquipment_OnObjectsRemoved(System.Collections.ICollection value)
        {
            foreach (ITypeMyEquipment type in value)
            {
                MyEquipmentTypes.Remove(type);
            }
        }

        /// <summary>
        /// Items are appended in the order the event supplies them, with no duplicate check.
        /// </summary>
        private void UserEquipment_OnObjectsAdded(System.Collections.ICollection value)
        {
            foreach (ITypeMyEquipment type in value)
            {
                MyEquipmentTypes.Add(type);
            }
        }
        #endregion

        #region Interface

        /// <summary>
        /// Ids are searched in the order standard, physics, user, and the first match is returned.
        /// Unlike the name lookups, no alias mapping applies.
        /// </summary>
        public ITypeBase GetEquipmentType(Guid id)
        {
            foreach (var type in StandardEquipmentTypes)
            {
                if (type.Id == id) return type;
            }

            foreach (var type in PhysicsEquipmentTypes)
            {
                if (type.Id == id) return type;
            }

            foreach (var type in MyEquipmentTypes)
            {
                if (type.Id == id) return type;
            }

            return null;
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
        }
        #endregion
    }

    #endregion
}
