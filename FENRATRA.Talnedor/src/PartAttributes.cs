using System;

namespace FENRATRA.Talnedor.Attributes
{
	/// <summary>Names the part of an equipment's 3D model that a property drives.</summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class EquipmentPartNameAttribute : Attribute
	{
		public EquipmentPartNameAttribute(string partName)
		{
			PartName = partName;
		}

		public string PartName { get; private set; }
	}

	/// <summary>Marks a property that shows or hides a part of the 3D model.</summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class PartVisibilityAttribute : Attribute
	{
	}

	/// <summary>Marks a property that colours a part of the 3D model.</summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class PartColorAttribute : Attribute
	{
	}
}
