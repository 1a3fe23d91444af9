/*
 * Wraps a native component proxy pointer and gives typed access to its properties. Every value is
 * turned into text and passed through SetPropertyString and GetPropertyString under a property
 * name. Scalars are stored as number text and booleans as "1" or "0", and most readers map empty
 * text to a default. Collections and dictionaries become a count and item_version header followed
 * by <item> blocks, and the readers cut those blocks apart by fixed offsets, so they depend on the
 * exact layout the writers produce. Change notification is a multicast delegate built by the event
 * accessors and invoked by raise_OnPropertyChanged, while a small static helper forwards the
 * current exception pointers to a minidump writer.
 */
using FENRATRA.Talnedor.DebugUtils;
using FENRATRA.Talnedor.Interfaces;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace FENRATRA.Talnedor.Interop;

public unsafe partial class DebugTools
{
  /// <summary>
  /// Takes the exception pointers of the exception being handled on this thread and passes them,
  /// reinterpreted as a native _EXCEPTION_POINTERS pointer, to ExceptionHander.WriteMiniDump.
  /// </summary>
  public static void WriteMiniDump()
  {
    var excPointers = Marshal.GetExceptionPointers();
    ExceptionHander.WriteMiniDump((_EXCEPTION_POINTERS*)excPointers.ToPointer());
  }

  public static bool SetMiniDumpType(MinidumpType type)
  {
    // The cast maps one MinidumpType enum onto the other by underlying numeric value, not by
    // member name.
    return ExceptionHander.SetMiniDumpType((FENRATRA.Talnedor.DebugUtils.MinidumpType)type);
  }


}
internal unsafe partial class MComponent3D : IMComponent3D
{
  private long m_IdCache = -1;

  /// <summary>
  /// Starts in synchronous mode with no property-change subscribers, and keeps p unchanged in
  /// m_Proxy for get() to return.
  /// </summary>
  public unsafe MComponent3D(IComponentFront* p)
  {
    m_synchronousMode = true;
    m_Proxy = p;
    _eventPropertyChanged = null;
  }

  public virtual bool SynchronousMode { get { return m_synchronousMode; } set { m_synchronousMode = value; }  }

  public virtual string Name { get { return this.GetPropertyString("name"); } set { this.SetPropertyString("name", value); } }

  //----------------------------------
  public virtual void SetPropertyInteger(string propertyName, int value)
  {
    this.SetPropertyString(propertyName, value.ToString());
  }

  /// <summary>
  /// Empty text reads as -1, while GetPropertyInt64 and the other numeric readers return 0 for it;
  /// any other text goes to Convert.ToInt32, which throws on non-numeric text or text out of range,
  /// such as "3000000000".
  /// </summary>
  public virtual int GetPropertyInteger(string propertyName)
  {
    string value = this.GetPropertyString(propertyName);
    if (value == "")
    {
      return -1;
    }
    else
    {
      return Convert.ToInt32(value);
    }
  }

  //----------------------------------
    public virtual void SetPropertyInt64(string propertyName, Int64 value)
    {
        this.SetPropertyString(propertyName, value.ToString());
    }

    public virtual Int64 GetPropertyInt64(string propertyName)
    {
        // An empty property reads as 0; any other text goes to Convert.ToInt64.
        string value = this.GetPropertyString(propertyName);
        if (value == "")
        {
            return 0;
        }
        return Convert.ToInt64(value);
    }
    //----------------------------------

  public virtual void SetPropertyBoolean(string propertyName, bool value)
  {
    string v_string;
    // Booleans are always written as "1" or "0", never "true" or "false", although
    // GetPropertyBoolean also accepts "true".
    if (value == true)
    {
      v_string = "1";
    }
    else
    {
      v_string = "0";
    }
    this.SetPropertyString(propertyName, v_string);
  }

  /// <summary>
  /// Only "1", or "true" in any letter case, reads as true; "0", empty text, "yes" or "2" all read
  /// as false.
  /// </summary>
  public virtual bool GetPropertyBoolean(string propertyName)
  {
    string value = this.GetPropertyString(propertyName);
    if (value == "1")
    {
      return true;
    }
    else if (value.ToLower() == "true")
    {
      return true;
    }
    return false;
  }

