using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using FENRATRA.Talnedor.Attributes;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Makes the pieces of custom equipment types. A type made from a shape gets a class of its
    /// own, built at run time on MyEquipmentInstanceFromShape, with a "(part)Visible" and a
    /// "(part)Color" property for each part of its model; a type made from a standard type makes
    /// pieces of that type's class.
    /// </summary>
    public static class UserEquipmentFactory
    {
        private class BuiltType
        {
            public string PartsKey;
            public Type Type;
        }

        private static readonly Dictionary<ITypeEquipment, BuiltType> s_types = new Dictionary<ITypeEquipment, BuiltType>();

        /// <summary>
        /// Builds the class of a type made from a shape, again when its parts changed.
        /// </summary>
        public static void AddType(ITypeEquipment type)
        {
            ITypeMyEquipmentFromShape shapeType = type as ITypeMyEquipmentFromShape;
            if (shapeType == null) return;
            string partsKey = string.Join("\n", PartNames(shapeType));
            lock (s_types)
            {
                BuiltType built;
                if (s_types.TryGetValue(type, out built) && built.PartsKey == partsKey) return;
                s_types[type] = new BuiltType { PartsKey = partsKey, Type = Build(shapeType) };
            }
        }

        /// <summary>
        /// The class of a type made from a shape (built if need be); null for no type.
        /// </summary>
        public static Type GetType(ITypeMyEquipmentFromShape type)
        {
            if (type == null) return null;
            AddType(type);
            lock (s_types)
            {
                return s_types[type].Type;
            }
        }

        public static IBaseEquipment CreateUserEquipmentInstance(ITypeEquipment type, ISym3Project project, string name, long identifier)
        {
            ITypeMyEquipmentFromShape shapeType = type as ITypeMyEquipmentFromShape;
            if (shapeType != null)
            {
                return UserEquipmentTypeBuilder.GetInstance(GetType(shapeType), project, name, identifier) as IBaseEquipment;
            }
            Type classType = BasedOnClass(type);
            return classType == null ? null : Activator.CreateInstance(classType, new object[] { project, name, identifier }) as IBaseEquipment;
        }

        public static IBaseEquipment CreateUserEquipmentInstance(ITypeEquipment type, ISym3Project project, string xml)
        {
            ITypeMyEquipmentFromShape shapeType = type as ITypeMyEquipmentFromShape;
            if (shapeType != null)
            {
                return UserEquipmentTypeBuilder.GetInstance(GetType(shapeType), project, xml) as IBaseEquipment;
            }
            Type classType = BasedOnClass(type);
            return classType == null ? null : Activator.CreateInstance(classType, new object[] { project, xml }) as IBaseEquipment;
        }

        private static Type BasedOnClass(ITypeEquipment type)
        {
            ITypeMyEquipmentFromType fromType = type as ITypeMyEquipmentFromType;
            ITypeEquipment basedOn = fromType != null ? fromType.BasedOnEquipmentType : type;
            return basedOn == null ? null : basedOn.ComponentClassType;
        }

        private static IEnumerable<string> PartNames(ITypeMyEquipmentFromShape type)
        {
            return type.ModelParts == null ? Enumerable.Empty<string>() : type.ModelParts.Where(p => p != null && !string.IsNullOrEmpty(p.PartName)).Select(p => p.PartName).Distinct();
        }

        private static Type Build(ITypeMyEquipmentFromShape type)
        {
            UserEquipmentTypeBuilder builder = new UserEquipmentTypeBuilder(type);
            foreach (string partName in PartNames(type))
            {
                PropertyBuilder visible = builder.CreateBooleanProperty(partName + "Visible");
                builder.AddCategoryAndDisplayName("Parts", partName + " Visible", visible);
                builder.AddPartVisibilityAttribute(visible);
                builder.AddEquipmentPartNameAttribute(partName, visible);
                builder.AddBindableAttribute(visible);
                builder.AddTemplateAttribute(visible);

                PropertyBuilder color = builder.CreateProperty(partName + "Color", typeof(IResourceColor));
                builder.AddCategoryAndDisplayName("Parts", partName + " Color", color);
                builder.AddPartColorAttribute(color);
                builder.AddEquipmentPartNameAttribute(partName, color);
                builder.AddBindableAttribute(color);
                builder.AddTemplateAttribute(color);
            }
            return builder.UserType;
        }
    }
}
