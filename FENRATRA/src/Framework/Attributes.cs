// Attributes that mark the properties and types of the project model: what is saved, templated,
// bound, overridden, watched, and which types are equipment, controls or toolbox items.
using System;

namespace FENRATRA.Attributes
{
	/// <summary>Marks a property that is written to and read from the object's XML.</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class Sym3ExportImportAttribute : Attribute
	{
		public ExportImportFlag Flag { get; set; }
		public Sym3ExportImportAttribute() : this(ExportImportFlag.ExportImport) { }
		public Sym3ExportImportAttribute(ExportImportFlag flag) { Flag = flag; }
	}

	/// <summary>Marks a property that a template may set.</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Class, Inherited = true)]
	public class Sym3TemplatableAttribute : Attribute
	{
		public bool Templatable { get; private set; }
		public Sym3TemplatableAttribute() : this(true) { }
		public Sym3TemplatableAttribute(bool template) { Templatable = template; }
	}

	/// <summary>Marks a property that can be bound to a tag expression.</summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = true)]
	public class Sym3BindableAttribute : Attribute
	{
		public bool Bindable { get; private set; }
		public Sym3BindableAttribute() : this(true) { }
		public Sym3BindableAttribute(bool bindable) { Bindable = bindable; }
	}

	/// <summary>Marks a property whose value an instance may override.</summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = true)]
	public class Sym3OverridableAttribute : Attribute
	{
		public bool Overridable { get; private set; }
		public Sym3OverridableAttribute(bool overridable) { Overridable = overridable; }
	}

	/// <summary>Names the item state that a property shows.</summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = true)]
	public class VisualItemStateAttribute : Attribute
	{
		public string ItemStateName { get; private set; }
		public VisualItemStateAttribute(string itemStateName) { ItemStateName = itemStateName; }
	}

	/// <summary>Names the editor (and its assembly) used for a property or type.</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Class, Inherited = true)]
	public class Sym3EditorAttribute : Attribute
	{
		public string EditorName { get; private set; }
		public string AssemblyName { get; private set; }
		public string Parameter { get; private set; }
		public string[] Parameters { get; private set; }
		public Sym3EditorAttribute(string editorName) : this(editorName, (string[])null, null) { }
		public Sym3EditorAttribute(string editorName, string assemblyName) : this(editorName, (string[])null, null) { AssemblyName = assemblyName; }
		public Sym3EditorAttribute(string editorName, string[] parameters) : this(editorName, parameters, null) { }
		public Sym3EditorAttribute(string editorName, string[] parameters, string parameter)
		{
			EditorName = editorName; Parameters = parameters; Parameter = parameter;
		}
	}

	/// <summary>Tells whether a type shows in the project explorer.</summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class Sym3ExplorableAttribute : Attribute
	{
		public bool Explorable { get; private set; }
		public Sym3ExplorableAttribute() : this(true) { }
		public Sym3ExplorableAttribute(bool explorable) { Explorable = explorable; }
	}

	/// <summary>Marks a property that can be watched, with the kind of watch.</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, Inherited = true)]
	public class Sym3WatchableAttribute : Attribute
	{
		public bool ReadOnly { get; private set; }
		public Sym3WatchableType WatchableType { get; private set; }
		/// <summary>The same as WatchableType.</summary>
		public Sym3WatchableType Type { get { return WatchableType; } }
		/// <summary>True unless set otherwise: the attribute marks a watchable property.</summary>
		public bool Watchable { get; set; } = true;
		public Sym3WatchableAttribute() : this(false, Sym3WatchableType.Default) { }
		public Sym3WatchableAttribute(bool readOnly) : this(readOnly, Sym3WatchableType.Default) { }
		public Sym3WatchableAttribute(bool readOnly, Sym3WatchableType watchableType)
		{
			ReadOnly = readOnly; WatchableType = watchableType;
		}
	}

	/// <summary>Marks a property that a merge of two projects leaves alone.</summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = true)]
	public class Sym3MergeIgnoreAttribute : Attribute
	{
	}

	/// <summary>Sets how a property behaves when several objects are selected.</summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = true)]
	public class Sym3MultipleSelectionBehaviorAttribute : Attribute
	{
		public MultipleSelectionBehavior Behavior { get; private set; }
		public Sym3MultipleSelectionBehaviorAttribute() : this(MultipleSelectionBehavior.Editable) { }
		public Sym3MultipleSelectionBehaviorAttribute(MultipleSelectionBehavior behavior) { Behavior = behavior; }
	}

	/// <summary>Sets whether objects of a type can be edited.</summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, Inherited = true)]
	public class Sym3EditableObjectAttribute : Attribute
	{
		public EditableObjectStatus Status { get; private set; }
		public Sym3EditableObjectAttribute(EditableObjectStatus status) { Status = status; }
	}