  //----------------------------------
  public virtual void SetPropertyFloat(string propertyName, float value)
  {
    // The "r" round-trip format writes enough digits that parsing the text gives back the same
    // float.
    this.SetPropertyString(propertyName, value.ToString("r"));
  }

  public virtual float GetPropertyFloat(string propertyName)
  {
    string value = this.GetPropertyString(propertyName);
    if (value == "")
    {
      return 0;
    }
    else
    {
      // Lowercasing lets "E+38" and "e+38" compare equal. Text that matches the lowercased default
      // ToString of float.MaxValue or MinValue returns the constant directly, so those two
      // extremes come back exact whatever digits the default format prints.
      value = value.ToLower();
      if (float.MaxValue.ToString().ToLower() == value)
      {
        return float.MaxValue;
      }
      if (float.MinValue.ToString().ToLower() == value)
      {
        return float.MinValue;
      }
      // Convert.ToSingle parses with the current culture, which is the same culture ToString("r")
      // used when writing.
      return Convert.ToSingle(value);
    }
  }

  //----------------------------------
  public virtual void SetPropertyDouble(string propertyName, double value)
  {
    this.SetPropertyString(propertyName, value.ToString("r"));
  }

  public virtual double GetPropertyDouble(string propertyName)
  {
    string value = this.GetPropertyString(propertyName);
    if (value == "")
    {
      return 0;
    }
    else
    {
      value = value.ToLower();
      // Uses the same extreme-value shortcut as GetPropertyFloat, here with double.MaxValue and
      // double.MinValue.
      if (double.MaxValue.ToString().ToLower() == value)
      {
        return double.MaxValue;
      }
      if (double.MinValue.ToString().ToLower() == value)
      {
        return double.MinValue;
      }
      return Convert.ToDouble(value);
    }
  }

  //----------------------------------
  public virtual void SetPropertyObject(string propertyName, FENRATRA.IStorable value)
  {
    this.SetPropertyString(propertyName, value.ToXmlString());
  }

  //----------------------------------
  public virtual void SetPropertyCollection(string propertyName, IEnumerable<object> value, bool isPrimitive)
  {
    /*
    <item_collection>
      <count>1</count>
      <item_version>0</item_version>
      <item>
        <value>1</value>
      </item>
    </item_collection>
    */
    int valueCount = 0;
    StringBuilder v = new StringBuilder();

    foreach (object item in value)
    {
      // Null items are skipped and not counted, so count equals the number of <item> blocks; {1,
      // null, 2} gives count 2.
      if (item != null)
      {
        v.Append("<item>\n");
        // Primitive items are wrapped in <value> using ToString. Other items must implement
        // IStorable and supply their own markup, or the cast throws InvalidCastException.
        if (isPrimitive)
        {
          v.Append("<value>");
          v.Append(item.ToString());
          v.Append("</value>");
        }
        else
        {
          v.Append(((IStorable)item).ToXmlString());
        }
        v.Append("\n</item>\n");
        valueCount++;
      }
    }
    // The header is placed before the items, the stored text has no outer item_collection element,
    // and item_version is always 0.
    string xml_value = "<count>" + valueCount + "</count>\n";
    xml_value += "<item_version>" + 0 + "</item_version>\n";
    SetPropertyString(propertyName, xml_value + v);
  }
  /// <summary>
  /// Cuts items out by fixed offsets that match SetPropertyCollection's layout, returning the text
  /// between "&lt;item&gt;\n&lt;value&gt;" and "&lt;/value&gt;\n&lt;/item&gt;", or between
  /// "&lt;item&gt;\n" and "\n&lt;/item&gt;"; text with no &lt;item&gt; gives an empty list.
  /// </summary>
  public virtual List<string> GetPropertyCollection(string propertyName, bool isPrimitive)
  {
    
    string xml_value = this.GetPropertyString(propertyName);

    List<string> result = new List<string>();
    int itemStart = xml_value.IndexOf("<item>");
    if (itemStart < 0)
    {
      return result;
    }
    // Removing the header puts the first item at index 0, so matchStart begins at 0 and the
    // searches start at 1 to find the next tag rather than this one.
    xml_value = xml_value.Substring(itemStart);

    int matchStart = 0;
    int newStart = xml_value.IndexOf("<item>", 1);
    int matchEnd = xml_value.IndexOf("</item>", 1);
    //we may have 1 startTag and then more than 1 endTag (we need to ignore that)
    //Example :
    //  <item> 
    //  sub blah
    //  </item>
    //Or we could have more than 1 start and only 1 end tag. Example:
    //  <item>
    //  <item>
    //  </item>

    do 
    {
        //deal with an extra begin tag (so we should'nt end)
        if(newStart < matchEnd)
        {
            // Pairs tags by advancing the next start tag and the next end tag together until the
            // start tag lies past the end tag. For <item><item>..</item></item><item>, both
            // advance once and matchEnd lands on the outer </item>. A newStart of -1 (the last
            // item) passes the outer test but skips this loop.
            while (newStart > 0)
            {
                newStart = xml_value.IndexOf("<item>", newStart+1);
                matchEnd = xml_value.IndexOf("</item>", matchEnd + 1);
                if (newStart < matchEnd) continue; 
                break;
            }
        }

        if (isPrimitive)
        {
        // For "<item>\n<value>5</value>\n</item>\n", the value starts at 14 after
        // "<item>\n<value>" and </item> is at 24, so the length is 24 - 0 - 23 = 1, giving "5"; 23
        // is those 14 characters plus the 9 of "</value>\n".
        result.Add(xml_value.Substring(matchStart + 14, matchEnd - matchStart - 23));
        }
        else
        {
        // Offset 7 skips "<item>\n", and the length also drops the "\n" before </item>.
        result.Add(
          xml_value.Substring(matchStart + 7, matchEnd - matchStart - 8)
        );
        }
        // When newStart is -1 the loop ends after this item, and the searches below then just run
        // from index 0.
        matchStart = newStart;
        newStart = xml_value.IndexOf("<item>", newStart+1);
        matchEnd = xml_value.IndexOf("</item>", matchEnd+1);
      
    } while (matchStart >= 0);
    

    return result;
  }

