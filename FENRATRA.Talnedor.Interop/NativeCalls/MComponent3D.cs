// MComponent3D's members that call the native engine. The engine keeps a component's properties as
// strings; the typed members here convert to and from them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using FENRATRA.Talnedor.Interfaces;
using NativeEngine;

namespace FENRATRA.Talnedor.Interop;

internal unsafe partial class MComponent3D
{
  private ComponentFront Front => NativeHeap.Of<ComponentFront>(m_Proxy);

  public virtual long ID { get { if (m_IdCache == -1) m_IdCache = Front.Id; return m_IdCache; } }
  public virtual string TypeName => Front.TypeName;
  public virtual string ModuleName => Front.Get<string>("ModuleName", "");
  public virtual string ModuleDisplayName => Front.Get<string>("ModuleDisplayName", "");

  public virtual string GetPropertyString(string propertyName) => Front.GetProperty(propertyName);
  public virtual void SetPropertyString(string propertyName, string value) => Front.Properties[propertyName] = value ?? "";

  public virtual void SetUserPropertyValue(string propertyName, object value) => Front.UserProperties[propertyName] = value;
  public virtual object GetUserPropertyValue(string propertyName) => Front.UserProperties.TryGetValue(propertyName, out object v) ? v : null;

  // Arrays are kept as comma separated values.
  private string[] GetArray(string propertyName)
  {
    string value = GetPropertyString(propertyName);
    return value == "" ? new string[0] : value.Split(',');
  }

  private void SetArray<T>(string propertyName, IEnumerable<T> values, Func<T, string> format) => SetPropertyString(propertyName, string.Join(",", values.Select(format)));

  public virtual void SetPropertyUShortArray(string propertyName, ushort[] value) => SetArray(propertyName, value, v => v.ToString());
  public virtual ushort[] GetPropertyUShortArray(string propertyName) => GetArray(propertyName).Select(ushort.Parse).ToArray();
  public virtual void SetPropertyBoolArray(string propertyName, bool[] value) => SetArray(propertyName, value, v => v ? "1" : "0");
  public virtual bool[] GetPropertyBoolArray(string propertyName) => GetArray(propertyName).Select(v => v == "1" || v.ToLower() == "true").ToArray();

  public virtual void SetPropertyUShortSynchronous(string propertyName, ushort value) => SetPropertyString(propertyName, value.ToString());
  public virtual ushort GetPropertyUShort(string propertyName) { string v = GetPropertyString(propertyName); return v == "" ? (ushort)0 : Convert.ToUInt16(v); }
  public virtual void SetPropertyBooleanSynchronous(string propertyName, bool value) => SetPropertyBoolean(propertyName, value);

  /// <summary>Sets every element of the array (one element when it has none yet).</summary>
  public virtual void SetPropertyBoolArrayAsBool(string propertyName, bool value) => SetPropertyBoolArray(propertyName, Enumerable.Repeat(value, Math.Max(1, GetArray(propertyName).Length)).ToArray());
  /// <summary>True when any element is true.</summary>
  public virtual bool GetPropertyBoolArrayAsBool(string propertyName) => GetPropertyBoolArray(propertyName).Any(v => v);

  public virtual string GetPropertyObject(string propertyName) => GetPropertyString(propertyName);

  public virtual void SetPropertyUShortArrayIndex(string propertyName, uint objectIndex, ushort value)
  {
    ushort[] values = GetPropertyUShortArray(propertyName);
    if (objectIndex >= values.Length) Array.Resize(ref values, (int)objectIndex + 1);
    values[objectIndex] = value;
    SetPropertyUShortArray(propertyName, values);
  }

  public virtual ushort GetPropertyUShortArrayIndex(string propertyName, uint objectIndex) { ushort[] v = GetPropertyUShortArray(propertyName); return objectIndex < v.Length ? v[objectIndex] : (ushort)0; }

  public virtual void SetPropertyBoolArrayIndex(string propertyName, uint objectIndex, bool value)
  {
    bool[] values = GetPropertyBoolArray(propertyName);
    if (objectIndex >= values.Length) Array.Resize(ref values, (int)objectIndex + 1);
    values[objectIndex] = value;
    SetPropertyBoolArray(propertyName, values);
  }

  public virtual bool GetPropertyBoolArrayIndex(string propertyName, uint objectIndex) { bool[] v = GetPropertyBoolArray(propertyName); return objectIndex < v.Length && v[objectIndex]; }

  /// <summary>The count written in a collection property's header; 0 when it has none.</summary>
  public virtual int GetCollectionCount(string applicatorName)
  {
    Match m = Regex.Match(GetPropertyString(applicatorName), "<count>(\\d+)</count>");
    return m.Success ? int.Parse(m.Groups[1].Value) : 0;
  }

  public virtual void SetSelected(bool select) => Front.Selected = select;
  bool IMComponent3D.Selectable { get => Selectable; set => Front.Set("Selectable", value); }
  bool IMComponent3D.BackFaceCullingEnabled { get => BackFaceCullingEnabled; set => Front.Set("BackFaceCullingEnabled", value); }
  uint IMComponent3D.Layer { get => Layer; set => Front.Set("Layer", value); }

  /// <summary>The parts are those the managed side has set a colour or visibility on.</summary>
  public virtual List<string> Parts => Front.Get("Parts", new List<string>());

  private void OnPart(string partName, string setting, object value)
  {
    List<string> parts = Parts;
    if (!parts.Contains(partName)) parts.Add(partName);
    Front.Set("Parts", parts);
    Front.Set(setting + "." + partName, value);
  }

  public virtual int GetNumberInstancesInPart(string partName) => Parts.Contains(partName) ? 1 : 0;
  public virtual void SetColor(string partName, int r, int g, int b, int a) => OnPart(partName, "Color", Color.FromArgb(a, r, g, b));
  public virtual void SetColor(string partName, Color color) => OnPart(partName, "Color", color);
  public virtual void SetVisible(string partName, bool bVisible) => OnPart(partName, "Visible", bVisible);

  public virtual Component3DGeometry Geometry => Front.Get<Component3DGeometry>("Geometry");

  public virtual long GetCompositeParentID() => Front.ParentId;
  public virtual void SetParent(Int64 parentId) => Front.ParentId = parentId;

  /// <summary>A component supports its own type's interface.</summary>
  public virtual List<string> GetSupportedInterfaceNames() => new List<string> { TypeName };
  public virtual List<string> GetSupportedControllerNames() => Front.Get("Controllers", new List<string>());

  public virtual uint LogicalProcessorId { get => Front.Get<uint>("LogicalProcessorId"); set => Front.Set("LogicalProcessorId", value); }
  public virtual uint SubSystemId { get => Front.Get<uint>("SubSystemId"); set => Front.Set("SubSystemId", value); }

  /// <summary>Adds the action to the component's list of actions in the engine.</summary>
  public virtual void PerformComponentAction(string actionName) => Front.Actions.Add(actionName);

  public virtual void FromXmlString(string xml) => Front.FromXml(xml);
  public virtual string ToXmlString() => Front.ToXml();
}
