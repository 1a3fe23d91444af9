using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Class to get the attributes from a given object
    /// </summary>
    public class ToolSym3ReflectionSupport : FENRATRA.ReflectionSupport
    {
        #region Constructor
        public ToolSym3ReflectionSupport(object value)
            : base(value)
        {
        }
        #endregion


        /// <summary>
        /// Get the IsMethodComponentAction from the specific type
        /// </summary>
        /// <param name="type"></param>
        /// <param name="methodName"></param>
        /// <param name="operationMode"></param>
        /// <returns></returns>
        public static String IsMethodComponentAction(Type type, string methodName, UInt32 operationMode)
        {
            // Any exception ends in null, the same result as no matching attribute. Examples are a
            // null type, or GetMethod finding several overloads of the name.
            try
            {
                // Get the appropriate method info
                MethodInfo method = type.GetMethod(methodName);

                // If there is such a method defined and the method info for that
                if (method != null)
                {
                    // Get the given attributes and return immediately if there is an attribute
                    object[]
                    att = method.GetCustomAttributes(typeof(ComponentActionAttribute), false);

                    if (att != null)
                    {
                        for (int i = 0; i < att.Length; i++)
                        {
                            ComponentActionAttribute obj = att[i] as ComponentActionAttribute;
                            // The attribute applies when its DisplayMask shares at least one bit
                            // with operationMode. Mask 0x6 matches mode 0x2 but not mode 0x1, and
                            // mode 0 never matches. The first applying attribute wins.
                            if (obj != null && ((obj.DisplayMask & operationMode) != 0))
                            {
                                return obj.DisplayName;
                            }
                        }
                    }
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Get the GetComponentActionAttribute from the specific type
        /// </summary>
        /// <param name="type"></param>
        /// <param name="methodName"></param>
        /// <returns></returns>
        public static ComponentActionAttribute GetComponentActionAttribute(Type type, string methodName)
        {
            // Overloads do not throw here, unlike IsMethodComponentAction. The first public method
            // with the name is taken, static or instance, and only its own attributes are read.
            try
            {
                // Get the appropriate method info
                MethodInfo method = type.GetMethods().FirstOrDefault(mi => mi.Name == methodName);

                // If there is such a method defined and the method info for that
                if (method != null)
                {
                    // Get the given attributes and return immediately if there is an attribute
                    object[]
                    att = method.GetCustomAttributes(typeof(ComponentActionAttribute), false);

                    if (att != null)
                    {
                        for (int i = 0; i < att.Length; i++)
                        {
                            if (att[i] is ComponentActionAttribute)
                            {
                                return att[i] as ComponentActionAttribute;
                            }
                        }
                    }
                }
            }
            catch { }
            
            return null;
        }

        /// <summary>
        /// Get the Sym3ToolboxAttribute from the specific type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Sym3ToolboxAttribute GetSym3ToolboxAttribute(Type type)
        {
            // Returns the first Sym3ToolboxAttribute declared on the type itself, since inherited
            // ones are not read. A null type, a missing attribute or any reflection failure gives
            // null.
            try
            {
                // Get the given attributes and return if there is an attribute
                object[]
                att = type.GetCustomAttributes(typeof(Sym3ToolboxAttribute), false);

                if (att != null)
                {
                    for (int i = 0; i < att.Length; i++)
                    {
                        if (att[i] is Sym3ToolboxAttribute)
                        {
                            return att[i] as Sym3ToolboxAttribute;
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Find whether the given object type has the Sym3Toolbox attribute
        /// </summary>
        /// <param name="type">The type to check.</param>
        /// <returns>
        /// Returns a boolean value if the object type is Sym3Toolbox available.
        /// </returns>
        public static Boolean IsSym3ToolboxAvailable(Type type)
        {
            try
            {
                // True can come from an inherited attribute, so GetSym3ToolboxAttribute may still
                // return null for the same type.
                return HasAttribute(type, typeof(Sym3ToolboxAttribute));
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Get the Sym3Equipment Attribute from the specific type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Sym3EquipmentAttribute GetSym3EquipmentAttribute(Type type)
        {
            // Same rule as GetSym3ToolboxAttribute: only an attribute declared on the type itself
            // is returned, and absence or failure gives null.
            try
            {
                // Get the given attributes and return if there is an attribute
                object[]
                att = type.GetCustomAttributes(typeof(Sym3EquipmentAttribute), false);

                if (att != null)
                {
                    for (int i = 0; i < att.Length; i++)
                    {
                        if (att[i] is Sym3EquipmentAttribute)
                        {
                            return att[i] as Sym3EquipmentAttribute;
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Find whether the given object type has the Sym3Equipment attribute
        /// </summary>
        /// <param name="type">The type to check.</param>
        /// <returns>
        /// Returns a boolean value if the object type is Sym3Equipment available.
        /// </returns>
        public static Boolean IsSym3EquipmentAvailable(Type type)
        {
            try
            {
                return HasAttribute(type, typeof(Sym3EquipmentAttribute));
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Get the Sym3Control Attribute from the specific type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Sym3ControlAttribute GetSym3ControlAttribute(Type type)
        {
            // Same rule as GetSym3ToolboxAttribute: only an attribute declared on the type itself
            // is returned, and absence or failure gives null.
            try
            {
                // Get the given attributes and return if there is an attribute
                object[]
                att = type.GetCustomAttributes(typeof(Sym3ControlAttribute), false);

                if (att != null)
                {
                    for (int i = 0; i < att.Length; i++)
                    {
                        if (att[i] is Sym3ControlAttribute)
                        {
                            return att[i] as Sym3ControlAttribute;
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Find whether the given object type has the Sym3Control attribute
        /// </summary>
        /// <param name="type">The type to check.</param>
        /// <returns>
        /// Returns a boolean value if the object type is Sym3Control available.
        /// </returns>
        public static Boolean IsSym3ControlAvailable(Type type)
        {
            try
            {
                return HasAttribute(type, typeof(Sym3ControlAttribute));
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Get the Sym3EquipmentUI Attribute from the specific type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Sym3EquipmentUIAttribute GetSym3EquipmentUIAttribute(Type type)
        {
            // Same rule as GetSym3ToolboxAttribute: only an attribute declared on the type itself
            // is returned, and absence or failure gives null.
            try
            {
                // Get the given attributes and return if there is an attribute
                object[]
                att = type.GetCustomAttributes(typeof(Sym3EquipmentUIAttribute), false);

                if (att != null)
                {
                    for (int i = 0; i < att.Length; i++)
                    {
                        if (att[i] is Sym3EquipmentUIAttribute)
                        {
                            return att[i] as Sym3EquipmentUIAttribute;
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Find whether the given object type has the Sym3EquipmentUI attribute
        /// </summary>
        /// <param name="type">The type to check.</param>
        /// <returns>
        /// Returns a boolean value if the object type is Sym3EquipmentUI available.
        /// </returns>
        public static Boolean IsSymEquipmentUIAvailable(Type type)
        {
            try
            {
                return HasAttribute(type, typeof(Sym3EquipmentUIAttribute));
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Get the Component Actions associated with an Object type.
        /// </summary>
        /// <param name="type">The type to check.</param>
        public static List<IObjectAction> GetComponentActions(Type type)
        {
            // A null type gives null rather than an empty list, so callers must handle both.
            if (type == null)
                return null;

            List<IObjectAction> result = new List<IObjectAction>();
            // Only public instance methods are scanned, inherited ones included. Exceptions from
            // reflection or from the factory are not caught here.
            foreach (var m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                // Get the given attributes and return immediately if there is an attribute
                object[]
                att = m.GetCustomAttributes(typeof(ComponentActionAttribute), false);

                if (att != null)
                {
                    for (int i = 0; i < att.Length; i++)
                    {
                        ComponentActionAttribute obj = att[i] as ComponentActionAttribute;
                        if (obj != null)
                        {
                            // One action is created per attribute, so a method with several
                            // ComponentActionAttributes yields several entries. Only the type and
                            // the attribute's name and icons are passed on, not the method.
                            result.Add(Factory.CreateObjectAction(type, obj.DisplayName, obj.Icon16, obj.Icon32));
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Get the SupportsUserProperties Attribute from the specific type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static SupportsUserPropertiesAttribute GetSym3SupportUserPropertiesAttribute(Type type)
        {
            // Same rule as GetSym3ToolboxAttribute: only an attribute declared on the type itself
            // is returned, and absence or failure gives null.
            try
            {
                // Get the given attributes and return if there is an attribute
                object[]
                att = type.GetCustomAttributes(typeof(SupportsUserPropertiesAttribute), false);

                if (att != null)
                {
                    for (int i = 0; i < att.Length; i++)
                    {
                        if (att[i] is SupportsUserPropertiesAttribute)
                        {
                            return att[i] as SupportsUserPropertiesAttribute;
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Get the Property Equipment Part Attribute from the specific type
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public string GetPropertyEquipmentPartName(string propertyName)
        {
            // The property is looked up on the runtime type of _selectedObject. An unknown name
            // gives a null PropertyInfo and so a null result. An ambiguous name or a null
            // _selectedObject also ends in null.
            try
            {
                return GetPropertyEquipmentPartName(_selectedObject.GetType().GetProperty(propertyName));
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Get the Property Equipment Part Attribute from the specific type
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public static string GetPropertyEquipmentPartName(object obj, string propertyName)
        {
            // A null obj throws inside the try and so returns null.
            try
            {
                return GetPropertyEquipmentPartName(obj.GetType().GetProperty(propertyName));
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Get the Property Equipment Part Attribute from the specific type
        /// </summary>
        /// <param name="propInfo"></param>
        /// <returns></returns>
        public static string GetPropertyEquipmentPartName(PropertyInfo propInfo)
        {
            // Returns the PartName of the first EquipmentPartNameAttribute declared on the
            // property itself. A null property or no attribute gives null.
            try
            {
                if (propInfo != null)
                {
                    // Get the given attributes and return immediately if there is an attribute
                    object[] att = propInfo.GetCustomAttributes(typeof(EquipmentPartNameAttribute), false);

                    if (att != null)
                    {
                        for (int i = 0; i < att.Length; i++)
                        {
                            EquipmentPartNameAttribute obj = att[i] as EquipmentPartNameAttribute;
                            if (obj != null)
                            {
                                return obj.PartName;
                            }
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Get the Property Unmanaged Attribute from the specific type
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public string GetPropertyUnmanagedName(string propertyName)
        {
            try
            {
                // The same lookup rules as GetPropertyEquipmentPartName apply: unknown names and
                // failures give null.
                return GetPropertyUnmanagedName(_selectedObject.GetType().GetProperty(propertyName));
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Get the Property Unmanaged Attribute from the specific type
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public static string GetPropertyUnmanagedName(object obj, string propertyName)
        {
            try
            {
                return GetPropertyUnmanagedName(obj.GetType().GetProperty(propertyName));
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Get the Property Unmanaged Attribute from the specific type
        /// </summary>
        /// <param name="propInfo"></param>
        /// <returns></returns>
        public static string GetPropertyUnmanagedName(PropertyInfo propInfo)
        {
            // Returns the InternalName of the first UnmanagedAttribute declared on the property
            // itself, or null.
            try
            {
                if (propInfo != null)
                {
                    // Get the given attributes and return immediately if there is an attribute
                    object[] att = propInfo.GetCustomAttributes(typeof(UnmanagedAttribute), false);

                    if (att != null)
                    {
                        for (int i = 0; i < att.Length; i++)
                        {
                            UnmanagedAttribute obj = att[i] as UnmanagedAttribute;
                            if (obj != null)
                            {
                                return obj.InternalName;
                            }
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Get the Watchable Properties from the given type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<IWatchableProperty> GetWatchableProperties(Type type)
        {
            // Lists only properties whose Sym3WatchableAttribute has Watchable set, in reflection
            // order. A null type throws here, since nothing is caught.
            List<IWatchableProperty> result = new List<IWatchableProperty>();

            foreach (var pi in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                Sym3WatchableType itemType;
                if (isWatchable(pi, out itemType))
                {
                    result.Add(Factory.CreateWatchableProperty(pi, itemType));
                }
            }

            return result;
        }

        /// <summary>
        /// Get the Watchable Property from the given type
        /// </summary>
        /// <param name="type"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public static IWatchableProperty GetWatchableProperty(Type type, string propertyName)
        {
            if (propertyName == null)
            {
                return null;
            }
            if (type == null)
            {
                return null;
            }
            PropertyInfo pi = type.GetProperty(propertyName);
            if (pi == null)
            {
                return null;
            }

            // The result of isWatchable is ignored. A property without the attribute, or marked
            // not watchable, still gets an entry, with itemType left at its default.
            Sym3WatchableType itemType;
            isWatchable(pi, out itemType);

            return Factory.CreateWatchableProperty(pi, itemType);
        }

        private static Boolean isWatchable(PropertyInfo propertyInfo, out Sym3WatchableType type)
        {
            // An out parameter must be assigned on every path. It stays at the default unless a
            // Sym3WatchableAttribute is found.
            type = default(Sym3WatchableType);

            if (propertyInfo != null)
            {
                // Get the given attributes and return immediately if there is an attribute
                object[]
                att = propertyInfo.GetCustomAttributes(false);

                if (att != null)
                {
                    for (int i = 0; i < att.Length; i++)
                    {
                        // All attributes are read unfiltered, and the first Sym3WatchableAttribute
                        // decides. Its Watchable flag, not its mere presence, is the result.
                        Sym3WatchableAttribute obj = att[i] as Sym3WatchableAttribute;
                        if (obj != null)
                        {
                            type = obj.Type;

                            return obj.Watchable;
                        }
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Tells us if the current object property is Watchable
        /// </summary>    
        public static Boolean GetPropertyWatchable(Type type, string propertyName)
        {
            try
            {
                // The watch type is discarded. A null type or an ambiguous property name ends in
                // false.
                Sym3WatchableType _unused;
                return isWatchable(type.GetProperty(propertyName), out _unused);
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Get the Sym3AlwaysRevertAttribute from the specific property
        /// </summary>
        /// <param name="propertyInfo"></param>
        /// <returns></returns>
        public static Sym3AlwaysRevertAttribute GetPropertyAlwaysRevertAttribute(PropertyInfo propertyInfo)
        {
            // A null propertyInfo throws inside the try and gives null. Only attributes declared
            // on the property itself are read.
            try
            {
                // Get the given attributes and return if there is an attribute
                object[]
                att = propertyInfo.GetCustomAttributes(typeof(Sym3AlwaysRevertAttribute), false);

                if (att != null)
                {
                    for (int i = 0; i < att.Length; i++)
                    {
                        if (att[i] is Sym3AlwaysRevertAttribute)
                        {
                            return att[i] as Sym3AlwaysRevertAttribute;
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Property is always revert
        /// </summary>
        /// <param name="propertyInfo">The property to check.</param>
        /// <returns>
        /// Returns a boolean value true if the property is always revert.
        /// </returns>
        public static Boolean IsPropertyAlwaysRevert(PropertyInfo propertyInfo)
        {
            try
            {
                return HasAttribute(propertyInfo, typeof(Sym3AlwaysRevertAttribute));
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Property has the Part Visibility Attribute
        /// </summary>
        /// <param name="propertyName">The property to check.</param>
        /// <returns>
        /// Returns a boolean value true if the property has the Part Visibility Attribute.
        /// </returns>
        public Boolean HasPartVisibiltyAttribute(string propertyName)
        {
            try
            {
                // An unknown property name or a null _selectedObject gives false.
                return HasAttribute(_selectedObject.GetType().GetProperty(propertyName), typeof(PartVisibilityAttribute));
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Property has the Part Color Attribute
        /// </summary>
        /// <param name="propertyName">The property to check.</param>
        /// <returns>
        /// Returns a boolean value true if the property has the Part Color Attribute.
        /// </returns>
        public Boolean HasPartColourAttribute(string propertyName)
        {
            try
            {
                return HasAttribute(_selectedObject.GetType().GetProperty(propertyName), typeof(PartColorAttribute));
            }
            catch { }
            return false;
        }


        /// <summary>
        /// Get the Property ItemState from the specific property
        /// </summary>
        /// <param name="propertyInfo"></param>
        /// <returns></returns>
        public static string GetVisualItemState(PropertyInfo propertyInfo)
        {
            // Returns the ItemStateName of the first VisualItemStateAttribute on the property. A
            // null propertyInfo or no attribute gives null.
            try
            {
                // Get the given attributes and return if there is an attribute
                object[]
                att = propertyInfo.GetCustomAttributes(typeof(VisualItemStateAttribute), false);

                if (att != null)
                {
                    for (int i = 0; i < att.Length; i++)
                    {
                        if (att[i] is VisualItemStateAttribute)
                        {
                            return (att[i] as VisualItemStateAttribute).ItemStateName;
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Get the visual ItemStates from the specific type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<string> GetVisualColorItemStates(Type type)
        {
            List<string> items = new List<string>();

            // States are collected in property order, with duplicates kept. Properties without the
            // attribute are skipped. A null type is not caught.
            foreach (var pi in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                string state = ToolSym3ReflectionSupport.GetVisualItemState(pi);
                if (state != null)
                {
                    items.Add(state);
                }
            }

            return items;
        }

        /// <summary>
        /// IsDefined without an inherit flag also looks at inherited attributes. So a check here
        /// can be true for a derived type or an overriding property while the matching Get method,
        /// which passes inherit false, returns null. A null member gives false.
        /// </summary>
        private static Boolean HasAttribute(MemberInfo lookupType, Type attributeType)
        {
            if (lookupType == null)
            {
                return false;
            }
            return lookupType.IsDefined(attributeType);
        }
    }
}