  //----------------------------------
  public virtual void SetPropertyDictionary(string propertyName, IDictionary<object, object> value, bool keyIsPrimitive, bool valueIsPrimitive)
  {
    /*
    <item_collection>
      <count>2</count>
      <item_version>3</item_version>
      <item>
        <key>
          <name>OpenSketch</name>
          <instruction_type>50781</instruction_type>
          <instruction_name>OpenSketch</instruction_name>
          <service_config>
            <type>2</type>
            <source_type>0</source_type>
            <sketch_index>0</sketch_index>
            <sketch_path>#jn(0,"FENRATRA.SketchAPI.SketchAPI","ExecuteOpenSketchRequest",['''<path>D:\SAMPLES\PARTS\block.prt.1</path>''','''<revObj>None</revObj>''','''<delayUpdate>0</delayUpdate>''','''True'''])#</sketch_path>
          </service_config>
        </key>
        <value>None</value>
      </item>
    <item>

      */
    string xml_value = "";

    System.Collections.Generic.IEnumerator<KeyValuePair<object, object>> items = value.GetEnumerator();
    // An empty dictionary writes no items, only the header with count 0.
    if (items.MoveNext())
    {
      do
      {
        xml_value += "<item>\n";
        // Primitive keys and values are wrapped in an element named after propertyName itself; for
        // property "map" holding 1→2, an item reads <item>\n<map>1</map><map>2</map>\n</item>\n.
        // Non-primitive keys and values must be IStorable.
        if (keyIsPrimitive)
        {
          xml_value += "<" + propertyName + ">";
          xml_value += items.Current.Key.ToString();
          xml_value += "</" + propertyName + ">";
        }
        else
        {
          xml_value += ((IStorable)items.Current.Key).ToXmlString();
        }

        if (valueIsPrimitive)
        {
          xml_value += "<" + propertyName + ">";
          xml_value += items.Current.Value.ToString();
          xml_value += "</" + propertyName + ">";
        }
        else
        {
          xml_value += ((IStorable)items.Current.Value).ToXmlString();
        }
        xml_value += "\n</item>\n";
      } while (items.MoveNext());
    }
    // count is value.Count, covering every pair because nothing is skipped here.
    string h_version = "<count>" + value.Count + "</count>\n";
    h_version += "<item_version>" + 0 + "</item_version>\n";
    SetPropertyString(propertyName, h_version + xml_value);
  }

