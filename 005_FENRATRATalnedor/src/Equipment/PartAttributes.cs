using System;

namespace FENRATRA.Talnedor.Attributes
{
    /// <summary>Marks a property of custom equipment that shows or hides one part of its model.</summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class PartVisibilityAttribute : Attribute
    {
    }

    /// <summary>Marks a property of custom equipment that holds the colour of one part of its model.</summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class PartColorAttribute : Attribute
    {
    }

    /// <summary>Names the model part a property of custom equipment stands for.</summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class EquipmentPartNameAttribute : Attribute
    {
        public string PartName { get; private set; }

        public EquipmentPartNameAttribute(string partName)
        {
            PartName = partName;
        }
    }
}
