/*
 * Opens the alarm user-property editor for the alarms selected in the alarm display that triggered
 * the action. Three settings (default X, default Y and whether to open at the mouse) are held in
 * fields with defaults and exposed as browsable properties with change notification. They are
 * passed straight to the editor call, saved after the base XML and read back only where present.
 * Compare diffs the browsable properties by their text.
 */
using FENRATRA.Talnedor.Operator.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
  [DisplayName("Edit Alarm's User Properties")]
  [FENRATRA.Sym3ProductAttribute(Sym3SuiteProduct.Sym3SuiteClient)]
  public class ActionEditAlarmUserProperties : BaseAction, IActionEditAlarmUserProperties
  {
    #region Fields
    /// <summary>
    /// These defaults apply to new actions and to any setting missing from loaded XML: not at the
    /// mouse, and position 10, 10.
    /// </summary>
    private bool _DisplayAtMousePosition = false;
    private uint _DefaultX = 10;
    private uint _DefaultY = 10;
    #endregion

    public ActionEditAlarmUserProperties()
    {
      _name = "ActionEditAlarmUserProperties";
    }


    #region Properties

    [Browsable(true)]
    [Category("General")]
    [DisplayName("Default X Position")]
    public uint DefaultX
    {
      get
      {
        return _DefaultX;
      }
      set
      {
        _DefaultX = value;
        NotifyPropertyChanged("DefaultX");
      }
    }

    [Browsable(true)]
    [Category("General")]
    [DisplayName("Default Y Position")]
    public uint DefaultY
    {
      get
      {
        return _DefaultY;
      }
      set
      {
        _DefaultY = value;
        NotifyPropertyChanged("DefaultY");
      }
    }

    [Browsable(true)]
    [Category("General")]
    [DisplayName("DisplayAtMousePosition")]
    public bool DisplayAtMousePosition
    {
      get
      {
        return _DisplayAtMousePosition;
      }
      set
      {
        _DisplayAtMousePosition = value;
        NotifyPropertyChanged("DisplayAtMousePosition");
      }
    }
    #endregion

    /// <summary>
    /// Only an alarm display control can supply a selection. Any other sender is logged as an error
    /// and the action returns false.
    /// </summary>
    protected override object Execute(object sender, ISym3OperatorClient client)
    {
      IControlAlarmDisplayUI sourcecontrol = sender as IControlAlarmDisplayUI;
      if (sourcecontrol == null)
      {
        client.Logger.Error("Cannot execute action 'Disable Selected Alarms': the sender is not a IControlAlarmDisplayUI.");
        return false;
      }

      // Whatever the editor call returns becomes the action's result.
      return client.Alarms.OpenUDPEditor(sourcecontrol.SelectedAlarms, _DisplayAtMousePosition, _DefaultX, _DefaultY);
    }

    #region XML serialization (override)

    public override string ToXmlString()
    {
      ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper(_name);

      helper.AddString(base.ToXmlString());
      helper.AddElement("DefaultX", _DefaultX);
      helper.AddElement("DefaultY", _DefaultY);
      helper.AddElement("DisplayAtMousePosition", _DisplayAtMousePosition);

      return helper.ToString();
    }

    public override void FromXmlString(string xmlText)
    {
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
      FromXmlString(helper);
    }

    public override void FromXmlString(System.Xml.Linq.XElement rootElement)
    {
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
      FromXmlString(helper);
    }

    /// <summary>
    /// Each setting is read only if its element exists. XML without DefaultY, for example, keeps 10
    /// or whatever value was set before.
    /// </summary>
    public override void FromXmlString(IToolXmlToObjectHelper helper)
    {
      if (helper.Exists("DefaultX"))
      {
        _DefaultX = helper.GetUInteger("DefaultX");
      }

      if (helper.Exists("DefaultY"))
      {
        _DefaultY = helper.GetUInteger("DefaultY");
      }

      if (helper.Exists("DisplayAtMousePosition"))
      {
        _DisplayAtMousePosition = helper.GetBoolean("DisplayAtMousePosition");
      }
    }

    #endregion

    #region WPF UI Connection

    public override string UserInterfaceAssemblyName
    {
      get
      {
        return "FENRATRA.Talnedor.UI.WPF";
      }
    }

    public override string UserInterfaceWPFControlName
    {
      get
      {
        return "FENRATRA.Talnedor.UI.WPF.Actions.ViewActionEditAlarmUserProperties";
      }
    }

    #endregion

    #region Compare function

    /// <summary>
    /// Values compare as text, so DefaultX 10 against 10 matches, while DisplayAtMousePosition
    /// False against True adds one difference entry.
    /// </summary>
    public override ICompareResult Compare(IBaseAction rightBaseAction)
    {
      ActionEditAlarmUserProperties actionEditAlarmUserProperties = rightBaseAction as ActionEditAlarmUserProperties;

      CompareResult compareResult = new CompareResult()
      {
        ObjectType = "EditAlarmUserProperties",
        LeftObject = this as IBaseObject,
        RightObject = rightBaseAction as IBaseObject
      };

      List<System.Reflection.PropertyInfo> properties = typeof(ActionEditAlarmUserProperties)
          .GetProperties()
          .Where(pi => pi.GetCustomAttributes(typeof(BrowsableAttribute)).Contains(BrowsableAttribute.Yes)).ToList();

      foreach (System.Reflection.PropertyInfo pi in properties)
      {
        object objleftValue = pi.GetValue(this);
        object objrightValue = pi.GetValue(actionEditAlarmUserProperties);
        string leftValue = objleftValue != null ? pi.GetValue(this).ToString() : "";
        string rightValue = objrightValue != null ? pi.GetValue(actionEditAlarmUserProperties).ToString() : "";

        if (!leftValue.Equals(rightValue))
        {
          compareResult.PropertyDifference.Add(new PropertyDifference(pi, pi.Name, leftValue, rightValue, objleftValue, objrightValue));
        }
      }

      return compareResult;
    }
    #endregion
  }
}