  /// <summary>
  /// Returns one string per item that holds the item's key and value markup joined together, not
  /// keys and values separately; text with no &lt;item&gt; gives an empty list.
  /// </summary>
  public virtual List<string> GetPropertyDictionary(string propertyName, bool keyIsPrimitive, bool valueIsPrimitive)
  {
    string xml_value = this.GetPropertyString(propertyName);


    List<string> result = new List<string>();
    //----------------
    int matchStart = xml_value.IndexOf("<item>");
    if (matchStart < 0)
    {
      return result;
    }
    xml_value = xml_value.Substring(matchStart);

    //----------------
    xml_value = xml_value.Replace("<item>\n", "");
    // Each item's closing sequence becomes a NUL character, which cannot appear in XML text, and
    // the list is split on it, so commas inside a key or value are kept.
    xml_value = xml_value.Replace("\n</item>\n", "\0");

    List<string> splitter = new List<string>();
    splitter.Add("\0");
    List<string> parts = new List<string>();
    // RemoveEmptyEntries drops the empty piece that follows the last NUL.
    parts.AddRange(xml_value.Split(splitter.ToArray(), StringSplitOptions.RemoveEmptyEntries));
    return parts;
  }
  //----------------------------------
  public virtual void SetPropertyUInt32(string propertyName, uint value)
  {
    this.SetPropertyString(propertyName, value.ToString());
  }

  public virtual uint GetPropertyUInt32(string propertyName)
  {
    string value = this.GetPropertyString(propertyName);
    if (value == "")
    {
      return 0;
    }
    else
    {
      // Uses the same shortcut as GetPropertyFloat. For uint the matched texts are "4294967295"
      // and "0", which Convert.ToUInt32 would also parse to the same result. Negative text such as
      // "-1" throws OverflowException.
      value = value.ToLower();
      if (uint.MaxValue.ToString().ToLower() == value)
      {
        return uint.MaxValue;
      }
      if (uint.MinValue.ToString().ToLower() == value)
      {
        return uint.MinValue;
      }
      return Convert.ToUInt32(value);
    }
  }

  //---------------------------------------------

  public virtual bool Selectable { get { return false; } }

  /// <summary>
  /// These are fixed defaults: not selectable, no back-face culling, and layer 0.
  /// </summary>
  public virtual bool BackFaceCullingEnabled { get { return false ; } }

  public virtual uint Layer { get { return 0; } }

  /// <summary>
  /// Both subscription methods are empty. Handlers added through OnPropertyChanged are kept
  /// regardless, and they only run when raise_OnPropertyChanged is called.
  /// </summary>
  public virtual void SubscribePropertyChange()
  {
  }

  public virtual void UnSubscribePropertyChange()
  {
  }
  // event handler
  public virtual event Component3DPropertyChangedEventHandler OnPropertyChanged
  {
    add
    {
      // Delegate.Combine appends the handler to the invocation list, so adding the same handler
      // twice makes it run twice; Delegate.Remove takes off its last occurrence.
      _eventPropertyChanged = (Component3DPropertyChangedEventHandler)System.Delegate.Combine(this._eventPropertyChanged, value);
    }
    remove
    {
      this._eventPropertyChanged = (Component3DPropertyChangedEventHandler)System.Delegate.Remove(this._eventPropertyChanged, value);
    }
  }
  public virtual void raise_OnPropertyChanged(string propertyName)
  {
    // Copying the field to a local first means a handler removed between the null test and the
    // call cannot leave a null to invoke. Handlers run in subscription order on the caller's
    // thread.
    Component3DPropertyChangedEventHandler value = this._eventPropertyChanged;
    if (value != null)
    {
      value(propertyName);
    }
  }

  /// <summary>
  /// Returns the pointer given to the constructor, unchanged.
  /// </summary>
  public IComponentFront* get() 
  {
    return m_Proxy;
  }

#region members
  /////////////////////////////////////////////////////////////////////////
  // member variables
  /////////////////////////////////////////////////////////////////////////

  //!==============================
  private IComponentFront* m_Proxy;
  //!==============================
    private Component3DPropertyChangedEventHandler _eventPropertyChanged;
    /// <summary>
    /// Set to true by the constructor and exposed through SynchronousMode.
    /// </summary>
    private bool m_synchronousMode;

    //!==============================
    #endregion
}
