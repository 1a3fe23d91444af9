// The outcome of comparing two objects of two projects, property by property.
using System.Collections.Generic;
using System.Reflection;

namespace FENRATRA
{
	/// <summary>The outcome of comparing two objects.</summary>
	public interface ICompareResult
	{
		string ObjectType { get; set; }
		IBaseObject LeftObject { get; set; }
		IBaseObject RightObject { get; set; }
		List<IPropertyDifference> PropertyDifference { get; }
	}

	/// <summary>One property whose value differs between the left and the right object.</summary>
	public interface IPropertyDifference
	{
		PropertyInfo Property { get; }
		string PropertyName { get; }
		string LeftValueString { get; }
		string RightValueString { get; }
		object LeftValue { get; }
		object RightValue { get; }
	}

	public class PropertyDifference : IPropertyDifference
	{
		public PropertyInfo Property { get; private set; }
		public string PropertyName { get; private set; }
		public string LeftValueString { get; private set; }
		public string RightValueString { get; private set; }
		public object LeftValue { get; private set; }
		public object RightValue { get; private set; }

		public PropertyDifference(PropertyInfo property, string propertyName, string leftValueString, string rightValueString, object leftValue, object rightValue)
		{
			Property = property;
			PropertyName = propertyName;
			LeftValueString = leftValueString;
			RightValueString = rightValueString;
			LeftValue = leftValue;
			RightValue = rightValue;
		}
	}

	public class CompareResult : ICompareResult
	{
		private readonly List<IPropertyDifference> differences = new List<IPropertyDifference>();
		public string ObjectType { get; set; }
		public IBaseObject LeftObject { get; set; }
		public IBaseObject RightObject { get; set; }
		public List<IPropertyDifference> PropertyDifference { get { return differences; } }
	}
}