	/// <summary>Marks a type whose objects can be imported and exported as CSV.</summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, Inherited = true)]
	public class CsvImporterExporterAttribute : Attribute
	{
		/// <summary>The CSV text of a property's value.</summary>
		public virtual string Export(object value) { return value == null ? string.Empty : value.ToString(); }
		/// <summary>The property's value read from its CSV text.</summary>
		public virtual object Import(string value) { return value; }
	}
}

namespace FENRATRA.Talnedor.Attributes
{
	/// <summary>Names the engine-side property a managed property stands for.</summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = true)]
	public class UnmanagedAttribute : Attribute
	{
		public string InternalName { get; private set; }
		public UnmanagedAttribute() : this(null) { }
		public UnmanagedAttribute(string internalName) { InternalName = internalName; }
	}

	/// <summary>Marks a property that is reverted when the simulation stops.</summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = true)]
	public class Sym3AlwaysRevertAttribute : Attribute
	{
	}

	/// <summary>Marks a type that appears in the toolbox.</summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class Sym3ToolboxAttribute : Attribute
	{
	}

	/// <summary>Marks a type as equipment, with its module, type name, display name and image.</summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class Sym3EquipmentAttribute : Attribute
	{
		public string ModuleName { get; private set; }
		public string TypeName { get; private set; }
		public string DisplayName { get; private set; }
		public string ImageName { get; private set; }
		/// <summary>The equipment type class made for this equipment, when it has its own.</summary>
		public Type EquipmentType { get; set; }
		public Sym3EquipmentAttribute(string moduleName, string typeName, string displayName, string imageName, Type equipmentType)
			: this(moduleName, typeName, displayName, imageName)
		{
			EquipmentType = equipmentType;
		}

		public Sym3EquipmentAttribute(string moduleName, string typeName, string displayName, string imageName)
		{
			ModuleName = moduleName; TypeName = typeName; DisplayName = displayName; ImageName = imageName;
		}
	}

	/// <summary>Marks a physics equipment type.</summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class Sym3PhysicsEquipmentAttribute : Attribute
	{
	}

	/// <summary>Names the user interface of an equipment type.</summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class Sym3EquipmentUIAttribute : Attribute
	{
		public string TypeName { get; private set; }
		public Sym3EquipmentUIAttribute(string typeName) { TypeName = typeName; }
	}

	/// <summary>Marks a type as a window control, with its type name, display name and images.</summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class Sym3ControlAttribute : Attribute
	{
		public string TypeName { get; private set; }
		public string DisplayName { get; private set; }
		public string Image32Name { get; private set; }
		public string Image16Name { get; private set; }
		public string Image32 { get { return Image32Name; } }
		public string Image16 { get { return Image16Name; } }
		public Sym3ControlAttribute(string typeName, string displayName, string image32Name, string image16Name)
		{
			TypeName = typeName; DisplayName = displayName; Image32Name = image32Name; Image16Name = image16Name;
		}
	}

	/// <summary>Marks a method as an action offered on the component, for the given products.</summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	public class ComponentActionAttribute : Attribute
	{
		public string DisplayName { get; private set; }
		public Sym3SuiteProduct Product { get; private set; }
		public string Icon16 { get; private set; }
		public string Icon32 { get; private set; }
		/// <summary>The operation modes (bits) the action is shown in; all by default.</summary>
		public uint DisplayMask { get; private set; }
		public ComponentActionAttribute(string displayName) : this(displayName, 0xFFFFFFFF, Sym3SuiteProduct.All) { }
		public ComponentActionAttribute(string displayName, Sym3SuiteProduct product) : this(displayName, 0xFFFFFFFF, product) { }
		public ComponentActionAttribute(string displayName, uint displayMask, Sym3SuiteProduct product)
		{
			DisplayName = displayName; DisplayMask = displayMask; Product = product;
		}
	}

	/// <summary>Marks a type whose objects carry user properties, under the given names.</summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class SupportsUserPropertiesAttribute : Attribute
	{
		public string DisplayName { get; private set; }
		public string TypeName { get; private set; }
		public SupportsUserPropertiesAttribute(string displayName, string typeName)
		{
			DisplayName = displayName; TypeName = typeName;
		}
		/// <summary>Several type names under one display name; TypeName is the first.</summary>
		public string[] TypeNames { get; private set; }
		public SupportsUserPropertiesAttribute(string displayName, string[] typeNames) : this(displayName, typeNames != null && typeNames.Length > 0 ? typeNames[0] : null)
		{
			TypeNames = typeNames;
		}
	}
}

namespace FENRATRA
{
	/// <summary>Tells for which products a type or member is offered.</summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	public class Sym3ProductAttribute : Attribute
	{
		public Sym3SuiteProduct Product { get; private set; }
		public Sym3ProductAttribute(Sym3SuiteProduct product) { Product = product; }
	}

	/// <summary>Marks a service contract whose members are listed in the API documentation.</summary>
	[AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class | AttributeTargets.Method, Inherited = false)]
	public class ApiDocAttribute : Attribute
	{
	}
}
