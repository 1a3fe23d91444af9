/*
 * Builds a .NET type at runtime for a user-defined equipment description with Reflection.Emit, in
 * a new in-memory assembly for each builder. The constructor defines the type, and when the
 * description is an ITypeMyEquipmentFromShape the type derives from MyEquipmentInstanceFromShape
 * and gets three constructors that pass their arguments to that base. Callers then add properties
 * with CreateProperty or its typed wrappers and decorate each returned PropertyBuilder with the
 * Add...Attribute methods. Reading UserType finishes the type once and caches it, so all
 * properties and attributes must be defined before that first read. Instances come from the
 * GetInstance overloads, which pick a constructor by the number of arguments.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Reflection.Emit;

namespace FENRATRA.Talnedor.Equipment
{
  /// <summary>
  /// Constructs dynamically defined equipment
  /// </summary>
  internal class UserEquipmentTypeBuilder
  {
    /// <summary>
    /// Base class for the emitted type, null unless the description is an
    /// ITypeMyEquipmentFromShape; whether it is null decides which constructors exist and how
    /// GetInstance creates objects.
    /// </summary>
    Type m_dotNetToBuild;
    /// <summary>
    /// Type under construction, which stays open for new members until UserType calls CreateType.
    /// </summary>
    TypeBuilder m_TypeBuilder;
    /// <summary>
    /// Finished type, filled on the first read of UserType and reused afterwards.
    /// </summary>
    Type m_Type;
    public UserEquipmentTypeBuilder(ITypeBase typeToBuild)
    {

      AssemblyName dynamicAssemblyName = new AssemblyName("DynamicAssemblyUserType");

      // Run access keeps the assembly in memory only, and a new assembly is defined each time a
      // builder is constructed, so two builders never share a module even when their names match.
      AssemblyBuilder dynamicAssembly = AppDomain.CurrentDomain.DefineDynamicAssembly(dynamicAssemblyName, AssemblyBuilderAccess.Run);

      ModuleBuilder module = dynamicAssembly.DefineDynamicModule(dynamicAssemblyName.Name);

      // Only ITypeMyEquipmentFromShape sets a base class. Any other ITypeBase leaves
      // m_dotNetToBuild null, so the type derives from Object and keeps only its default
      // constructor.
      if (typeToBuild is ITypeMyEquipmentFromShape)
      {
        m_dotNetToBuild = typeof(MyEquipmentInstanceFromShape);
      }

      // The description's name becomes the full type name, with no namespace; for example, a Name
      // of "Conveyor" yields a public type called Conveyor.
      m_TypeBuilder = module.DefineType(typeToBuild.Name, TypeAttributes.Public, m_dotNetToBuild);
      // A derived type inherits no constructors, so these three emitted ones are the only
      // constructors Activator can bind to on it.
      if (m_dotNetToBuild != null)
      {
        CreateConstructor_OneArgument();
        CreateConstructor_TwoArguments();
        CreateConstructor_ThreeArguments();
      }


    }

    /// <summary>
    /// Emits ctor(IBaseProject) that pushes this (argument 0) and the project (argument 1), calls
    /// the base constructor with the same signature and returns, so the base part of the object is
    /// set up by its own constructor.
    /// </summary>
    void CreateConstructor_OneArgument()
    {
      var constructorBuilder = m_TypeBuilder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new Type[] { typeof(IBaseProject) });
      var il = constructorBuilder.GetILGenerator();
      il.Emit(OpCodes.Ldarg_S, 0);
      il.Emit(OpCodes.Ldarg_S, 1);
      var baseConstructor = m_dotNetToBuild.GetConstructor(new Type[] { typeof(IBaseProject) });
      il.Emit(OpCodes.Call, baseConstructor);
      il.Emit(OpCodes.Ret);
    }
    /// <summary>
    /// Same forwarding pattern for (IBaseProject, string); the GetInstance overload that takes an
    /// xml string reaches this constructor.
    /// </summary>
    void CreateConstructor_TwoArguments()
    {
      var constructorBuilder = m_TypeBuilder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new Type[] { typeof(IBaseProject), typeof(string) });
      var il = constructorBuilder.GetILGenerator();
      il.Emit(OpCodes.Ldarg_S, 0);
      il.Emit(OpCodes.Ldarg_S, 1);
      il.Emit(OpCodes.Ldarg_S, 2);

      var baseConstructor = m_dotNetToBuild.GetConstructor(new Type[] { typeof(IBaseProject), typeof(string) });
      il.Emit(OpCodes.Call, baseConstructor);
      il.Emit(OpCodes.Ret);
    }
    /// <summary>
    /// Forwards (IBaseProject, string, long), which the GetInstance overload taking a name and an
    /// id reaches; arguments 1 to 3 are pushed in declaration order so they line up with the base
    /// parameters.
    /// </summary>
    void CreateConstructor_ThreeArguments()
    {
      var constructorBuilder = m_TypeBuilder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new Type[] { typeof(IBaseProject), typeof(string), typeof(long) });
      var il = constructorBuilder.GetILGenerator();
      il.Emit(OpCodes.Ldarg_S, 0);
      il.Emit(OpCodes.Ldarg_S, 1);
      il.Emit(OpCodes.Ldarg_S, 2);
      il.Emit(OpCodes.Ldarg_S, 3);

      var baseConstructor = m_dotNetToBuild.GetConstructor(new Type[] { typeof(IBaseProject), typeof(string), typeof(long) });
      il.Emit(OpCodes.Call, baseConstructor);
      il.Emit(OpCodes.Ret);
    }
    // Creates an instance of a dynamically created type
    public object GetInstance()
    {
      // A type built on a base class has only the emitted constructors, so it is made through the
      // one taking IBaseProject, with no project.
      return m_dotNetToBuild == null ? Activator.CreateInstance(UserType) : GetInstance(UserType, null);
    }
    /// <summary>
    /// Binds to the one-argument constructor; a type built without a base class has only a
    /// parameterless constructor, so this call throws for it.
    /// </summary>
    public static object GetInstance(Type type, IBaseProject project)
    {
      return Activator.CreateInstance(type, new object[] { project });
    }
    /// <summary>
    /// Binds to the (IBaseProject, string, long) constructor, so the type must come from a builder
    /// that has a base class.
    /// </summary>
    public static object GetInstance(Type type, IBaseProject project, string name, long id)
    {
      return Activator.CreateInstance(type, new object[] { project, name, id });
    }
    /// <summary>
    /// The xml text fills the string slot of the two-argument constructor.
    /// </summary>
    public static object GetInstance(Type type, IBaseProject project, string xml)
    {
      return Activator.CreateInstance(type, new object[] { project, xml });
    }
    /// <summary>
    /// The first read calls CreateType, which freezes the builder; after that, CreateProperty and
    /// the Add...Attribute methods throw instead of changing the cached type.
    /// </summary>
    public Type UserType
    {
      get
      {
        if (m_Type == null)
        {
          m_Type = m_TypeBuilder.CreateType();
        }
        return m_Type;
      }
    }

    /// <summary>
    /// Defines a property backed by a private field: for the name "Speed" and the type Double it
    /// adds the field m_Speed and the methods get_Speed and set_Speed, then links them to the
    /// property Speed. The PropertyBuilder is returned so callers can attach attributes to it.
    /// </summary>
    public PropertyBuilder CreateProperty(string name, Type propertyType)
    {
      PropertyBuilder nameProp = m_TypeBuilder.DefineProperty(name, PropertyAttributes.HasDefault, propertyType, Type.EmptyTypes);
      FieldBuilder nameField = m_TypeBuilder.DefineField("m_" + name, propertyType, FieldAttributes.Private);

      MethodAttributes getSetAttributes = MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.FamANDAssem;

      // Define the "get" accessor method.
      MethodBuilder nameGetPropMthdBldr = m_TypeBuilder.DefineMethod("get_" + name, getSetAttributes, propertyType, Type.EmptyTypes);

      ILGenerator nameGetIL = nameGetPropMthdBldr.GetILGenerator();
      // Getter body: push this, load the backing field from it, and return the value.
      nameGetIL.Emit(OpCodes.Ldarg_0);
      nameGetIL.Emit(OpCodes.Ldfld, nameField);
      nameGetIL.Emit(OpCodes.Ret);

      // Define the "set" accessor method.
      MethodBuilder nameSetPropMthdBldr = m_TypeBuilder.DefineMethod("set_" + name, getSetAttributes, null, new Type[] { propertyType });

      ILGenerator nameSetIL = nameSetPropMthdBldr.GetILGenerator();
      // The setter stores the incoming value (argument 1) in the field before notifying, so a
      // handler that reads the property already sees the new value.
      nameSetIL.Emit(OpCodes.Ldarg_0);
      nameSetIL.Emit(OpCodes.Ldarg_1);
      nameSetIL.Emit(OpCodes.Stfld, nameField);
      //Add PropertyChanged Notification when the property has changed
      nameSetIL.Emit(OpCodes.Ldarg_0);
      // The property name is the single argument passed to the base class's public
      // NotifyDynamicPropertyChanged, which is called non-virtually on this.
      nameSetIL.Emit(OpCodes.Ldstr, name);
      var methodOnDynamicPropertyChanged = m_dotNetToBuild.GetMethod("NotifyDynamicPropertyChanged");
      nameSetIL.Emit(OpCodes.Call, methodOnDynamicPropertyChanged);
      nameSetIL.Emit(OpCodes.Nop);
      nameSetIL.Emit(OpCodes.Ret);

      // Without these links the property would exist in metadata with no accessors.
      nameProp.SetGetMethod(nameGetPropMthdBldr);
      nameProp.SetSetMethod(nameSetPropMthdBldr);
      return nameProp;
    }
    /// <summary>
    /// Each typed wrapper only fixes the property type and passes the name through to
    /// CreateProperty.
    /// </summary>
    public PropertyBuilder CreateBooleanProperty(string name)
    {
      return CreateProperty(name, typeof(Boolean));
    }
    public PropertyBuilder CreateInt16Property(string name)
    {
      return CreateProperty(name, typeof(Int16));
    }
    public PropertyBuilder CreateInt32Property(string name)
    {
      return CreateProperty(name, typeof(Int32));
    }
    public PropertyBuilder CreateInt64Property(string name)
    {
      return CreateProperty(name, typeof(Int64));
    }
    public PropertyBuilder CreateUInt16Property(string name)
    {
      return CreateProperty(name, typeof(UInt16));
    }
    public PropertyBuilder CreateUInt32Property(string name)
    {
      return CreateProperty(name, typeof(UInt32));
    }
    public PropertyBuilder CreateUInt64Property(string name)
    {
      return CreateProperty(name, typeof(UInt64));
    }
    public PropertyBuilder CreateDoubleProperty(string name)
    {
      return CreateProperty(name, typeof(Double));
    }
    public PropertyBuilder CreateSingleProperty(string name)
    {
      return CreateProperty(name, typeof(Single));
    }
    public PropertyBuilder CreateStringProperty(string name)
    {
      return CreateProperty(name, typeof(string));
    }
    public PropertyBuilder CreateByteProperty(string name)
    {
      return CreateProperty(name, typeof(byte));
    }
    public PropertyBuilder CreateCharProperty(string name)
    {
      return CreateProperty(name, typeof(char));
    }
    /// <summary>
    /// Applies decorations to properties of user equipment. These decorations add dynamic <see cref="CategoryAttribute"/> and DisplayName to properties.
    /// </summary>
    public void AddCategoryAndDisplayName(string category, string displayName, PropertyBuilder property)
    {
      // Both attributes go on the same property: the category groups it and the display name
      // labels it in a property grid.
      AddCategoryAttribute(category, property);
      AddDisplayNameAttribute(displayName, property);
    }
    /// <summary>
    /// Each Add helper follows one pattern: find the attribute constructor by its parameter types,
    /// wrap it with the argument values in a CustomAttributeBuilder, and attach it to the property.
    /// The values are stored in metadata and become attribute objects only when the finished type
    /// is reflected.
    /// </summary>
    public void AddCategoryAttribute(string category, PropertyBuilder property)
    {
      //Add category attribute for dynamic property grids
      Type categoryAttributeType = typeof(CategoryAttribute);
      Type[] categoryCtorParams = new[] { typeof(string) };
      var categoryCtorInfo = categoryAttributeType.GetConstructor(categoryCtorParams);
      object[] categoryCtorArgs = new object[] { category };
      CustomAttributeBuilder categoryCustom = new CustomAttributeBuilder(categoryCtorInfo, categoryCtorArgs);
      property.SetCustomAttribute(categoryCustom);
    }
    public void AddDisplayNameAttribute(string displayName, PropertyBuilder property)
    {
      //Add display name attribute for dynamic property grids
      Type displayAttributeType = typeof(DisplayNameAttribute);
      Type[] displayCtorParams = new[] { typeof(string) };
      var displayCtorInfo = displayAttributeType.GetConstructor(displayCtorParams);
      object[] displayCtorArgs = new object[] { displayName };
      CustomAttributeBuilder displayCustom = new CustomAttributeBuilder(displayCtorInfo, displayCtorArgs);
      property.SetCustomAttribute(displayCustom);
    }
    /// <summary>
    /// Passing false hides the property from a PropertyGrid, as the standard equipment types do for
    /// their name and images.
    /// </summary>
    public void AddBrowsableAttribute(bool browsable, PropertyBuilder property)
    {
      Type browsableType = typeof(BrowsableAttribute);
      Type[] ctorParams = new[] { typeof(bool) };
      var ctorInfo = browsableType.GetConstructor(ctorParams);
      object[] ctorArgs = new object[] { browsable };
      CustomAttributeBuilder ctor = new CustomAttributeBuilder(ctorInfo, ctorArgs);
      property.SetCustomAttribute(ctor);
    }
    /// <summary>
    /// Uses the attribute's parameterless constructor, so the attribute carries no data beyond
    /// being present on the property.
    /// </summary>
    public void AddPartVisibilityAttribute(PropertyBuilder property)
    {
      Type attrType = typeof(PartVisibilityAttribute);
      Type[] ctorParams = new Type[] { };
      var ctorInfo = attrType.GetConstructor(ctorParams);
      object[] ctorArgs = new object[] { };
      CustomAttributeBuilder ctor = new CustomAttributeBuilder(ctorInfo, ctorArgs);
      property.SetCustomAttribute(ctor);
    }
    /// <summary>
    /// Same parameterless pattern as AddPartVisibilityAttribute.
    /// </summary>
    public void AddPartColorAttribute(PropertyBuilder property)
    {
      Type attrType = typeof(PartColorAttribute);
      Type[] ctorParams = new Type[] { };
      var ctorInfo = attrType.GetConstructor(ctorParams);
      object[] ctorArgs = new object[] { };
      CustomAttributeBuilder ctor = new CustomAttributeBuilder(ctorInfo, ctorArgs);
      property.SetCustomAttribute(ctor);
    }
    /// <summary>
    /// The internal name is stored as the attribute's single constructor argument.
    /// </summary>
    public void AddUnmanagedAttribute(string internalName, PropertyBuilder property)
    {
      Type myAttributeType = typeof(UnmanagedAttribute);
      Type[] myAttributeCtorParams = new[] { typeof(string) };
      var myAttributeCtorInfo = myAttributeType.GetConstructor(myAttributeCtorParams);
      object[] myAttributeCtorArgs = new object[] { internalName };
      CustomAttributeBuilder myAttributeCustom = new CustomAttributeBuilder(myAttributeCtorInfo, myAttributeCtorArgs);
      property.SetCustomAttribute(myAttributeCustom);
    }
    /// <summary>
    /// The part name is stored as the attribute's single string argument.
    /// </summary>
    public void AddEquipmentPartNameAttribute(string partName, PropertyBuilder property)
    {
      Type attrType = typeof(EquipmentPartNameAttribute);
      Type[] attrCtorParams = new[] { typeof(string) };
      var attrCtorInfo = attrType.GetConstructor(attrCtorParams);
      object[] attrCtorArgs = new object[] { partName };
      CustomAttributeBuilder attrCustom = new CustomAttributeBuilder(attrCtorInfo, attrCtorArgs);
      property.SetCustomAttribute(attrCustom);
    }
    /// <summary>
    /// Parameterless attribute, attached the same way as the part attributes.
    /// </summary>
    public void AddBindableAttribute(PropertyBuilder property)
    {
      Type attrType = typeof(Sym3BindableAttribute);
      Type[] attrCtorParams = new Type[] { };
      var attrCtorInfo = attrType.GetConstructor(attrCtorParams);
      object[] ctorArgs = new object[] { };
      CustomAttributeBuilder attrCustom = new CustomAttributeBuilder(attrCtorInfo, ctorArgs);
      property.SetCustomAttribute(attrCustom);
    }
    /// <summary>
    /// Here the property comes first and the string second, the reverse of the other helpers that
    /// take a string.
    /// </summary>
    public void AddVisualItemStateAttribute(PropertyBuilder property, string itemstate)
    {
      Type attrType = typeof(VisualItemStateAttribute);
      Type[] attrCtorParams = new[] { typeof(string) };
      var attrCtorInfo = attrType.GetConstructor(attrCtorParams);
      object[] attrCtorArgs = new object[] { itemstate };
      CustomAttributeBuilder attrCustom = new CustomAttributeBuilder(attrCtorInfo, attrCtorArgs);
      property.SetCustomAttribute(attrCustom);
    }
    /// <summary>
    /// Parameterless attribute attached to the property with the shared pattern.
    /// </summary>
    public void AddTemplateAttribute(PropertyBuilder property)
    {
      Type attrType = typeof(Sym3TemplatableAttribute);
      Type[] attrCtorParams = new Type[] { };
      var attrCtorInfo = attrType.GetConstructor(attrCtorParams);
      object[] ctorArgs = new object[] { };
      CustomAttributeBuilder attrCustom = new CustomAttributeBuilder(attrCtorInfo, ctorArgs);
      property.SetCustomAttribute(attrCustom);
    }


  }
}
