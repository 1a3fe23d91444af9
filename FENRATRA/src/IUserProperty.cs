using System;
using System.Collections.Generic;

namespace FENRATRA
{
	/// <summary>
	/// Value kinds a user property can hold, selected through New or one of the typed New methods.
	/// </summary>
	public enum UserPropertyType
	{
		String,
		Integer,
		Double,
		Boolean,
		Picture
	};

	/// <summary>
	/// Interface for a User Property Manager object, parent of all user defined Properties
	/// </summary>
	public interface IUserPropertyManager : IBaseManagerCollection
	{
		event UserPropertyChange OnUserPropertyEvent;
		/// <summary>
		/// The typed New methods cover the same four kinds as this general form; typeName becomes
		/// the owning type name.
		/// </summary>
		IUserProperty New(UserPropertyType type, string typeName);
		IUserProperty NewDouble(string typeName);
		IUserProperty NewString(string typeName);
		IUserProperty NewInteger(string typeName);
		IUserProperty NewBoolean(string typeName);
		/// <summary>
		/// Returns the user properties defined for one owner type, such as those shown for a given
		/// object class.
		/// </summary>
		List<IUserProperty> GetByOwnerTypeName(string typeName);
	}

	/// <summary>
	/// Interface for a User Property object
	/// </summary>
	public interface IUserProperty : IBaseObject
	{
		/// <summary>
		/// get the UserPropertyType of the UserProperty
		/// </summary>
		UserPropertyType PropertyType { get; }

		/// <summary>
		/// get the name of the type that owns this UserProperty
		/// </summary>
		string OwnerTypeName { get; }

		/// <summary>
		/// get/set the userProperty's description
		/// </summary>
		string Description { get; set; }

		/// <summary>
		/// get/set the userProperty's group
		/// </summary>
		string Group { get; set; }

		/// <summary>
		/// get if the UserProperty can be edited in DetailGrid
		/// </summary>
		bool IsEditable { get; }
	}

	/// <summary>
	/// Interface for a User Property instance object
	/// </summary>
	public interface IUserPropertyInstance : IStorable
	{
		/// <summary>
		/// get the Name of the UserPropertyInstance
		/// </summary>
		string Name { get; }

		/// <summary>
		/// get/set the reference to the UserPropertyThe
		/// </summary>
		IUserProperty UserProperty { get; set; }

		/// <summary>
		/// get/set the value of the UserPropertyInstance
		/// </summary>
		object Value { get; set; }

		/// <summary>
		/// get if the UserPropertyInstance is valid (name is not empty or null)
		/// </summary>
		bool IsValid { get; }
	}
}
